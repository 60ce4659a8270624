/*
 * Two holders that survive scene loads through DontDestroyOnLoad: one keeps a reference to an
 * IngameAutoSync, the other seven ingame atlases. IngameLoadingDatas.Clear destroys their
 * GameObjects.
 */
using UnityEngine;

namespace com.quaretra.project.app.view.ingame
{
    public class IngameLoadingAsyncAutoSyncObj : MonoBehaviour
    {
        public IngameAutoSync Obj;
        
        private void Awake()
        {
            Object.DontDestroyOnLoad(this);
        }
    }
    
    
    public class IngameLoadingAsyncResources : MonoBehaviour
    {
        public UIAtlas  IngameAtlas1;
        public UIAtlas  IngameAtlas2;
        public UIAtlas  IngameAtlas3;
        public UIAtlas  IngameAtlas4;
        public UIAtlas  IngameAtlas5;
        public UIAtlas  IngameAtlas6;
        public UIAtlas  IngameAtlas7;
        
        private void Awake()
        {
            Object.DontDestroyOnLoad(this);
        }
    }
}
