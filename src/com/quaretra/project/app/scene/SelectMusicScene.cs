/*
 * Runs the music selection screen: it subscribes to account and card broadcasts, binds view events
 * and walks a chain of states (headphone prompt, special store, help, data loading, texture
 * preload) before the view is shown. The current selection lives in GameControl as a music code
 * and a difficulty. The slot list lives in SelectMusicControl.DisplayList; UpdateSlots rebuilds
 * it, UpdateMusicList pushes it to the scroller and SelectMusic applies the selection, and most
 * user actions run these three in that order. Ranking loads are asynchronous, and each callback
 * drops its result when SceneControl.Generation has changed since the request. Starting a song
 * goes through the install check, a rank load and a ticket animation before fading to the ingame
 * loading scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.util;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.account;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Collection.AntiGC;

namespace com.quaretra.project.app.scene
{
    /// <summary>
    /// Scene controller whose state methods each advance to the next from a callback of the
    /// previous step, so the screen moves forward one dialog or load at a time.
    /// </summary>
    public class SelectMusicScene : control.based.Scene
    {
        /// <summary>
        /// Cast from SceneViewComponent in OnOpen, so it is null until OnOpen runs.
        /// </summary>
        protected view.scene.SelectMusicView sceneView;
        /// <summary>
        /// Created in OnOpen and stopped in OnClose; it plays and fades the preview of the selected
        /// song.
        /// </summary>
        protected MusicPreviewAssist preview;
        /// <summary>
        /// These cached players are created in OnOpen, then closed and nulled in OnClose, and are
        /// played only while BgmPlayer.IsEffectSound is set.
        /// </summary>
        MiniAudioCS SFXSelectFastest = null;
        MiniAudioCS SFXOpenFastest = null;
        MiniAudioCS SFXCloseFastest = null;

        /// <summary>
        /// Values passed to SetState as the screen advances; the SetState methods below name the
        /// state they set.
        /// </summary>
        public enum STATE
        {
            TakeHeadphone,

            SpecialStore,

            Help,

            LoadingData,

            Wait,

            WaitDone,

            InstallCheck,

            LoadRankData,

            GoToIngame
        }

        #region << ### override ### >>
        /// <summary>
        /// True only while the sort toggle is animating, and false when the view has no toggle.
        /// </summary>
        protected override bool IsLocked
        {
            get
            {
                return (sceneView.Toggle != null) && sceneView.Toggle.IsMoving;
            }
        }
        #endregion


        #region << ### override Scene ### >>
        protected override void OnOpen()
        {
            Capabilities.Add("topView", null);
            preview = new MusicPreviewAssist();
            SFXSelectFastest = SoundFx.Optimize(AssetControl.SOUND_SELECT, false);
            SFXOpenFastest = SoundFx.Optimize(AssetControl.SOUND_SELECT, false);
            SFXCloseFastest = SoundFx.Optimize(AssetControl.SOUND_UNEQUIP, false);

            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.profile", OnUpdateUserInfo);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.nickname", OnUpdateUserInfo);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.inventory.card.get", OnUpdateCardInfo);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.inventory.card.equip", OnUpdateCardInfo);
            Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.inventory.card.unequip", OnUpdateCardInfo);

			// The view must be assigned before binding, because every handler below and the toggle
			// setup reach into it.
			sceneView = (view.scene.SelectMusicView)SceneViewComponent;
            {
                sceneView.BindEvent(view.scene.SelectMusicView.EVENT.Record, (evt, arg) => { this.OnRecord(); });
                sceneView.BindEvent(view.scene.SelectMusicView.EVENT.Info, (evt, arg) => { this.OnInfo(); });
                sceneView.BindEvent(view.scene.SelectMusicView.EVENT.Start, (evt, arg) => { this.OnStart(); });
                sceneView.BindEvent(view.scene.SelectMusicView.EVENT.Sort, (evt, arg) => { this.OnSort(); });
                sceneView.BindEvent(view.scene.SelectMusicView.EVENT.Difficult, (evt, arg) => { this.OnDifficult((GameObject)arg); });
                sceneView.BindEvent(view.scene.SelectMusicView.EVENT.RewardInfo, (evt, arg) => { this.OnRewardInfo(); });
                sceneView.SlotView.BindEvent(view.sub.SelectMusicSlotView.EVENT.Slot, (evt, arg) => { this.OnSelect((GameObject)arg); });
                sceneView.SlotView.BindEvent(view.sub.SelectMusicSlotView.EVENT.Change, (evt, arg) => { this.OnChangeMusic((GameObject)arg); });
            }

            if (sceneView.Toggle != null)
            {
                // The toggle starts on when the stored sort option is Sort.
                sceneView.Toggle.Setup((SelectMusicControl.OPTION)sortType == SelectMusicControl.OPTION.Sort, string.Empty, string.Empty);
                // Stores the new sort option, then runs the same rebuild, refresh and forced
                // reselect as OnSort so the list, preview and records match the new ordering.
                sceneView.Toggle.onValueChanged = (bool isOn) =>
                {
                    if (isOn)
                    {
                        sortType = SelectMusicControl.OPTION.Sort;
                    }
                    else
                    {
                        sortType = SelectMusicControl.OPTION.None;
                    }
                    SoundFx.Play(AssetControl.SOUND_SELECT);
                    UpdateSlots();
                    UpdateMusicList(-1, false);
                    SelectMusic(GameControl.SelectedMusicCode, true, true, false);
                };
            }

            sceneView.BtnStart.Text = LocaleControl.GetString(80104001);

            // The view stays hidden until SetStateWaitDone shows it after the textures have
            // loaded.
            LoadingIndicator.Complete();
            Fade.Close();
            sceneView.Hide();
            SetStateTakeHeadphone();
		}

        /// <summary>
        /// Static, so the last opened folder tag outlives this scene instance; UpdateSlots and
        /// SelectFolder write it, and -1 means no folder.
        /// </summary>
        static int finalFolderTag = -1;
        /// <summary>
        /// Every read and write goes to the user prefs store as an int, and a missing key reads as
        /// 0.
        /// </summary>
        SelectMusicControl.OPTION sortType
        {
            get
            {
                return (SelectMusicControl.OPTION)UserControl.Prefs.GetInt("fewafiawvafxawef", 0);
            }
            set
            {
                UserControl.Prefs.SetInt("fewafiawvafxawef", (int)value, false);
            }
        }

        protected override void OnClose()
        {
            // Teardown mirrors OnOpen: stop the preview, detach the toggle callback, close the
            // cached players, unbind view events, then unsubscribe the broadcasts.
            preview.StopPreview();

            if (sceneView.Toggle != null)
            {
                // Clearing the callback keeps later toggle changes from driving this closed scene.
                sceneView.Toggle.onValueChanged = null;
            }

            if(SFXSelectFastest != null)
            {
                SFXSelectFastest.Close();
                SFXSelectFastest = null;
            }
            if (SFXOpenFastest != null)
            {
                SFXOpenFastest.Close();
                SFXOpenFastest = null;
            }
            if (SFXCloseFastest != null)
            {
                SFXCloseFastest.Close();
                SFXCloseFastest = null;
            }

            {
                sceneView.RemoveEvent(view.scene.SelectMusicView.EVENT.Record);
                sceneView.RemoveEvent(view.scene.SelectMusicView.EVENT.Info);
                sceneView.RemoveEvent(view.scene.SelectMusicView.EVENT.Start);
                sceneView.RemoveEvent(view.scene.SelectMusicView.EVENT.Sort);
                sceneView.RemoveEvent(view.scene.SelectMusicView.EVENT.Difficult);
                sceneView.SlotView.RemoveEvent(view.sub.SelectMusicSlotView.EVENT.Slot);
                sceneView.SlotView.RemoveEvent(view.sub.SelectMusicSlotView.EVENT.Change);
            }

            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.profile", OnUpdateUserInfo);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.nickname", OnUpdateUserInfo);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.inventory.card.get", OnUpdateCardInfo);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.inventory.card.equip", OnUpdateCardInfo);
            Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.inventory.card.unequip", OnUpdateCardInfo);

            SceneControl.IsUpdateGC = true;
        }

        protected override void OnBack()
        {
            // Back is ignored while the view holds its touch lock.
            if (sceneView.IsTouchLockActive) return;

            if(SFXCloseFastest != null && BgmPlayer.IsEffectSound)
            {
                SFXCloseFastest.Play();
            }

            LoadingIndicator.Active();
            SetStateOpenScene(SceneControl.SCENE_TYPE.Lobby);
        }

        /// <summary>
        /// Runs every frame so the sleep setting stays applied and a fading preview keeps lowering
        /// its volume.
        /// </summary>
        protected override void OnUpdate()
        {
            SleepTimeoutWrapper.UpdateSystemSetting();
            preview.UpdateStopPreviewVolume();
        }
        #endregion


        #region << ### event ### >>
        /// <summary>
        /// The args are ignored; a code of -1 means nothing is selected, so nothing is refreshed.
        /// </summary>
        protected virtual void OnUpdateUserInfo(object[] args = null)
        {
            if (GameControl.SelectedMusicCode != -1)
            {
                Record record = GameControl.GetRecord(GameControl.SelectedMusicCode);
                sceneView.MyRecordView.Refresh(GetMyRecordViewData(record));
            }
        }

        /// <summary>
        /// Relies on the implicit bool conversion of the view objects, so the refresh is skipped
        /// before the view exists; GetInfoViewData returns null when no song is selected.
        /// </summary>
        protected void OnUpdateCardInfo(object[] args = null)
        {
            if ((sceneView)
                && (sceneView.InfoView))
            {
                sceneView.InfoView.Refresh(GetInfoViewData(GameControl.SelectedMusic));
            }
        }
        #endregion


        #region << ### state ### >>
        /// <summary>
        /// Each assist's close callback starts the next state, which fixes the order headphone,
        /// special store, help, loading.
        /// </summary>
        private void SetStateTakeHeadphone()
        {
            this.SetState(STATE.TakeHeadphone);
            TakeHeadphoneAssist.Open(() => this.SetStateSpecialStore());
        }

        private void SetStateSpecialStore()
        {
            this.SetState(STATE.SpecialStore);
            SpecialStoreControl.Increase(PrintSight.SELECT_MUSIC, ActionType.ENTRY);
            SpecialStoreAssist.Open(() => this.SetStateHelp());
        }

        protected virtual void SetStateHelp()
        {
            this.SetState(STATE.Help);
            TrackingControl.FirstTimeExperience("HelpSelectMusic");
            HelpAssist.Open(HelpControl.STATE.Music, () => this.SetStateLoadingData());
        }

        /// <summary>
        /// Refreshes the display lists, picks a selection and fills the list, then waits on a
        /// counting state task before preloading. Trace: on the first run idleFrame is 0, so it
        /// only becomes 1; on the second run 1 &lt;= 1 holds and SetStateWait starts, so the
        /// scroller indices are read at least one run after the list was filled.
        /// </summary>
        protected virtual void SetStateLoadingData()
        {
            this.SetState(STATE.LoadRankData);
            int idleFrame = 0;
            BgmPlayer.StopAll();

            SleepTimeoutWrapper.SetSystemSetting();
            MusicControl.UpdateDisplayList();
            GameControl.UnlockMission.Update();
            {
                // AutoSelectMusic must run first so that UpdateSlots opens the folder of the
                // chosen song and SelectMusic can scroll to it.
                AutoSelectMusic();
                UpdateSlots();
                UpdateMusicList(-1, false);
                SelectMusic(GameControl.SelectedMusicCode, true, true, false);
            }

            AddStateTask(()=>
            {
                if(1 <= idleFrame)
                {
                    this.SetStateWait();
                }
                idleFrame++;
            });
        }

        /// <summary>
        /// Collects the texture paths of the slots between the scroller's start and end indices,
        /// preloads them behind the loading indicator, and only then shows the view.
        /// </summary>
        protected virtual void SetStateWait()
        {
            this.SetState(STATE.Wait);
            {
                List<WWWFile.DownloadPath> downloads = new List<WWWFile.DownloadPath>();
                if (0 < SelectMusicControl.DisplayList.Count)
                {
                    int startIndex = sceneView.SlotView.Scroller.StartDataIndex;
                    int endIndex = sceneView.SlotView.Scroller.EndDataIndex;
                    int numberOfCell = sceneView.SlotView.Scroller.NumberOfCells;
                    int i = startIndex;
                    // Walks the index ring from start up to, but not including, end, wrapping
                    // modulo the cell count. Example: start 3, end 1, 5 cells visits 3, 4, 0. When
                    // start equals end, all five indices are visited.
                    do
                    {
                        SelectMusicControl.Slot slot = SelectMusicControl.DisplayList[i];
                        if (slot != null)
                        {
                            slot.ExtractPath(downloads);
                        }
                        i++;
                        // With zero cells the index becomes 0, so the loop stops once it reaches
                        // an end index of 0.
                        i = (0 != numberOfCell) ? (i % numberOfCell) : 0;
                    }
                    while (i != endIndex);
                }
                LoadingIndicator.Active();
                AssetControl.PreloadTexture(downloads, () =>
                {
                    LoadingIndicator.Complete();
                    SetStateWaitDone();
                });
            }
        }

        protected void SetStateWaitDone()
        {
            this.SetState(STATE.WaitDone);
            {
                sceneView.Show();
                sceneView.Anim.ForcePlay(true);

                // Reapplies the stored difficulty so the difficulty display and background video
                // match it when the view first appears.
                SetDifficult(GameControl.SelectedDifficult);
            }
        }

        protected void SetStateInstallCheck()
        {
            this.SetState(STATE.InstallCheck);
            // Play mode is set before the install dialog, and the flow goes on only when the
            // dialog reports success; otherwise it stays in InstallCheck.
            GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;
            InstallMusicAssist.Open((bool isOk) =>
            {
                if (isOk)
                {
                    
                    SetStateLoadRankData();
                }
            });
        }

        protected virtual void SetStateLoadRankData()
        {
            this.SetState(STATE.LoadRankData);
            {
                DateTime now = TimeControl.CurrentTime;
                MusicControl.Data data = GameControl.SelectedMusic;
                LoadingIndicator.Active();
                // The rank result is not used here; its callback only sequences the start sound,
                // the ticket animation and the move to ingame.
                MusicRankingControl.LoadRankData(data.Code, true, client.model.asset.custom.MusicRank.Type.Summary, (MusicRankingControl.Data rankData) =>
                {
                    LoadingIndicator.Complete();
                    SoundFx.Play(AssetControl.SOUND_START);
                    // Passes one less than the current headphone count to the consume animation,
                    // and the ingame transition waits for that animation to finish.
                    TopViewControl.Instance.PlayConsumeTicket(UserControl.Headphone - 1, () =>
                    {
                        SetStateGoToIngame();
                    });
                }
                , true);
            }
        }

        protected void SetStateGoToIngame()
        {
            this.SetState(STATE.GoToIngame);
            {
                TrackingControl.FirstTimeExperience("Ingame");
                TrackingControl.Retention("Music_Start");

                // The preview fades over 0.7 seconds while the screen fades to black over 0.5
                // seconds; the scene switch happens in the fade callback after the background
                // video is closed.
                preview.StopPreviewWithFadeOut(0.7f);
                Fade.Out(Color.black, 0.5f, () =>
                {
                    BackgroundVideo.Close();
                    SetStateOpenScene(SceneControl.SCENE_TYPE.IngameLoading);
                }, 0f);
            }
        }
        #endregion


        /// <summary>
        /// Only stores and displays the difficulty; callers such as OnDifficult must rebuild slots
        /// and reselect afterwards, because locks and missions depend on it.
        /// </summary>
        protected virtual void SetDifficult(Difficult difficult)
        {
            GameControl.SelectedDifficult = difficult;

            sceneView.RefreshDifficult((int) GameControl.SelectedDifficult);
            BackgroundVideo.Open((int)ViewControl.GetMovieType(SceneControl.SCENE_TYPE.SelectMusic), true);
        }

        /// <summary>
        /// In Sort mode exactly one folder is opened. If the selected song is not cleared at the
        /// current difficulty, the fixed tag 200000 is used; otherwise the song's own folder tag is
        /// used. A tag of -1 or lower, or no selected song, leaves folderTags null. In None mode
        /// folderTags is always null.
        /// </summary>
        protected virtual void UpdateSlots()
        {
            int[] folderTags = null;
            if (sortType == SelectMusicControl.OPTION.Sort)
            {
                MusicControl.Data currentData = GameControl.SelectedMusic;
                if (currentData != null)
                {
                    if (!GameControl.IsCleared(currentData, GameControl.SelectedDifficult))
                    {
                        finalFolderTag = 200000;
                    }
                    else
                    {
                        finalFolderTag = SelectMusicControl.ToFolderTag(currentData);
                    }

                    if (-1 < finalFolderTag)
                    {
                        folderTags = new int[] { finalFolderTag };
                    }
                }
            }

            SelectMusicControl.Open(sortType, GameControl.SelectedDifficult, folderTags);
        }

        /// <summary>
        /// Picks the starting song by priority: a forced code, the unlock mission song for the
        /// difficulty, the challenge mission song, and then the existing selection. It also starts
        /// a rank load for the result and returns the chosen code.
        /// </summary>
        short AutoSelectMusic()
        {
            short musicCode = -1;
            if (GameControl.ForceSelectedMusicCode >= 0)
            {
                musicCode = GameControl.ForceSelectedMusicCode;
                // The forced code is consumed here, so it applies to one entry of the scene only.
                GameControl.ForceSelectedMusicCode = -1;
            }
            if (musicCode < 0)
            {
                musicCode = GameControl.UnlockMission.GetMusicCode(GameControl.SelectedDifficult);
            }
            if (musicCode < 0)
            {
                musicCode = GameControl.ChallengeMission.MusicCode;
            }
            if (musicCode < 0)
            {
                // With no mission song the current selection is kept; only when nothing is
                // selected is the first entry taken, from rebuilt slots in Sort mode or from the
                // first group of sorted data otherwise.
                if (sortType == SelectMusicControl.OPTION.Sort)
                {
                    if (GameControl.SelectedMusicCode < 0)
                    {
                        UpdateSlots();
                        if (SelectMusicControl.DisplayList != null && 0 < SelectMusicControl.DisplayList.Count)
                        {
                            GameControl.SelectedMusicCode = SelectMusicControl.DisplayList[0].Music.Code;
                        }
                    }
                }
                else
                {
                    if (GameControl.SelectedMusicCode < 0)
                    {
                        FastArray<FastArray<MusicControl.Data>> musicDatas =SelectMusicControl.GetSortedMusicDatas(GameControl.SelectedDifficult);
                        if (musicDatas != null && 0 < musicDatas.Count)
                        {
                            GameControl.SelectedMusicCode = musicDatas[0][0].Code;
                        }
                    }
                }
            }
            else
            {
                GameControl.SelectedMusicCode = musicCode;
            }


            {
                // The generation is captured so that the callback ignores results arriving after
                // the scene has changed.
                int gen = SceneControl.Generation;
                MusicRankingControl.LoadRankData(GameControl.SelectedMusicCode, false, client.model.asset.custom.MusicRank.Type.Summary, (MusicRankingControl.Data rankData) =>
                {
                    if (SceneControl.Generation != gen)
                    {
                        return;
                    }
                    Record record = GameControl.GetRecord(GameControl.SelectedMusicCode);
                    MusicRankingControl.MusicRanking ranking = rankData != null ? rankData.CalcWorldRanker(UserControl.Me, record) : null;
                    sceneView.WorldRecordView.Refresh(GetWorldRecordViewData(ranking));
                    sceneView.MyRecordView.Refresh(GetMyRecordViewData(record));

                }, true);
            }
            return GameControl.SelectedMusicCode;
        }

        /// <summary>
        /// Does nothing when force is false and the code is already selected. A code below 0
        /// deselects. A code missing from the current list triggers one rebuild before it is
        /// searched again. Any exception while applying the slot ends in a deselect.
        /// </summary>
        protected virtual void SelectMusic(
              short musicCode
            , bool force = true
            , bool scroll = true
            , bool isTween = false
            )
        {
            if (force || musicCode != GameControl.SelectedMusicCode)
            {
                GameControl.SelectedMusicCode = musicCode;

                if (-1 < GameControl.SelectedMusicCode)
                {
                    int slotIndex = SelectMusicControl.FindMusicIndex(GameControl.SelectedMusicCode);
                    if (slotIndex == -1)
                    {
                        UpdateSlots();
                        UpdateMusicList(-1, false);
                        slotIndex = SelectMusicControl.FindMusicIndex(GameControl.SelectedMusicCode);
                    }
                    try
                    {
                        SelectMusicControl.Slot slot = SelectMusicControl.DisplayList[slotIndex];


                        MusicControl.Data musicData = slot.Music;
                        // After the preview starts, the rank callback refreshes both record panels
                        // for this song only while the scene generation is unchanged.
                        preview.PlayPreview(musicData);

                        int gen = SceneControl.Generation;
                        MusicRankingControl.LoadRankData(musicData.Code, false, client.model.asset.custom.MusicRank.Type.Summary, (MusicRankingControl.Data rankData) =>
                        {
                            if (SceneControl.Generation != gen)
                            {
                                return;
                            }
                            Record record = GameControl.GetRecord(musicData.Code);
                            MusicRankingControl.MusicRanking ranking = rankData != null ? rankData.CalcWorldRanker(UserControl.Me, record) : null;
                            sceneView.WorldRecordView.Refresh(GetWorldRecordViewData(ranking));
                            sceneView.MyRecordView.Refresh(GetMyRecordViewData(record));

                        }, true);
                        OnUpdateCardInfo();
                        sceneView.SlotView.Refresh();
                        if (scroll)
                        {
                            sceneView.SlotView.JumpToDataIndex(slotIndex, isTween);
                        }

                        // Start button state is derived from the slot's song after the views have
                        // been refreshed.
                        SetButton(slot.Music);
                    }
                    catch (Exception) /* 존재하지 않는 곡이면 선택 해제하고 버튼을 끈다 */
                    {
                        DeselectMusic(false);
                    }
                }
                else
                {
                    DeselectMusic(false);
                }
            }
        }

        /// <summary>
        /// Opens or closes a header's folder while keeping the scroll position steady, and when
        /// opening it auto-selects the folder's first song.
        /// </summary>
        void SelectFolder(int slotIndex, SelectMusicControl.Slot slot, bool open)
        {
            SelectMusicControl.FoldableData data = (SelectMusicControl.FoldableData)slot.Data;

            float lastPosition = sceneView.SlotView.ScrollPosition;
            int[] folderTags = null;
            if (open)
            {
                finalFolderTag = data.FolderTag;
                folderTags = new int[] { finalFolderTag };

                int openedHeaderIndex = SelectMusicControl.FindFirstOpenedHeaderIndex(0, SelectMusicControl.DisplayList.Count);
                if (openedHeaderIndex != -1 && openedHeaderIndex < slotIndex) // 다른 곳에 열린 폴더가 있으면 위치를 보정한다
                {
                    SelectMusicControl.Slot openedHeader = SelectMusicControl.DisplayList[openedHeaderIndex];
                    SelectMusicControl.FoldableData openedHeaderData = (SelectMusicControl.FoldableData)openedHeader.Data;

                    // An open folder above the tapped header shrinks when it closes, so the saved
                    // position moves up by its rows. Example: an open header with 4 sub slots
                    // above gives space 5, so lastPosition drops by 5 times the slot spacing.
                    int space = openedHeaderData.SubSlotCount + 1;
                    lastPosition -= space * sceneView.SlotView.Space;
                }
            }

            // Closing passes null tags; opening passes only the tapped folder's tag.
            SelectMusicControl.Open(sortType, GameControl.SelectedDifficult, folderTags);
            UpdateMusicList(lastPosition, true);

            if (open)
            {
                // Indices shift after rebuilding, so the header is looked up again by tag before
                // the next row is read.
                slotIndex = SelectMusicControl.FindHeaderIndex(finalFolderTag);
                SelectMusicControl.Slot firstMusic = SelectMusicControl.DisplayList[slotIndex + 1]; // 첫곡으로 자동 선택한다
                MusicControl.Data musicData = firstMusic.Music;
                if (musicData != null)
                {
                    SelectMusic(musicData.Code, true, true, true);
                }
                else
                {
                    DeselectMusic(false);
                }
            }
            else if (SelectMusicControl.FindMusicIndex(GameControl.SelectedMusicCode) == -1) // 선택된 곡이 없으면 해제한다
            {
                DeselectMusic(false);
                // After a close the list scrolls back to the tapped header's index.
                sceneView.SlotView.JumpToDataIndex(slotIndex, false);
            }
        }

        /// <summary>
        /// Start is enabled for unlocked songs; a locked song may still start when it is the unlock
        /// mission target or already cleared at this difficulty.
        /// </summary>
        protected virtual void SetButton(MusicControl.Data musicData)
        {
            bool isUnlock = GameControl.IsUnlock(musicData);
            if (isUnlock)
            {
                sceneView.BtnStart.Interactable = true;
            }
            else
            {
                Difficult difficult = GameControl.SelectedDifficult;
                bool isMission = GameControl.UnlockMission.IsMision(musicData, difficult);
                bool isCleared = GameControl.IsCleared(musicData, difficult);
                sceneView.BtnStart.Interactable = isMission || isCleared;
            }
        }

        /// <summary>
        /// With stopMusic false the current preview keeps playing; the panels, info view and start
        /// button are always reset.
        /// </summary>
        void DeselectMusic(bool stopMusic)
        {
            if (stopMusic)
            {
                preview.StopPreviewWithFadeOut(0.7f);
            }
            GameControl.SelectedMusicCode = -1;
            sceneView.WorldRecordView.Refresh(GetWorldRecordViewData(null));
            sceneView.MyRecordView.Refresh(GetMyRecordViewData(null));
            sceneView.InfoView.Refresh(null);
            sceneView.BtnStart.Interactable = false;
        }

        /// <summary>
        /// The slot index comes from the tapped object's name, so a name that is not a number ends
        /// in the catch and is only logged.
        /// </summary>
        void OnSelect(GameObject go)
        {
            try
            {
                if (go != null)
                {
                    int slotIndex = int.Parse(go.name);
                    SelectMusicControl.Slot slot = SelectMusicControl.DisplayList[slotIndex];
                    if (slot.Type == SelectMusicControl.TYPE.Music)
                    {
                        if (BgmPlayer.IsEffectSound)
                        {
                            SFXSelectFastest.Play();
                        }
                        // Selecting without force means that tapping the song that is already
                        // selected does nothing.
                        SelectMusic(slot.Music.Code, false, true, true);
                    }
                    else if (slot.Type == SelectMusicControl.TYPE.Header)
                    {
                        SelectMusicControl.FoldableData data = (SelectMusicControl.FoldableData)slot.Data;
                        // The header's current open flag decides whether this tap opens or closes
                        // the folder and which sound plays.
                        bool open = !data.IsOpened;

                        if (open)
                        {
                            if (BgmPlayer.IsEffectSound)
                            {
                                SFXOpenFastest.Play();
                            }
                        }
                        else
                        {
                            if (BgmPlayer.IsEffectSound)
                            {
                                SFXCloseFastest.Play();
                            }
                        }

                        SelectFolder(slotIndex, slot, open);
                    }
                }
            }
            catch (System.Exception err)
            {
                UnityEngine.Debug.LogError(err.ToString());
            }
        }
        
        void OnRecord()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            TrackingControl.Retention("Music_Ranking");
            MusicRankingAssist.Open(null);
        }

        void OnInfo()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            // The inventory scene is told which group to show through InventoryControl before the
            // scene switch.
            InventoryControl.SelectedGroupCode = GameControl.SelectedMusic.GroupCode;
            TrackingControl.Retention("Music_Info");
            LoadingIndicator.Active();
            SetStateOpenScene(SceneControl.SCENE_TYPE.Inventory);
        }

        protected virtual void OnChangeMusic(GameObject go)
        {
            
        }

        protected virtual void OnStart()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            // The headphone shortage path runs only after the tutorial is done; with the tutorial
            // incomplete, a count of 0 still goes on to the install check.
            if (TutorialControl.IsCompleted && (0 >= UserControl.Headphone))
            {
                SpecialStoreControl.Increase(PrintSight.SELECT_MUSIC, ActionType.SHORTAGE_HEADPHONE);
                // Special store first, then the shortage popup, whose confirm callback tracks the
                // event and opens the headphone store.
                SpecialStoreAssist.Open(() =>
                {
                    ViewControl.OpenHeadphoneShortagePopup(() =>
                    {
                        TrackingControl.TrackEvent("04_flow", "shopHeadphone", "lackHeadphone", null, "quantity", 1);
                        StoreAssist.Open(view.popup.StorePopup.TYPE.Headphone);
                    });
                 }, false);
            }
            else
            {
                SetStateInstallCheck();
            }
        }

        void OnSort()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            // Flips between Sort and None; the property setter saves the choice to prefs.
            if (sortType == SelectMusicControl.OPTION.Sort)
            {
                sortType = SelectMusicControl.OPTION.None;
            }
            else
            {
                sortType = SelectMusicControl.OPTION.Sort;
            }

            UpdateSlots();
            UpdateMusicList(-1, false);
            SelectMusic(GameControl.SelectedMusicCode, true, true, false);
        }

        protected virtual void OnDifficult(GameObject go)
        {
            // The button index comes from the object's name and maps 0, 1, 2 to easy, normal and
            // hard; any other index keeps the difficulty but still reruns the refresh below.
            int index = int.Parse(go.name);
            switch (index)
            {
                case 0:
                    SoundFx.Play(AssetControl.SOUND_EASY);
                    SetDifficult(Difficult.EASY);
                    break;
                case 1:
                    SoundFx.Play(AssetControl.SOUND_NORMAL);
                    SetDifficult(Difficult.NORMAL);
                    break;
                case 2:
                    SoundFx.Play(AssetControl.SOUND_HARD);
                    SetDifficult(Difficult.HARD);
                    break;
            }
            // Slots are rebuilt after a difficulty change because folder choice, locks and mission
            // marks depend on it.
            UpdateSlots();
            UpdateMusicList(-1, false);
            SelectMusic(GameControl.SelectedMusicCode, true, true, false);
        }

        protected virtual void OnRewardInfo()
        {
            
        }
        #region << ### view data ### >>
        protected virtual void UpdateMusicList(float lastPosition = -1, bool isAnimation = false)
        {
            int count = SelectMusicControl.DisplayList.Count;
            // Only the count and a per-index factory are handed over; each cell builds its params
            // from DisplayList at its index, reusing the param object the cell view already holds.
            sceneView.SlotView.SetSlot(
                count,
                (view, index) => this.GetSlotViewData(SelectMusicControl.DisplayList[index], view.GetParam()),
                view.sub.SelectMusicSlotView.EVENT.Slot);
        }

        /// <summary>
        /// A null ranking yields a placeholder nickname, no profile image and score 0.
        /// </summary>
        protected view.sub.SelectMusicRecordView.Params GetWorldRecordViewData(MusicRankingControl.MusicRanking ranking)
        {
            view.sub.SelectMusicRecordView.Params param = new view.sub.SelectMusicRecordView.Params();
            {
                param.isWorldRecord = true;

                string noRecord = LocaleControl.GetString(80303002);

                if (ranking != null)
                {
                    param.profilePath = ViewControl.ToProfilePath(ranking.ProfileCode);
                    param.nickname = ranking.Name;
                    param.score = ranking.Score;
                    param.noRecord = noRecord;
                }
                else
                {
                    param.profilePath = null;
                    param.nickname = LocaleControl.GetString(80303001);
                    param.score = 0;
                    param.noRecord = noRecord;
                }
            }
            return param;
        }

        protected view.sub.SelectMusicRecordView.Params GetMyRecordViewData(Record record)
        {
            view.sub.SelectMusicRecordView.Params param = new view.sub.SelectMusicRecordView.Params();
            {
                param.isWorldRecord = false;

                // Profile and nickname come from the account only when UserControl.IsOpened;
                // otherwise the same placeholder as the world record is used. A null record shows
                // score 0.
                if (UserControl.IsOpened)
                {
                    param.profilePath = ViewControl.ToProfilePath(UserControl.ProfileCode);
                    param.nickname = UserControl.Nickname;
                }
                else
                {
                    param.profilePath = null;
                    param.nickname = LocaleControl.GetString(80303001);
                }

                string noRecord = LocaleControl.GetString(80303002);

                if (record != null)
                {
                    param.score = record.highscore;
                    param.noRecord = noRecord;
                }
                else
                {
                    param.score = 0;
                    param.noRecord = noRecord;
                }
            }
            return param;
        }

        /// <summary>
        /// Returns null when no song is given. Otherwise it builds one card entry per group member,
        /// pairing the card item and the artist at the same index.
        /// </summary>
        view.sub.SelectMusicInfoView.Params GetInfoViewData(MusicControl.Data musicData)
        {
            if (musicData != null)
            {
                view.sub.SelectMusicInfoView.Params param = new view.sub.SelectMusicInfoView.Params();

                InventoryControl.GroupItem groupItem = InventoryControl.FindToGroupItem(musicData.GroupCode);
                GroupControl.Data item = groupItem.Group;
                short memberCount = item.MemberCount;
                param.memberCount = memberCount;
                param.cardParams = new List<view.sub.CardSmallView.Params>();
                for (int i = 0; i < memberCount; ++i)
                {
                    param.cardParams.Add(ViewControl.GetSmallCardViewData(
                        groupItem.CardItemList[i],
                        item.ArtistList[i],
                        false
                        ));
                }

                // The grade bonus is shown only when positive, always with a plus sign.
                if (0 < groupItem.GradeBonusValue)
                {
                    param.isGrade = true;
                    param.gradeBonusSign = "+";
                    param.gradeBonusValue = groupItem.GradeBonusValue;
                }
                else
                {
                    param.isGrade = false;
                }

                // Theme levels 1 to 3 each get a locale text; other levels leave themeText unset.
                switch (groupItem.ThemeLevel)
                {
                    case 1:
                    {
                        param.themeText = LocaleControl.GetString(10600101);
                        break;
                    }
                    case 2:
                    {
                        param.themeText = LocaleControl.GetString(10600102);
                        break;
                    }
                    case 3:
                    {
                        param.themeText = LocaleControl.GetString(10600103);
                        break;
                    }
                }




                return param;
            }
            return null;
        }

        /// <summary>
        /// Reuses the cell's shared param when one is given, to avoid an allocation per cell. Only
        /// the fields for the slot's type are set, so fields of the other type keep whatever an
        /// earlier use left in them.
        /// </summary>
        view.sub.SelectMusicSlotCellView.Param GetSlotViewData(SelectMusicControl.Slot slot, view.sub.SelectMusicSlotCellView.Param shared = null)
        {
            view.sub.SelectMusicSlotCellView.Param param = shared != null ? shared : new view.sub.SelectMusicSlotCellView.Param();
            switch (slot.Type)
            {
                case SelectMusicControl.TYPE.Header:
                    {
                        SelectMusicControl.FoldableData data = (SelectMusicControl.FoldableData)slot.Data;
                        param.type = view.sub.SelectMusicSlotCellView.TYPE.Header;
                        param.isOpened = data.IsOpened;
                        param.headerParams = this.GetFoldingOpenViewData(slot);
                    }
                    break;
                case SelectMusicControl.TYPE.Music:
                    {
                        param.type = view.sub.SelectMusicSlotCellView.TYPE.Music;
                        param.itemParams = this.GetMusicItemViewData(slot.Music);
                    }
                    break;
            }
            return param;
        }

        view.sub.SelectMusicFoldingView.Param GetFoldingOpenViewData(SelectMusicControl.Slot slot)
        {
            SelectMusicControl.FoldableData data = (SelectMusicControl.FoldableData)slot.Data;

            // A locked folder tag hides the emblem; the star text formats current and max stars
            // through a locale pattern.
            bool locked = SelectMusicControl.FolderTagIsLocked(data.FolderTag);
            view.sub.SelectMusicFoldingView.Param param = new view.sub.SelectMusicFoldingView.Param()
            {
                emblemPath = !locked ?(slot.GroupItem.Group.EmblemImagePath) : null,
                difficult = (int)GameControl.SelectedDifficult,
                playListHeader = LocaleControl.GetString(80103007),
                playListCount = data.SubSlotCount,
                starCount = string.Format(LocaleControl.GetString(80901001), data.StarCurrent, data.StarMax)
            };
            return param;
        }

        private view.sub.SelectMusicItemView.Params GetMusicItemViewData(MusicControl.Data musicData)
        {
            Difficult difficult = GameControl.SelectedDifficult;

            view.sub.SelectMusicItemView.Params param = new view.sub.SelectMusicItemView.Params();
            param.musicCode = musicData.Code;
            // The selection check runs on every call, so cells can show the current selection
            // without their params being rebuilt.
            param.isSelectedFunc = (short musicCode) =>
            {
                return GameControl.SelectedMusicCode == musicCode;
            };
            param.isMission = GameControl.UnlockMission.IsMision(musicData, difficult);
            param.isChallenge = GameControl.ChallengeMission.IsMision(musicData, difficult);
            param.challengeCount = GameControl.ChallengeMission.TryCount;

            bool isUnlock = GameControl.IsUnlock(musicData);
            bool isCleared = GameControl.IsCleared(musicData, difficult);
            // Locked only when neither unlocked nor cleared. Example: a cleared but locked song
            // shows as open, which matches SetButton enabling Start for it.
            param.isLocked = (!isUnlock && !isCleared);
            param.albumPath = musicData.AlbumImagePath;
            param.itemParams = ViewControl.GetAlbumItemViewData(musicData);

            return param;
        }
        #endregion
    }
}
