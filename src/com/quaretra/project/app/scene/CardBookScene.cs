/*
 * Shows a card book: a recycled scroll list of card groups, a status panel for the best group, a
 * collection gauge, and buttons that open an all-cards popup or the inventory scene. OnOpen wires
 * view events and a broadcast listener, then runs a chain of states in which each state moves on
 * from the completion callback of the one before: special store, help, data loading, texture
 * preload and finally showing the view. All data comes from CardBookControl.SharedInfo. A null
 * Person there means the book is the local user's own; otherwise it belongs to another player,
 * which swaps the header for the others panel, disables the inventory button and passes isMe as
 * false to every view builder.
 */
using System;
using System.Collections.Generic;
using Ext.Unity3D;
using static Ext.Unity3D.Cdn.WWWFile;
using com.quaretra.project.client.model;
using com.quaretra.project.client.model.type;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.view.sub;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.scene
{
    /// <summary>
    /// 카드북씬
    /// </summary>
    public class CardBookScene
        : Scene
    {
        /// <summary>
        /// The states are declared in a different order from the run order, which is SpecialStore,
        /// Help, LoadingData, Wait, WaitDone.
        /// </summary>
        public enum STATE
        {
            SpecialStore = 0,
            LoadingData,
            Help,
            Wait,
            WaitDone,
        }

        private CardBookView sceneView;
        /// <summary>
        /// Static, so it outlives this scene instance and remembers where OnBack should return.
        /// </summary>
        private static SceneControl.SCENE_TYPE prevSceneId;

        public CardBookScene()
            : base()
        {
        }

        protected override void OnOpen()
        {
            // 탑뷰
            Capabilities.Add("topView", null);

            // 배경음
            BgmPlayer.PlaySingle(AssetControl.BGM_MAIN, true, 0.7f, true, true);

            // 받은 카드 업데이트 브로드캐스트
            Ext.Event.BroadcastTunnel<string, bool>.Add("com.quaretra.cardbook.card.new", RefreshGroup);

            // 화면 Hide
            sceneView = (CardBookView)SceneViewComponent;

            // 버튼별 이벤트 등록
            sceneView.BindEvent<CardBookView.EVENT>(CardBookView.EVENT.Inventory, (int evt, object go) => { OnInventory(); });
            sceneView.BindEvent<CardBookView.EVENT>(CardBookView.EVENT.AllCard, (int evt, object go) => { OnAllCard(); });
            sceneView.BindEvent<CardBookView.EVENT>(CardBookView.EVENT.BestCardBook, (int evt, object go) => { OnBestCardBook(); });
            // The item event argument is the clicked cell's GameObject, and OnGroupItem reads its
            // data index from the object's name.
            sceneView.GroupView.BindEvent<CardBookGroupView.EVENT>(CardBookGroupView.EVENT.Item, (int evt, object arg) => { OnGroupItem((GameObject)arg); });

            // 다국어 처리
            sceneView.BtnAllCard.Text = LocaleControl.GetString(180904001);
            sceneView.BtnInventory.Text = LocaleControl.GetString(181001001);

            // 컬러 처리
            sceneView.SetColorCallback((Image image, Color baseColor, int index) =>
            {
                // In the superstar league every colored image gets SUPERSTAR_LEAGUE_COLOR in place
                // of its base color.
                if (GameControl.IsSuperstarLeague)
                    image.color = ViewControl.SUPERSTAR_LEAGUE_COLOR;
                else
                    image.color = baseColor;
            });

            // Coming back from Inventory keeps the earlier origin. For example, Lobby to CardBook
            // stores Lobby, and CardBook to Inventory and back to CardBook leaves Lobby stored, so
            // Back still returns to Lobby rather than to Inventory.
            if (SceneControl.PrevSceneId != SceneControl.SCENE_TYPE.Inventory)
                prevSceneId = SceneControl.PrevSceneId;

            // 초기기화
            LoadingIndicator.Complete();
            Fade.Close();

            // The view stays hidden until SetStateWaitDone, after the visible emblems are
            // preloaded.
            sceneView.Hide();

            // 다음 상태                    
            SetStateSpecialStore();
        }

        /// <summary>
        /// Removes everything OnOpen registered. The broadcast removal passes the same RefreshGroup
        /// method on this instance; if it stayed subscribed, a later broadcast would call
        /// RefreshGroup on this closed scene.
        /// </summary>
        protected override void OnClose()
        {
            SceneControl.IsUpdateGC = true;

            // Closes the help opened in the Help state in case the scene closes while it is still
            // up.
            HelpAssist.Close();

            // 받은 카드 업데이트 브로드캐스트
            Ext.Event.BroadcastTunnel<string, bool>.Remove("com.quaretra.cardbook.card.new", RefreshGroup);

            // 버튼 이벤트 제거
            sceneView.RemoveEvent<CardBookView.EVENT>(CardBookView.EVENT.Inventory);
            sceneView.RemoveEvent<CardBookView.EVENT>(CardBookView.EVENT.AllCard);
            sceneView.RemoveEvent<CardBookView.EVENT>(CardBookView.EVENT.BestCardBook);
            sceneView.GroupView.RemoveEvent<CardBookGroupView.EVENT>(CardBookGroupView.EVENT.Item);
        }


        /// <summary>
        /// For the user's own book, clears the new flag of every group and recomputes the new mark
        /// before leaving. Then it opens the scene stored in prevSceneId.
        /// </summary>
        protected override void OnBack()
        {
            SoundFx.Play(AssetControl.SOUND_CLOSE);

            // 본인일경우
            CardBookControl.Info info = CardBookControl.SharedInfo;
            // Another player's book leaves the new flags untouched.
            if (info.Person == null)
            {
                for (int i = 0; i < info.GroupList.Count; i++)
                {
                    CardBookControl.GroupItem group = info.GroupList[i];
                    // GroupList may hold null entries, so they are skipped here and in every loop
                    // over it.
                    if (group == null)
                        continue;

                    group.HideNew();
                }

                CardBookControl.CheckNewMark();
            }

            LoadingIndicator.Active();
            SetStateOpenScene(prevSceneId);
        }

        #region States

        /// <summary>
        /// First state. Counts an entry into the card book for the special store, then opens the
        /// special store assist, whose close callback starts Help.
        /// </summary>
        private void SetStateSpecialStore()
        {
            SetState(STATE.SpecialStore);

            // 스페셜 카드팩 INCREASE
            SpecialStoreControl.Increase(PrintSight.CARD_BOOK, ActionType.ENTRY);

            SpecialStoreAssist.Open(() => { SetStateHelp(); }, false);
        }

        private void SetStateHelp()
        {
            SetState(STATE.Help);

            // The help close callback starts data loading.
            HelpAssist.Open(HelpControl.STATE.CardBook, () => { SetStateLoadingData(); });
        }

        /// <summary>
        /// RefreshGroup(true) gives the scroller its item count before SetStateWait reads the
        /// scroller's visible indices.
        /// </summary>
        private void SetStateLoadingData()
        {
            SetState(STATE.LoadingData);

            // 데이타갱신
            RefreshGroup(true);

            SetStateWait();
        }

        /// <summary>
        /// Preloads emblem textures only for the groups the scroller currently shows, then reveals
        /// the view.
        /// </summary>
        private void SetStateWait()
        {
            SetState(STATE.Wait);

            CardBookControl.Info info = CardBookControl.SharedInfo;

            // 보여지는 대상만 프리로드
            List<Ext.Unity3D.Cdn.WWWFile.DownloadPath> downloadPathList = new List<Ext.Unity3D.Cdn.WWWFile.DownloadPath>();
            if (0 < info.GroupList.Count)
            {
                // The loop starts at StartDataIndex and steps forward, wrapping modulo
                // NumberOfCells, until it reaches EndDataIndex, which is not visited. With start
                // 2, end 5 and 10 cells it visits 2, 3 and 4. When start equals end it goes round
                // every cell once.
                int index = sceneView.GroupView.Scroller.StartDataIndex;
                int endIndex = sceneView.GroupView.Scroller.EndDataIndex;
                int numberOfCells = sceneView.GroupView.Scroller.NumberOfCells;
                do
                {
                    CardBookControl.GroupItem item = info.GroupList[index];
                    // Null groups add no path.
                    if (item != null)
                        AssetControl.AddPathSafe(downloadPathList, item.Data.EmblemImagePath);

                    // (Index + 1) % 마지막인덱스
                    index = (numberOfCells != 0) ? (++index % numberOfCells) : 0;

                } while (index != endIndex);
            }

            // The loading indicator covers the preload, and the completion callback clears it and
            // shows the view.
            LoadingIndicator.Active();
            AssetControl.PreloadTexture(downloadPathList, () =>
            {
                LoadingIndicator.Complete();

                SetStateWaitDone();
            });
        }

        private void SetStateWaitDone()
        {
            SetState(STATE.WaitDone);

            // 화면보여줌
            sceneView.Show();

            // Plays the view's entry animation once the view is visible.
            sceneView.Anim.ForcePlay(true);
        }
        #endregion

        #region Privates

        /// <summary>
        /// Also serves as the handler for the new-card broadcast, which passes its bool as
        /// isReload. With true, it resets the scroller's item count and cell builder. With false,
        /// it only redraws the existing cells, which is used when only cell contents changed. The
        /// header, best, collection and inventory parts are refreshed in both cases.
        /// </summary>
        private void RefreshGroup(bool isReload = true)
        {
            if (isReload)
            {
                CardBookControl.Info info = CardBookControl.SharedInfo;
                bool isMe = info.Person == null;

                // 리사이클드 스크롤뷰에 셋팅
                sceneView.GroupView.SetItemSetting(info.GroupList.Count, (view, index) =>
                {
                    // The builder captures info and isMe when it is set, and passes the cell's own
                    // param object from GetParam so it is reused.
                    return GetGroupCellViewData(isMe, info.GroupList[index], view.GetParam());
                });
            }
            else
                sceneView.GroupView.Refresh();

            RefreshOthers();
            RefreshBestCardBook();
            RefreshCollection();
            RefreshInventory();
        }

        private void RefreshOthers()
        {
            CardBookControl.Info info = CardBookControl.SharedInfo;
            if (sceneView == null) return;

            if (info.Person == null)
            {
                sceneView.Header.gameObject.SetActive(true);
                sceneView.OthersBase.gameObject.SetActive(false);
            }
            else
            {
                sceneView.Header.gameObject.SetActive(false);
                sceneView.OthersBase.gameObject.SetActive(true);

                // The profile image path is built from the other player's profile code.
                DownloadPath ImageURL = ViewControl.ToProfilePath(info.Person.ProfileCode);
                string title = LocaleControl.GetString(181101001);
                sceneView.SetOthers(ImageURL, title, info.Person.Name);
            }
        }

        /// <summary>
        /// Fills the best-group panel. Without a best group, it shows the localized default group
        /// name with fixed values: grade 5, empty gauge, level 0 and not max level.
        /// </summary>
        private void RefreshBestCardBook()
        {
            CardBookControl.Info info = CardBookControl.SharedInfo;
            // Nothing is set when SharedInfo is null.
            if (info != null)
            {
                // 유저가 본인일경우
                bool isMe = info.Person == null;

                string crowning = LocaleControl.GetString(180601001);
                string groupName = LocaleControl.GetString(180701001);
                CardBookStatusView.Param statusParams = new CardBookStatusView.Param();

                CardBookControl.GroupItem item = info.BestCardBook;
                if (item != null)
                {
                    groupName = item.Data.Name;

                    // Grade depends on isMe, and R grade gets its own flag.
                    CardGrade grade = item.GetGrade(isMe);
                    statusParams.grade = (int)grade;
                    statusParams.gauge = item.Gauge;
                    statusParams.isRGrade = (grade == CardGrade.R);
                    statusParams.level = item.Level;
                    statusParams.isMaxLevel = item.IsMaxLevel;
                }
                else
                {
                    statusParams.grade = 5;
                    statusParams.gauge = 0.0f;
                    statusParams.isRGrade = false;
                    statusParams.level = 0;
                    statusParams.isMaxLevel = false;
                }

                sceneView.SetBest(crowning, groupName, statusParams);
            }
        }

        private void RefreshCollection()
        {
            string gageTitle = LocaleControl.GetString(180801001);
            string first = LocaleControl.GetString(180802001);
            // Owned count against the total count, for example 12 of 40.
            int notEmpty = CardBookControl.SharedInfo.Count;
            int all = CardBookControl.SharedInfo.MaxCount;
            sceneView.SetCollection(gageTitle, first, notEmpty, all);
        }

        /// <summary>
        /// Inventory opens only from the user's own book.
        /// </summary>
        private void RefreshInventory()
        {
            CardBookControl.Info info = CardBookControl.SharedInfo;
            if (info.Person == null)
                sceneView.BtnInventory.Interactable = true;
            else
                sceneView.BtnInventory.Interactable = false;
        }

        /// <summary>
        /// Selects the best group in the inventory when there is one, then opens Inventory. Because
        /// of the check in OnOpen, prevSceneId is not overwritten on the way back.
        /// </summary>
        private void OnInventory()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            // 트래킹 구멍 찾기
            TrackingControl.Retention("CardBook_Inventory");

            // 선택된 인벤토리로 이동
            CardBookControl.Info info = CardBookControl.SharedInfo;
            if (info != null && info.BestCardBook != null)
            {
                InventoryControl.SelectedGroupCode = info.BestCardBook.Data.Code;
            }

            LoadingIndicator.Active();
            SetStateOpenScene(SceneControl.SCENE_TYPE.Inventory);
        }

        /// <summary>
        /// Preloads textures of every non-null group first, then opens the all-cards popup. The
        /// popup builds its cells on demand through eventCallback.
        /// </summary>
        private void OnAllCard()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            // 트래킹 구멍 찾기
            TrackingControl.Retention("CardBook_AllCard");

            CardBookControl.Info info = CardBookControl.SharedInfo;

            List<DownloadPath> downloadPaths = new List<DownloadPath>();
            for (int i = 0; i < info.GroupList.Count; i++)
            {
                CardBookControl.GroupItem item = info.GroupList[i];
                if (item == null)
                    continue;

                item.ExtractTexturePath(downloadPaths);
            }

            bool isMe = info.Person == null;
            LoadingIndicator.Active();
            AssetControl.PreloadTexture(downloadPaths, () =>
            {
                LoadingIndicator.Complete();

                CardBookAllPopup.Params pradParams = new CardBookAllPopup.Params();
                pradParams.icon = LocaleControl.GetString(181301001);
                pradParams.title = LocaleControl.GetString(181302001);
                // The message is filled with the overall owned count and the maximum count.
                pradParams.message = string.Format(LocaleControl.GetString(180501001), info.Count, info.MaxCount);
                pradParams.allCount = info.GroupList.Count;
                pradParams.eventCallback = (view, index) =>
                {
                    // The cell for a group lists every card of each non-null theme, in theme order
                    // and then card order.
                    CardBookControl.GroupItem item = info.GroupList[index];
                    CardBookAllCellView.Param viewParam = view.GetParam();
                    viewParam.groupName = item.Data.Name;
                    viewParam.cardCount = string.Format(LocaleControl.GetString(180802001), item.Count, item.MaxCount);
                    viewParam.cardParam = new List<CardCollectionView.Params>();

                    for (int i = 0; i < item.ThemeList.Count; i++)
                    {
                        CardBookControl.ThemeItem theme = item.ThemeList[i];
                        if (theme == null)
                            continue;

                        // 테마에 들어있는 카드들
                        for (int j = 0; j < theme.CardList.Count; j++)
                        {
                            CardBookControl.CardItem card = theme.CardList[j];
                            viewParam.cardParam.Add(GetCollectionCardViewData(card, isMe));
                        }
                    }

                    return viewParam;
                };

                // Holds one entry for each non-null group, set to that group's MaxCount.
                pradParams.cardCountByGroupList = new List<int>();
                for (int i = 0; i < info.GroupList.Count; i++)
                {
                    CardBookControl.GroupItem item = info.GroupList[i];
                    if (item != null)
                        pradParams.cardCountByGroupList.Add(item.MaxCount);
                }

                // A cell click hides the popup and opens the store's card pack tab. When the store
                // closes, the popup is shown again and refreshed.
                pradParams.onClickEventHandler = (popup, view, index) =>
                {
                    SoundFx.Play(AssetControl.SOUND_SELECT);

                    TrackingControl.TrackEvent("04_flow",
                    "shopCard", "cardBook", null, "quantity", 1,
                    null, 0, null, 0);

                    // 아이템 클릭시 팝업을 숨김
                    popup.Hide();

                    // 스토어 카드팩 탭을 연다.
                    StoreAssist.Open(StorePopup.TYPE.CardPack, () =>
                    {
                        popup.Show();
                        popup.Refresh();
                    });
                };

                // The popup's close callback does nothing.
                ViewControl.OpenPopup("Custom/Popup_CardBook_All", pradParams, (pop, btn) => { });
            });
        }

        /// <summary>
        /// Opens the detail popup for the best group only when one exists.
        /// </summary>
        private void OnBestCardBook()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            // 트래킹 구멍 찾기
            TrackingControl.Retention("CardBook_Best");

            CardBookControl.Info info = CardBookControl.SharedInfo;
            if (info.BestCardBook != null)
                OpenDetailPopup(info.BestCardBook, (info.Person == null));
        }

        /// <summary>
        /// The cell's name is its GroupList index as text, so the name "7" opens GroupList[7]. A
        /// name that does not parse, or an index out of range, throws, and the exception is caught
        /// and logged.
        /// </summary>
        private void OnGroupItem(GameObject go)
        {
            try
            {
                if (go != null)
                {
                    int index = int.Parse(go.name);
                    CardBookControl.Info info = CardBookControl.SharedInfo;
                    CardBookControl.GroupItem item = info.GroupList[index];
                    if (item != null)
                    {
                        SoundFx.Play(AssetControl.SOUND_SELECT);

                        // 트래킹 구멍 찾기
                        TrackingControl.Retention("CardBook_Detail");

                        OpenDetailPopup(item, (info.Person == null));
                    }
                }
            }
            catch (Exception error)
            {
                Debug.LogError(error);
            }
        }

        /// <summary>
        /// Preloads the group's textures and then opens the detail popup, with one cell per theme.
        /// When the popup closes, the user's own group has its new mark cleared and the list is
        /// redrawn.
        /// </summary>
        private void OpenDetailPopup(CardBookControl.GroupItem group, bool isMe)
        {
            List<DownloadPath> downloadPaths = new List<DownloadPath>();
            group.ExtractTexturePath(downloadPaths);

            LoadingIndicator.Active();
            AssetControl.PreloadTexture(downloadPaths, () =>
            {
                LoadingIndicator.Complete();

                // 해당 상점 정보로 카드팩 팝업을 연다.
                CardGrade grade = group.GetGrade(isMe);

                CardBookDetailPopup.Params popupParams = new CardBookDetailPopup.Params();
                popupParams.emblemPath = group.Data.EmblemImagePath;
                popupParams.groupName = group.Data.Name;
                popupParams.gauge = group.Gauge;
                popupParams.grade = (int)grade;
                popupParams.isRGrade = (grade == CardGrade.R);
                popupParams.gradeNext = (int)group.GradeNext;
                popupParams.level = group.Level;
                popupParams.isMaxLevel = group.IsMaxLevel;
                // Shows progress as "Point / NextPoint", for example "30 / 50".
                popupParams.count = string.Format("{0} / {1}", group.Point, group.NextPoint);
                popupParams.themeCount = group.ThemeList.Count;
                popupParams.memberCount = group.Data.MemberCount;
                popupParams.eventCallback = (view, index) =>
                {
                    CardBookControl.ThemeItem themeItem = group.ThemeList[index];
                    CardBookDetailCellView.Param viewParam = view.GetParam();
                    viewParam.themePath = themeItem.Data.LargeNameImagePath;
                    viewParam.isUpdated = themeItem.IsUpdated;
                    viewParam.cardParam = new List<CardCollectionView.Params>();
                    // A divider line is drawn under every theme but the last. With 3 themes,
                    // indices 0 and 1 get it and index 2 does not.
                    viewParam.isLineVisible = (index < group.ThemeList.Count - 1);
                    viewParam.isMe = isMe;

                    for (int i = 0; i < themeItem.CardList.Count; i++)
                    {
                        CardBookControl.CardItem card = themeItem.CardList[i];
                        viewParam.cardParam.Add(GetCollectionCardViewData(card, isMe));
                    }
                    return viewParam;
                };

                popupParams.onClickEventHandler = (popup, view) =>
                {
                    SoundFx.Play(AssetControl.SOUND_SELECT);

                    // SHOP CLICK
                    TrackingControl.TrackEvent("04_flow",
                    "shopCard", "cardBook", null, "quantity", 1,
                    null, 0, null, 0);

                    //CARDBOOK_RETENTION
                    TrackingControl.Retention("CardBook_Shop");

                    // 아이템 클릭시 팝업을 숨김
                    popup.Hide();

                    // 스토어 카드팩 탭을 연다.
                    StoreAssist.Open(StorePopup.TYPE.CardPack, () =>
                    {
                        popup.Show();
                        popup.Refresh();
                    });
                };

                // The receipt button hides the detail popup, shows a coming-soon notice, and shows
                // the popup again when the notice closes.
                popupParams.onClickReciptCallback = (popup) =>
                {
                    SoundFx.Play(AssetControl.SOUND_SELECT);

                    // 아이템 클릭시 팝업을 숨김
                    popup.Hide();

                    // 컷신 준비 중 팝업
                    OpenComingSoonPopup(() =>
                    {
                        popup.Show();
                    });
                };

                ViewControl.OpenPopup("Custom/Popup_CardBook_Detail", popupParams, (pop, btn) =>
                {
                    // 신규마크 제거

                    // 본인인경우
                    if (isMe)
                    {
                        group.HideNew();
                        CardBookControl.CheckNewMark();
                    }

                    // Redraws without reload so cleared new marks show while the scroller keeps
                    // its item count and position.
                    RefreshGroup(false);

                });
            });
        }

        /// <summary>
        /// Opens a one-button notice. The callback runs when the notice closes and is skipped if it
        /// is null.
        /// </summary>
        private void OpenComingSoonPopup(Action callback)
        {
            Popup.Params comingSoonParams = new Popup.Params();
            comingSoonParams.icon = LocaleControl.GetString(180201001);
            comingSoonParams.title = LocaleControl.GetString(180202001);
            comingSoonParams.message = LocaleControl.GetString(180203001);
            comingSoonParams.btnOkText = LocaleControl.GetString(180204001);

            ViewControl.OpenPopup("System/Popup_Notice_1Btn", comingSoonParams, (pop, btn) =>
            {
                if (callback != null)
                    callback();
            });
        }

        /// <summary>
        /// Builds one list cell's data. It fills the shared param when one is given, so a recycled
        /// cell keeps its object, but statusParams is always a new object.
        /// </summary>
        private CardBookGroupCellView.Param GetGroupCellViewData(bool isMe, CardBookControl.GroupItem group, CardBookGroupCellView.Param shared = null)
        {
            CardBookGroupCellView.Param result = (shared != null) ? shared : new CardBookGroupCellView.Param();

            // 그레이드체크
            CardGrade grade = group.GetGrade(isMe);

            // 상태바 파라미터
            result.statusParams = new CardBookStatusView.Param();
            result.statusParams.grade = (int)grade;
            result.statusParams.gauge = group.Gauge;
            result.statusParams.isRGrade = (grade == CardGrade.R);
            result.statusParams.level = group.Level;
            result.statusParams.isMaxLevel = group.IsMaxLevel;
            // Only the list cells turn the status effect on. The best panel leaves it unset.
            result.statusParams.useEffect = true;

            result.emblemPath = group.Data.EmblemImagePath;
            // List cells show CardBookName, while the best panel and the detail popup show
            // Data.Name.
            result.groupName = group.Data.CardBookName;
            result.isNew = group.IsNew;
            result.isRGrade = (grade == CardGrade.R);
            result.isMaxLevel = group.IsMaxLevel;
            result.isUpdatedTheme = group.IsUpdatedTheme;

            return result;
        }

        /// <summary>
        /// A valid card gets its photo, grade image, tier, R flag and new mark. Any other card gets
        /// only its photo, tier 5 and a stencil, leaving isValid false and tierPath unset.
        /// Interaction is allowed only in the user's own book.
        /// </summary>
        private CardCollectionView.Params GetCollectionCardViewData(CardBookControl.CardItem card, bool isMe)
        {
            CardCollectionView.Params result = new CardCollectionView.Params();
            if (card.IsVaild)
            {
                result.photoPath = card.Data.SmallImagePath;
                result.tierPath = card.Data.ThemeType.GetGradeImagePath(card.Grade, ThemeTypeControl.TYPE.Collection);
                result.tier = (int)card.Grade;
                result.isRCard = (card.IsRCard);
                result.isNew = card.GetNewMark(isMe);
                result.isStencil = true;
                result.isValid = true;
                result.interactable = isMe;
            }
            else
            {
                result.photoPath = card.Data.SmallImagePath;
                result.tier = 5;
                result.isStencil = true;
                result.interactable = isMe;
            }
            return result;
        }
        #endregion
    }
}
