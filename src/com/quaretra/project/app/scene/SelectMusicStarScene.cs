/*
 * Runs the star league variant of the music select screen by overriding the state steps of
 * SelectMusicScene. Entering the screen either shows help first or goes straight to loading. The
 * league music is then fetched, the league info, slot list, today's music and start button are
 * filled in, and after one idle frame the album textures of the visible cells are preloaded before
 * SetStateWaitDone. Starting play checks expiry, then free plays against headphones or paid plays
 * against rhythm points or diamonds, and then moves to the install check. SetStateLoadRankData
 * later loads the ranking and consumes headphones before going in-game. Every slot reads
 * SuperstarLeagueControl.Music arrays at the same index, and today's slot is at Today - 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Ext.String;
using Ext.Unity3D.Cdn;

using com.quaretra.project.app.util;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;

using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.asset.custom;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.scene
{
    public class SelectMusicStarScene: SelectMusicScene
    {
        static private SpecialStoreAssist.CompleteCallback __s_onComplateSpecialStoreForDownload__;
        static private System.Action __s_onGoToSuperstar__;
        
        /// <summary>
        /// Runs each frame; the remaining-time label is only refreshed while the league end lies
        /// ahead, so once it passes the last shown value stays.
        /// </summary>
        protected override void OnUpdate()
        {
            SleepTimeoutWrapper.UpdateSystemSetting();
            
            this.preview.UpdateStopPreviewVolume();
            
            DateTime currentTime = TimeControl.CurrentTime;
            // This guard keeps remainingTime from ever being negative when it reaches the view.
            if(currentTime < LeagueControl.EndTime)
            {
                TimeSpan remainingTime = LeagueControl.EndTime - currentTime;
                this.sceneView.LeagueView.UpdateRemainingTime(remainingTime);
            }
        }
        
        /// <summary>
        /// Whatever way the help is closed, its callback moves on to loading, so help is shown
        /// before the first data request and never after it.
        /// </summary>
        protected override void SetStateHelp()
        {
            SetState(STATE.Help);
            TrackingControl.FirstTimeExperience("HelpSelectMusic");
            
            HelpAssist.Open(HelpControl.STATE.StarMusic, delegate() {
                this.SetStateLoadingData();
            });
        }
        
        /// <summary>
        /// Only an Ok result moves on; any other result leaves the scene in LoadRankData with no
        /// retry started here.
        /// </summary>
        protected override void SetStateLoadingData()
        {
            SetState(STATE.LoadRankData);
            BgmPlayer.StopAll();
            SleepTimeoutWrapper.SetSystemSetting();
            SuperstarLeagueControl.GetMusic(delegate(API_RESULT result) {
                switch(result)
                {
                    case API_RESULT.Ok:     this.SetStateUpdateData();  break;
                    default:                                            break;
                }
            });
        }
        
        /// <summary>
        /// Order matters: the list must be sized before SelectMusic, because SelectMusic refreshes
        /// the slot view and jumps to today's index.
        /// </summary>
        private void SetStateUpdateData()
        {
            // Captured by the task below: its first run only raises the counter to 1, so
            // SetStateWait runs on the second run, one frame after the list was built.
            int idleFrame = 0;
            
            UpdateLeagueInfo();
            UpdateMusicList();
            SelectMusic(SuperstarLeagueControl.Music.TodayMusicData.Code);
            UpdateStartButton();
            
            AddStateTask(delegate()
            {
                if(idleFrame >= 1)
                {
                    this.SetStateWait();
                }
                
                idleFrame++;
            });
        }
        
        /// <summary>
        /// Ignores both parameters. Today is 1-based, so for Today = 3 the large cell is index 2;
        /// the builder callback reuses each cell's existing param object.
        /// </summary>
        protected override void UpdateMusicList(float lastPosition=-1, bool isAnimation=false)
        {
            int length = SuperstarLeagueControl.Music.MusicDataArray.Length;
            this.sceneView.SlotView.largeCellIndex = SuperstarLeagueControl.Music.Today - 1;
            this.sceneView.SlotView.SetSlot(length, delegate(SelectMusicSlotCellView view, int index) {
                return GetSlotViewData(index, view.GetParam());
            }, SelectMusicSlotView.EVENT.Change);
        }
        
        /// <summary>
        /// Collects album paths for the cells the scroller currently shows, then waits for the
        /// preload before SetStateWaitDone; an empty music array still preloads an empty list.
        /// </summary>
        protected override void SetStateWait()
        {
            SetState(STATE.Wait);
            
            List<WWWFile.DownloadPath> assetPaths = new List<WWWFile.DownloadPath>();
            if(SuperstarLeagueControl.Music.MusicDataArray.Length > 0)
            {
                int startIndex = this.sceneView.SlotView.Scroller.StartDataIndex;
                int endIndex = this.sceneView.SlotView.Scroller.EndDataIndex;
                int dataLength = this.sceneView.SlotView.Scroller.NumberOfCells;
                
                // Walks forward from StartDataIndex, wrapping modulo NumberOfCells, and stops
                // before EndDataIndex. Example with 6 cells: start 5 and end 1 visits 5 and 0;
                // start 2 and end 2 visits all six, because the do-while runs the body before the
                // first check.
                int index = startIndex;
                do
                {
                    MusicControl.Data musicData = SuperstarLeagueControl.Music.MusicDataArray[index];
                    // Null entries are skipped, so only existing music adds a path.
                    if(musicData != null)
                    {
                        AssetControl.AddPathSafe(assetPaths, musicData.AlbumImagePath);
                    }
                    
                    index++;
                    index = dataLength != 0 ? index % dataLength : 0;
                }
                while(index != endIndex);
            }
            
            LoadingIndicator.Active();
            AssetControl.PreloadTexture(assetPaths, delegate() {
                LoadingIndicator.Complete();
                SetStateWaitDone();
            });
        }
        
        /// <summary>
        /// Empty override, so no per-music button setup is done for this screen.
        /// </summary>
        protected override void SetButton(MusicControl.Data musicData)
        {
        }

        /// <summary>
        /// The difficulty is stored globally and passed to the view as its int value.
        /// </summary>
        protected override void SetDifficult(Difficult difficult)
        {
            GameControl.SelectedDifficult = difficult;
            this.sceneView.RefreshDifficult((int)GameControl.SelectedDifficult);
        }
        
        protected override void UpdateSlots()
        {
            // NOTHING TO DO
        }
        
        /// <summary>
        /// musicCode only picks the data shown. The scroll always targets today's slot, and force
        /// is not read. Any exception in the body, such as one from a null music entry, is
        /// swallowed and the later steps are skipped.
        /// </summary>
        protected override void SelectMusic(short musicCode, bool force=true, bool scroll=true, bool isTween=false)
        {
            try
            {
                MusicControl.Data musicData = MusicControl.GetData(musicCode);
                
                this.preview.PlayPreview(musicData);
                this.sceneView.groupName.text = musicData.DisplayGroupName;
                this.sceneView.emblem.UpdateEmblem(musicData.Group.EmblemImagePath, Emblem.DIRECTION.Center);
                OnUpdateCardInfo(null);
                
                this.sceneView.SlotView.Refresh();
                if(scroll)
                    this.sceneView.SlotView.JumpToDataIndex(SuperstarLeagueControl.Music.Today - 1, isTween);
                
                SetButton(musicData);
            }
            catch(Exception) {}
        }
        
        /// <summary>
        /// Loads the summary ranking for GameControl.SelectedMusic, then works out how many
        /// headphones to consume before going in-game.
        /// </summary>
        protected override void SetStateLoadRankData()
        {
            SetState(STATE.LoadRankData);
            
            DateTime currenTime = TimeControl.CurrentTime;
            MusicControl.Data musicData = GameControl.SelectedMusic;
            
            LoadingIndicator.Active();
            MusicRankingControl.LoadRankData(musicData.Code, true, MusicRank.Type.Summary, delegate(MusicRankingControl.Data rankData) {
                LoadingIndicator.Complete();
                SoundFx.Play(AssetControl.SOUND_START);
                int headphoneUse = 0;
                if(GameControl.IsSuperstarLeague)
                {
                    // While the play count is below the free count, the configured headphone cost
                    // is consumed. The paid branch only reads fee values, so headphoneUse stays 0
                    // there.
                    int freeCount = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FREE_COUNT, 0);
                    if(SuperstarLeagueControl.Music.PlayCount < freeCount)
                    {
                        headphoneUse = CommonControl.GetValue(CommonCodes.STARLEAGUE_HEADPHONE_USE, 0);
                    }
                    else
                    {
                        int fee_cost_number = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FEE_COST_NUMBER, 0);
                        int playCount = 0;
                        // The fee tier is the paid play number, clamped to the last tier. Example
                        // with free 3 and fee number 5: PlayCount 4 gives 1, and PlayCount 10
                        // gives 4. OnStart and UpdateStartButton compute it the same way.
                        if(SuperstarLeagueControl.Music.PlayCount < freeCount + fee_cost_number)
                            playCount = SuperstarLeagueControl.Music.PlayCount - freeCount;
                        else
                            playCount = fee_cost_number - 1;
                        
                        int payType = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FEE_TYPE, 0);
                        int payCost = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FEE_COST, playCount);
                    }
                }
                else
                {
                    // Outside the league, only Tutorial consumes a headphone, and only once the
                    // tutorial is completed.
                    switch((PlayMode)GameControl.PlayMode)
                    {
                        case PlayMode.OneSong:      break;
                        case PlayMode.Tutorial:     headphoneUse = TutorialControl.IsCompleted ? 1 : 0;     break;
                        case PlayMode.ThreeSong:    break;
                        case PlayMode.Link:         break;
                    }
                }
                
                // PlayConsumeTicket is given the balance after the cost; the move in-game waits
                // for its callback.
                if(headphoneUse > 0)
                {
                    TopViewControl.Instance.PlayConsumeTicket(UserControl.Headphone - headphoneUse, delegate() {
                        this.SetStateGoToIngame();
                    });
                }
                else
                {
                    this.SetStateGoToIngame();
                }
            }, true);
        }
        
        /// <summary>
        /// Overridden to do nothing on user info updates.
        /// </summary>
        protected override void OnUpdateUserInfo(object[] args=null) {}

        /// <summary>
        /// The button's GameObject name must parse as an int, or int.Parse throws FormatException.
        /// Values other than 0–2 leave the difficulty unchanged, but the list is still rebuilt and
        /// today's music reselected.
        /// </summary>
        protected override void OnDifficult(GameObject go)
        {
            int id = int.Parse(go.name);
            switch(id)
            {
                case 0:     SoundFx.Play(AssetControl.SOUND_EASY);      SetDifficult(Difficult.EASY);       break;
                case 1:     SoundFx.Play(AssetControl.SOUND_NORMAL);    SetDifficult(Difficult.NORMAL);     break;
                case 2:     SoundFx.Play(AssetControl.SOUND_HARD);      SetDifficult(Difficult.HARD);       break;
            }
            
            this.UpdateMusicList();
            SelectMusic(SuperstarLeagueControl.Music.TodayMusicData.Code);
        }
        
        /// <summary>
        /// The scene view stays hidden while the reward popup is open and is shown again on close,
        /// whatever the result.
        /// </summary>
        protected override void OnRewardInfo()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            this.sceneView.Hide();
            StarLeagueRewardAssist.Open(delegate(bool isOk){
                this.sceneView.Show();
            });
        }
        
        /// <summary>
        /// Changing music is refused within the last 30 minutes before the league end. The minutes
        /// are truncated, so 30:59 remaining gives 30 and is blocked, while 31:00 gives 31 and is
        /// allowed. Once the end time has passed, the block no longer applies.
        /// </summary>
        protected override void OnChangeMusic(GameObject go)
        {
            DateTime currentTime = TimeControl.CurrentTime;
            
            if(currentTime < LeagueControl.EndTime)
            {
                TimeSpan remainingTime = LeagueControl.EndTime - currentTime;
                int totalMinutes = (int)remainingTime.TotalMinutes;
                
                if(totalMinutes <= 30)
                {
                    Popup.Params param = new Popup.Params();
                    param.icon = LocaleControl.GetString(21700034);
                    param.title = LocaleControl.GetString(21700035);
                    param.message = LocaleControl.GetString(21700045);
                    param.btnOkText = LocaleControl.GetString(21700046);
                    this.sceneView.Hide();
                    ViewControl.OpenNoticePopup(param, delegate(bool isOk){
                        this.sceneView.Show();
                    });
                    
                    // Returns before the select sound, so a refused tap only shows the notice.
                    return;
                }
            }
            
            SoundFx.Play(AssetControl.SOUND_SELECT);
            try
            {
                if(go != null)
                {
                    // The slot index comes from the GameObject name and indexes both parallel
                    // arrays. A bad name or index is caught and logged, and no popup opens.
                    int slot = int.Parse(go.name);
                    MusicControl.Data musicData = SuperstarLeagueControl.Music.MusicDataArray[slot];
                    SuperstarLeagueMusic.MusicInfo musicInfo = SuperstarLeagueControl.Music.MusicInfoArray[slot];
                    ChangeMusic(slot, musicData.Code, musicInfo.score, musicInfo.changeCount);
                }
            }
            catch(Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        /// <summary>
        /// If the music set has expired, the press only reloads the rank and restarts loading; no
        /// play starts from it.
        /// </summary>
        protected override void OnStart()
        {
            if(SuperstarLeagueControl.Music.IsExpired())
            {
                LoadingIndicator.Active();
                SuperstarLeagueControl.GetRank(delegate(API_RESULT result) {
                    LoadingIndicator.Complete();
                    switch(result)
                    {
                        case API_RESULT.Ok:     
                            this.SetStateLoadingData(); 
                        break;
                        default:                                            
                        break;
                    }
                });
            }
            else
            {
                int freeCount = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FREE_COUNT, 0);
                if(SuperstarLeagueControl.Music.PlayCount < freeCount)
                {
                    // The free branch requires at least 3 headphones in the balance.
                    if(UserControl.Headphone < 3)
                    {
                        SpecialStoreControl.Increase(PrintSight.SELECT_MUSIC, ActionType.SHORTAGE_HEADPHONE);
                        // Opens the special store first; its callback opens the headphone shortage
                        // popup, and that popup's callback opens the headphone store.
                        SpecialStoreAssist.Open(delegate() {
                            ViewControl.OpenHeadphoneShortagePopup(delegate() {
                                TrackingControl.TrackEvent("04_flow", "shopHeadphone", "lackHeadphone", null, "quantity", 1L, null, 0L, null, 0L);
                                StoreAssist.Open(StorePopup.TYPE.Headphone, null);
                            });
                        }, false);
                    }
                    else
                    {
                        SetStateInstallCheck();
                    }
                }
                else
                {
                    int fee_cost_number = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FEE_COST_NUMBER, 0);
                    int playCount = 0;
                    if(SuperstarLeagueControl.Music.PlayCount < freeCount + fee_cost_number)
                        playCount = SuperstarLeagueControl.Music.PlayCount - freeCount;
                    else
                        playCount = fee_cost_number - 1;
                    
                    StarLeagueFeePlayPopup.Params param = new StarLeagueFeePlayPopup.Params();
                    param.icon = LocaleControl.GetString(21700034);
                    param.title = LocaleControl.GetString(21700040);
                    param.message = LocaleControl.GetString(21700036);
                    param.btnOkText = LocaleControl.GetString(21700037);
                    param.PaymentType = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FEE_TYPE, 0);
                    param.price = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FEE_COST, playCount);
                    
                    // PaymentType 3 checks rhythm points; every other type checks diamonds. A
                    // shortage opens the matching popup and then the store, and returns before the
                    // fee popup.
                    if(param.PaymentType == 3)
                    {
                        // Check RhythmPoint
                        if(UserControl.RhythmPoint < param.price)
                        {
                            this.sceneView.Hide();
                            ViewControl.OpenRhythmPointShortagePopup(delegate() {
                                this.sceneView.Show();
                                TrackingControl.TrackEvent("04_flow", "shopRhythmPoint", "lackRhythmPoint", null, "quantity", 1L, null, 0L, null, 0L);
                                StoreAssist.Open(StorePopup.TYPE.RhythmPoint, null);
                            });
                            
                            return;
                        }
                    }
                    else
                    {
                        // Check Diamond
                        if(UserControl.Diamond < param.price)
                        {
                            this.sceneView.Hide();
                            ViewControl.OpenDiamondShortagePopup(delegate() {
                                this.sceneView.Show();
                                TrackingControl.TrackEvent("04_flow", "shopDiamond", "lackDiamond", null, "quantity", 1L, null, 0L, null, 0L);
                                StoreAssist.Open(StorePopup.TYPE.Diamond, null);
                            });
                            
                            return;
                        }
                    }
                    
                    // The fee confirmation only continues to the install check on OK; on any other
                    // result the scene view is simply shown again.
                    this.sceneView.Hide();
                    ViewControl.OpenPopup("Custom/Popup_StarLeague_FeePlay", param, delegate(Popup pop, Popup.Result btn) {
                        this.sceneView.Show();
                        if(btn.isOk)
                        {
                            this.SetStateInstallCheck();
                        }
                    }, null);
                }
            }
        }
        
        /// <summary>
        /// Reads today's count from TodayMusicInfo, whereas OnStart reads Music.PlayCount. With
        /// free plays left, the icon is hidden and the text shows remaining over total; count 1
        /// with free 3 gives "2/3".
        /// </summary>
        private void UpdateStartButton()
        {
            int freeCount = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FREE_COUNT, 0);
            int fee_cost_number = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FEE_COST_NUMBER, 0);
            SuperstarLeagueMusic.MusicInfo todayMusicInfo = SuperstarLeagueControl.Music.TodayMusicInfo;
            if(todayMusicInfo.count < freeCount)
            {
                this.sceneView.playCostIcon.gameObject.SetActive(false);
                this.sceneView.playCostText.text = (freeCount - todayMusicInfo.count) + "/" + freeCount;
            }
            else
            {
                int playCount = 0;
                if(todayMusicInfo.count < freeCount + fee_cost_number)
                    playCount = todayMusicInfo.count - freeCount;
                else
                    playCount = fee_cost_number - 1;
                
                this.sceneView.playCostIcon.gameObject.SetActive(true);
                // The text is the value from the fee cost code with the tier index passed in,
                // after five leading spaces.
                this.sceneView.playCostText.text = "     " + CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FEE_COST, playCount);
                int payType = CommonControl.GetValue(CommonCodes.STARLEAGUE_PLAY_FEE_TYPE, 0);
                // Sprite index 0 is for payType 1 and 1 is for payType 3; any other type keeps
                // index 0.
                int costIndex = 0;
                if(payType == 1) 		costIndex = 0;
                else if(payType == 3) 	costIndex = 1;
                else                 	{}
                
                this.sceneView.playCostIcon.sprite = this.sceneView.playCostSprites.GetSprite(costIndex);
            }
        }
        
        /// <summary>
        /// A shared param from the cell is reused when given, and only type and star params are
        /// overwritten, so its other fields keep their values.
        /// </summary>
        private SelectMusicSlotCellView.Param GetSlotViewData(int index, SelectMusicSlotCellView.Param shared=null)
        {
            SelectMusicSlotCellView.Param data = shared != null ? shared : new SelectMusicSlotCellView.Param();
            data.type = SelectMusicSlotCellView.TYPE.MusicStar;
            data.itemStarParams = GetMusicStarItemViewData(index);
            return data;
        }
        
        private SelectMusicStarItemView.Params GetMusicStarItemViewData(int index)
        {
            SelectMusicStarItemView.Params data = new SelectMusicStarItemView.Params();
            
            MusicControl.Data musicData = SuperstarLeagueControl.Music.MusicDataArray[index];
            SuperstarLeagueMusic.MusicInfo musicInfo = SuperstarLeagueControl.Music.MusicInfoArray[index];
            // dayInterval is the offset from today's slot; with Today = 3, index 0 gives -2 and
            // index 2 gives 0.
            data.dayInterval = index - (SuperstarLeagueControl.Music.Today - 1);
            data.albumPath = musicData.AlbumImagePath;
            data.itemParams = ViewControl.GetAlbumStarItemViewData(index, musicData, musicInfo.score, musicInfo.changeCount, null);
            
            return data;
        }
        
        private void UpdateLeagueInfo()
        {
            // A negative rank means no rank, which shows "-". Rank is 0-based and is shown as Rank
            // + 1, with the rate at one decimal inside a size-19 rich text tag (12.34 shows as
            // 12.3).
            if(SuperstarLeagueControl.Rank.Rank >= 0)
            {
                string rank = StringExtension.ToCommaSeparatedStringL(SuperstarLeagueControl.Rank.Rank + 1);
                string rangking = string.Format("{0}<size=19> ({1:F1}%)</size>", rank, SuperstarLeagueControl.Rank.Rate);
                this.sceneView.LeagueView.Ranking.text = rangking;
            }
            else
            {
                this.sceneView.LeagueView.Ranking.text = "-";
            }
            
            this.sceneView.LeagueView.TotalScore.text = ((long)SuperstarLeagueControl.Rank.TotalScore).ToCommaSeparatedStringL();
        }
        
        /// <summary>
        /// Does nothing when the code has no music data. The popup is given the scene's preview
        /// object.
        /// </summary>
        private void ChangeMusic(int slot, short musicCode, long score, int changeCount)
        {
            MusicControl.Data musicData = MusicControl.GetData(musicCode);
            if(musicData != null)
            {
                ChangeMusicPopup.Params param = new ChangeMusicPopup.Params();
                param.icon = LocaleControl.GetString(21700034);
                param.title = LocaleControl.GetString(21700035);
                param.message = LocaleControl.GetString(21700038);
                param.btnOkText = LocaleControl.GetString(21700053);
                param.itemParams = ViewControl.GetAlbumStarItemViewData(slot, musicData, score, changeCount, null);
                param.preview = this.preview;
                this.sceneView.Hide();
                ViewControl.OpenPopup("Custom/Popup_Change_Music", param, delegate(Popup pop, Popup.Result btn) {
                    this.sceneView.Show();
                    // Runs on any popup result. It refreshes whenever today's code differs from
                    // the tapped code, which happens both after today's slot changes and whenever
                    // a slot other than today's was tapped.
                    if(SuperstarLeagueControl.Music.TodayMusicData.Code != musicCode)
                    {
                        this.UpdateMusicList();
                        SelectMusic(SuperstarLeagueControl.Music.TodayMusicData.Code);
                    }
                }, null);
            }
        }
    }
}
