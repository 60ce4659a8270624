/*
 * Collects everything prepared for one play session so the ingame view can take it at once:
 * background, music, sound effects, sequencer and context, note lists, score and fever data, card
 * tables and the auto-sync objects. IsSucceed treats a set LoadedFeverTable as the sign that
 * loading finished. Clear releases what the object holds and restores the defaults, so the same
 * instance can be filled again.
 */
using com.quaretra.project.ngui;
using com.quaretra.project.app.view.scene;
using SEQ;
using Ext.Collection.AntiGC;
using Ext.Unity3D;
using UnityEngine;
using UnityMath = UnityEngine.Mathf;


namespace com.quaretra.project.app.view.ingame
{
    public class IngameLoadingDatas 
    {
        public Texture2D                                                LoadedBG;
        public MiniAudioCS                                              LoadedAudio;
        public IngameLoadingGemData                                     LoadedGemData;
        public IngameLoadingAsyncResources                              LoadedIngameResources;
        public UIAtlas                                                  LoadedIngameAtlas1;
        public UIAtlas                                                  LoadedIngameAtlas2;
        public UIAtlas                                                  LoadedIngameAtlas3;
        public UIAtlas                                                  LoadedIngameAtlas4;
        public UIAtlas                                                  LoadedIngameAtlas5;
        public UIAtlas                                                  LoadedIngameAtlas6;
        public UIAtlas                                                  LoadedIngameAtlas7;
        public FastArray<MiniAudioCS>                                   LoadedIngameSfxs;
        public SeqContext                                               LoadedContext;
        public SeqSequencer                                             LoadedSequencer;
        public FastArray<Note>                                          LoadedNotes;
        public CachedList<Note>                                         LoadedBottomNotes;
        public CachedList<LongNoteInfo>                                 LoadedLongNotes;
        public FastArray<Note>                                          LoadedSingleNotes;
        public int                                                      LoadedPlayNoteCount;
        public SEQInfo                                                  LoadedSequenceInfo;
        public SEQTempo                                                 LoadedTempo;
        public IngameView.ScoreData                                     LoadedScore;
        public IngameView.FeverTableData                                LoadedFeverTable;

        /// <summary>
        /// The card tables start with room for 64 entries; Clear empties them without dropping
        /// them, so their storage is reused.
        /// </summary>
        public FastArray<IngameView.IngameCard>                         LoadedCardList = 
                                                                            new FastArray<IngameView.IngameCard>(64);
        public FastValueArray<int>                                      LoadedCardRandomList = 
                                                                            new FastValueArray<int>(64);
        
        public FastArray<UIAtlas.Sprite>                                LoadedCardAtlasSprites = 
                                                                            new FastArray<UIAtlas.Sprite>(64);
        
        public FastArray<UIAtlas.Sprite>                                LoadedTierAtlasSprites = 
                                                                            new FastArray<UIAtlas.Sprite>(64);
        
        /// <summary>
        /// Speed multiplier; 1 is also what Clear restores.
        /// </summary>
        public float                                                    LoadedSpeed = 1.0f;
        
        public IngameLoadingAsyncAutoSyncObj                            LoadedIngameAutoSyncObj;
        public IngameAutoSync                                           LoadedIngameAutoSync;
        /// <summary>
        /// -1 is both the initial value and what Clear restores, for this field and
        /// LoadedRaveBonus.
        /// </summary>
        public int                                                      LoadedMissionValue = -1;
        
        public int                                                      LoadedRaveBonus = -1;
        
        
        
        
        /// <summary>
        /// Returns false for a null object, or for one whose LoadedFeverTable is null even when its
        /// other fields are filled.
        /// </summary>
        public static bool IsSucceed(IngameLoadingDatas datas)
        {
            return (null == datas) ? false : !(null == datas.LoadedFeverTable);
        }
        
        /// <summary>
        /// Closes or destroys the held resources before dropping their references. Each resource
        /// reference is checked first, so Clear can run on a partly loaded or already cleared
        /// object.
        /// </summary>
        public void Clear()
        {
            // Unity objects are tested through their bool conversion, which is also false once the
            // object is destroyed.
            if (LoadedBG)
            {
                Object.Destroy(LoadedBG);
                LoadedBG = null;
            }
            
            if (null != LoadedAudio)
            {
                LoadedAudio.Close();
                LoadedAudio = null;
            }
            
            LoadedCardList.Clear();
            LoadedCardRandomList.Clear();
            
            LoadedCardAtlasSprites.Clear();
            LoadedTierAtlasSprites.Clear();
            LoadedGemData = null;
            
            // The atlas references are only dropped here; the resources holder below is destroyed
            // as a whole.
            LoadedIngameAtlas1 = null;
            LoadedIngameAtlas2 = null;
            LoadedIngameAtlas3 = null;
            LoadedIngameAtlas4 = null;
            LoadedIngameAtlas5 = null;
            LoadedIngameAtlas6 = null;
            LoadedIngameAtlas7 = null;
            
            if (LoadedIngameResources)
            {
                LoadedIngameResources.gameObject.Destroy();
                LoadedIngameResources = null;
            }
            
            // Each effect is closed, skipping empty slots, before the list is emptied and dropped.
            if (null != LoadedIngameSfxs)
            {
                for (int i = 0; i < LoadedIngameSfxs.Count; ++i)
                {
                    var sfx = LoadedIngameSfxs[i];
                    if (null != sfx)
                    {
                        sfx.Close();
                    }
                }
                
                LoadedIngameSfxs.Clear();
                LoadedIngameSfxs = null;
            }
            
            // The sequencer is closed before the context.
            if (null != LoadedSequencer)
            {
                LoadedSequencer.Close();
                LoadedSequencer = null;
            }
            
            if (null != LoadedContext)
            {
                LoadedContext.Close();
                LoadedContext = null;
            }
            
            LoadedNotes = null;
            LoadedBottomNotes = null;
            LoadedLongNotes = null;
            LoadedSingleNotes = null;
            LoadedPlayNoteCount = 0;
            
            LoadedSpeed = 1.0f;
            
            LoadedScore = null;
            LoadedFeverTable = null;
            
            // The auto-sync holder and the auto-sync view are separate objects, and each
            // GameObject is destroyed.
            if (LoadedIngameAutoSyncObj)
            {
                LoadedIngameAutoSyncObj.gameObject.Destroy();
                LoadedIngameAutoSyncObj = null;
            }
            
            if (LoadedIngameAutoSync)
            {
                LoadedIngameAutoSync.gameObject.Destroy();
                LoadedIngameAutoSync = null;
            }
            
            LoadedMissionValue = -1;
            LoadedRaveBonus = -1;
        }
    }
}
