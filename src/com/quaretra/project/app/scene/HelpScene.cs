/*
 * Shows a help screen whose pages are built from images that are loaded when the screen opens.
 * OnOpen wires the view's select and page-jump events, fills the tab texts and calls SetStateWait.
 * SetStateWait makes one Item per help page and queues a PreloadTexture coroutine for each. A
 * state task holds the screen on the loading indicator until every Item's IsWait flag is cleared,
 * then shows page 0. helpItemList is shared by the coroutines, the polling task and tab selection,
 * and OnClose releases it.
 */
namespace com.quaretra.project.app.scene
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using com.quaretra.project.app.control;
    using com.quaretra.project.app.control.contents;
    using com.quaretra.project.app.control.based;
    using com.quaretra.project.app.view;
    using com.quaretra.project.app.view.scene;
    using Ext.Unity3D.Cdn;
    using UnityEngine;

    /// <summary> 사용법 화면 </summary>
    public class HelpScene : Scene
    {
        /// <summary> 특정 페이지의 정보 </summary>
        private class Item
        {
            /// <summary> 다운로드한 이미지 파일들 </summary>
            public List<WWWFile.Result> SaveResults;

            /// <summary> 도움말에서 사용할 이미지 </summary>
            public List<Texture2D> Textures;

            /// <summary> 다운로드 작업 중 표시 </summary>
            public bool IsWait;

            public Item()
            {
                SaveResults = new List<WWWFile.Result>();
                Textures = new List<Texture2D>();
            }
        }

        /// <summary> 내부 상태 값 </summary>
        public enum STATE
        {
            Wait,
            WaitDone,
            Menu,
        }

        /// <summary> UI 항목 </summary>
        private HelpView sceneView;

        /// <summary> 현재 선택된 도움말 아이템 </summary>
        private Dictionary<int, Item> helpItemList;

        /// <summary> 선택된 도움말 아이템 인덱스 </summary>
        private int selectedIndex;

        protected override void OnOpen()
        {
            BgmPlayer.PlaySingle(AssetControl.BGM_MAIN, true, 0.7f, true, true);

            sceneView = (HelpView)SceneViewComponent;
            sceneView.BindEvent<HelpView.EVENT>(HelpView.EVENT.Select, (int evt, object arg) => {
                OnSelect((GameObject)arg);
            });

            sceneView.PageJumpComplete = (pageIndex) => {
                SoundFx.Play(AssetControl.SOUND_SLIDEGROUPLIST);
            };

            LoadingIndicator.Complete();
            Fade.Close();

            var infoTexts = sceneView.TabMenuStateTexts;
            for (int i = 0; i < infoTexts.Length; ++i)
            {
                // Tab text ids are consecutive, so tab 0 reads 20905001 and tab 2 reads 20905003.
                infoTexts[i].text = LocaleControl.GetString(20905001 + i);
            }

            SetStateWait();
        }

        protected override void OnClose()
        {
            SceneControl.IsUpdateGC = true;

            // Clearing and dropping the dictionary releases each Item's lists of loaded textures.
            helpItemList.Clear();
            helpItemList = null;

            sceneView.RemoveEvent<int>(0);
        }

        protected override void OnBack()
        {
            SoundFx.Play(AssetControl.SOUND_CLOSE);
            LoadingIndicator.Active();
            SceneControl.OpenScene(SceneControl.PrevSceneId, null, null);
        }

        private void SetStateWait()
        {
            SetState(STATE.Wait);
            helpItemList = new Dictionary<int, Item>();

            // Each page in HelpControl.OrderList gets an Item keyed by its position, so key 0 is
            // the page shown first.
            for (int i = 0; i < HelpControl.OrderList.Count; ++i)
            {
                var item = new Item() { IsWait = true };
                helpItemList.Add(i, item);

                var pathList = HelpControl.FindImages(i, LocaleControl.LanguageBuiltInType);
                CoroutineTaskManager.AddTask(PreloadTexture(item, pathList, (h) => {
                    // Textures are already in the Item by the time this runs, so the callback only
                    // clears the wait flag.
                    h.IsWait = false;
                }));
            }

            LoadingIndicator.Active();
            // The task returns early while any Item is still waiting. Once none is waiting, it
            // hides the loading indicator and moves on to the menu. With no pages at all, it moves
            // on at once.
            AddStateTask(() => {
                foreach (var item in helpItemList)
                {
                    if (item.Value.IsWait)
                        return;
                }

                LoadingIndicator.Complete();
                SetStateWaitDone();
            });
        }

        private void SetStateWaitDone()
        {
            SetState(STATE.WaitDone);
            SetStateMenu(0);
        }

        private void SetStateMenu(int index)
        {
            SetState(STATE.Menu);

            selectedIndex = index;

            Item item;
            // If no Item has this index, the state and selectedIndex still change but the view
            // keeps its current textures.
            if (helpItemList.TryGetValue(index, out item))
            {
                sceneView.SetData(item.Textures);
            }
        }

        private void OnSelect(GameObject go)
        {
            // Tab objects must be named with their page number; a tab named "2" selects page 2.
            // Choosing the page already shown plays no sound and does not reload it.
            var index = int.Parse(go.name);
            if (index != selectedIndex)
            {
                SoundFx.Play(AssetControl.SOUND_SELECT);
                SetStateMenu(index);
            }
        }

        private IEnumerator PreloadTexture(Item item, List<WWWFile.DownloadPath> pathList, Action<Item> callback)
        {
            // A single WaitForEndOfFrame instance is reused for every yield in this coroutine.
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            foreach (var path in pathList)
            {
                // The load callback sets this to true when a file finishes, whether or not it
                // succeeded. The loop below waits on it, so one page's images load one at a time
                // in list order.
                bool isWait = false;
                item.SaveResults.Add(
                    WWWFile.LoadFrom_File_or_Location(
                        WWWFile.TYPE.WWW,
                        path.FilePath(),
                        path.Version(),
                        path.Locations(),
                        16,
                        WWWFile.ORDER.FILE_AND_LOCATION,
                        (ret) => {
                            if (ret.Value.IsSucceed)
                            {
                                // Failed loads are skipped, so Textures can hold fewer entries
                                // than pathList, with the successful images kept in their list
                                // order.
                                item.Textures.Add(ret.Value.Texture);
                            }
                            isWait = true;
                        }));
                while (true != isWait)
                    yield return wfef;
            }

            if (null != callback)
            {
                callback(item);
            }
        }
    }
}
