/*
 * Runs the loading screen shown before a song is played, as a chain of states: fetch the song's
 * ranking, show the song and record panels while waiting, then load assets while the stage-start
 * request runs, then fade into the ingame scene. OnOpen configures the static IngameView switches
 * for the play mode and starts the chain; each SetState* method moves to the next state from a
 * callback. The loading state runs one coroutine, OnLoading, which executes an ordered list of
 * sub-coroutines, each owning a slice of the progress bar computed from the Progress fields. Every
 * result is stored in the static Datas object. Every loop yields each frame, stops when the
 * CancellableSignal reports the scene has changed, and stalls while the client is paused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Text;

using UnityEngine;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;

using Ext.Async;
using Ext.String;
using SEQ;

using com.quaretra.project.app.view;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.view.ingame;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.util;

using com.quaretra.project.client;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.model.asset.custom;
using com.quaretra.project.client.operation;
using Ext.Collection.AntiGC;



namespace com.quaretra.project.app.scene
{
    public partial class IngameLoadingScene : Scene
	{
		/// <summary>
		/// Scene states in the order they are entered; each SetState* method below stores its value
		/// through SetState&lt;int&gt;.
		/// </summary>
		public enum STATE
        {
            GetMusicRank,
            Waiting,
            LoadingAndNetwork,
            GoToIngame
        }

        /// <summary>
        /// Cast of SceneViewComponent, assigned first in OnOpen, so every later method depends on
        /// OnOpen having run.
        /// </summary>
        protected IngameLoadingView sceneView;

        /// <summary>
        /// Summary ranking delivered by MusicRankingControl.LoadRankData; stays null if the
        /// callback passes null, and SetStateWaiting checks for that before computing the world
        /// record.
        /// </summary>
        MusicRankingControl.Data rankData;
        /// <summary>
        /// Time.time taken when the Waiting state starts, used for the 5-second fallback in its
        /// wait callback.
        /// </summary>
        float waitTimer;
        
		/// <summary>
		/// Start of the current progress slice: the value Progress had when SetupProgress was last
		/// called.
		/// </summary>
		float progressBegin;
		/// <summary>
		/// Target value the bar reaches when the current slice's sub-progress hits 1.
		/// </summary>
		float progressNext;
		/// <summary>
		/// Fraction from 0 to 1 of the current slice, set by UpdateSubProgress and reset to 0 by
		/// SetupProgress.
		/// </summary>
		float progressSubTask;
    	/// <summary>
    	/// Set by the StageStart callback (or set at once in AutoSync mode) and polled by the
    	/// loading coroutine, which will not leave the screen until it is true.
    	/// </summary>
    	bool isNetworkDone;
    	/// <summary>
    	/// Index in the texture request list where grade textures begin; written by task 0 and read
    	/// by task 2 to tell card entries from grade entries.
    	/// </summary>
    	int gradeTextureStart;
        
        /// <summary>
        /// Static, so the loaded notes, audio, atlases and card data outlive this scene instance;
        /// each loading task fills one or more of its members.
        /// </summary>
        public static IngameLoadingDatas Datas = new IngameLoadingDatas();
        
        /// <summary>
        /// Prepares the device and the static ingame settings for the selected play mode, then
        /// starts the state chain with the ranking request.
        /// </summary>
        protected override void OnOpen()
        {
            // The view must be cast before anything else because the color callback, layouts and
            // progress bar all go through sceneView.
            sceneView = (IngameLoadingView)SceneViewComponent;
            
            // Keeps the screen awake, then drops the RAM texture cache and forces a collection so
            // the heavy loading that follows starts with as much free memory as possible.
            SleepTimeoutWrapper.SetNeverSleep();
            
            WWWFile.RemoveUnusedRamCacheAll();
            GC.Collect();
            
            BgmPlayer.StopAll();
			
            // AutoSync turns off scoring features (HUD, cards, missions, rave, top score) and
            // makes the play invincible; IsTutorialPlay is not assigned in this branch, so it
            // keeps its last value, which ShowSyncLayout later reads.
            if (GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync)
            {
                IngameView.EnableHud				= false;
                IngameView.EnableMiss				= true;
                IngameView.EnableJudgement			= true;
                IngameView.EnableCoolbomb			= true;
                IngameView.EnableCoolbombLong		= true;
                IngameView.EnableNoteGuide			= true;
                IngameView.EnableCardData			= false;
                IngameView.EnableCardBonus			= false;
                IngameView.EnableCardAction			= true;
                IngameView.EnableCardChange			= false;
                IngameView.EnableTopScore			= false;
                IngameView.EnableMission			= false;
                IngameView.EnableRaveAndGauge		= false;
                IngameView.EnableRaveFx				= false;
                IngameView.EnableRaveParticle		= false;
                IngameView.EnableThemeBonus			= false;
                IngameView.EnableAnalytics			= true;
                IngameView.EnableNetwork			= true;
                IngameView.IsSyncMode				= true;
                IngameView.IsInvincible				= true;
                IngameView.IsCustomMode				= true;
                IngameView.IsLogin					= LoginControl.IsLogined;
                // AutoSync always uses this fixed music code, overriding whatever song was
                // selected, so the ranking request below is for that code.
                GameControl.SelectedMusicCode   = 52;
            }
            else
            {
                // Normal play enables every feature; invincibility and tutorial mode follow the
                // tutorial completion flag, so an unfinished tutorial makes the run invincible.
                IngameView.EnableHud				= true;
                IngameView.EnableMiss				= true;
                IngameView.EnableJudgement			= true;
                IngameView.EnableCoolbomb			= true;
                IngameView.EnableCoolbombLong		= true;
                IngameView.EnableNoteGuide			= true;
                IngameView.EnableCardData			= true;
                IngameView.EnableCardBonus			= true;
                IngameView.EnableCardAction			= true;
                IngameView.EnableCardChange			= true;
                IngameView.EnableTopScore			= true;
                IngameView.EnableMission			= true;
                IngameView.EnableRaveAndGauge		= true;
                IngameView.EnableRaveFx				= true;
                IngameView.EnableRaveParticle		= true;
                IngameView.EnableThemeBonus			= true;
                IngameView.EnableAnalytics			= true;
                IngameView.EnableNetwork			= true;
                IngameView.IsSyncMode				= false;
                IngameView.IsInvincible				= !TutorialControl.IsCompleted;
                IngameView.IsTutorialPlay			= !TutorialControl.IsCompleted;
                IngameView.IsCustomMode				= false;
                IngameView.IsLogin					= LoginControl.IsLogined;

                MusicControl.Data md = GameControl.SelectedMusic;
                // If the chart for the chosen difficulty is not installed, the method returns
                // before the color callback and ranking request are set up, so the state chain
                // never starts.
                if (md.IsInstalled(GameControl.SelectedDifficult) == false)
                {
                    Debug.LogError("Resource Not Installed");
                    return;
                }
            }
            
            // The view calls this to color its images; superstar league play replaces every base
            // color with the league color.
            sceneView.SetColorCallback((image, baseColor, index) =>
            {
           		if (GameControl.IsSuperstarLeague)
                	image.color = ViewControl.SUPERSTAR_LEAGUE_COLOR;
                else
                	image.color = baseColor;
            });
            
            SetStateMusicRanking();
        }

        /// <summary>
        /// Restores SceneControl.IsUpdateGC after the base close runs.
        /// </summary>
        protected override void OnClose()
        {
            base.OnClose();

            SceneControl.IsUpdateGC = true;
        }
        
        protected override void OnUpdate()
        {
        }

		// state = GetMusicRank
        void SetStateMusicRanking()
        {
            SetState<int>((int)STATE.GetMusicRank);

            MusicRankingControl.LoadRankData(GameControl.SelectedMusicCode,
                                             false,
                                             MusicRank.Type.Summary,
                                             rankData =>
                                             {
                                                 // The lambda parameter shadows the field, so
                                                 // this.rankData is needed to store it;
                                                 // SetStateWaiting reads it right after.
                                                 this.rankData = rankData;

                                                 SetStateWaiting();
                                             },
                                             true);
        }

        // state = Waiting
        void SetStateWaiting()
        {
            SetState<int>((int)STATE.Waiting);
            
            MusicControl.Data md = GameControl.SelectedMusic;
            Difficult diffcult = GameControl.SelectedDifficult;
            switch (GameControl.PlayMode)
            {
                case GameControl.PLAYMODE_TYPE.Game:
                    // The player's stored record for this song; passed with the current user into
                    // CalcWorldRanker to pick the world ranking entry to show.
                    Record 				rec       = GameControl.GetRecord(GameControl.SelectedMusicCode);
                    MusicRankingControl.MusicRanking	worldRecord = null;
                    if (rankData != null)
                    {
                        worldRecord = rankData.CalcWorldRanker(UserControl.Me, rec);
                    }
                    
                    // Superstar league play shows only the song header; normal play also fills the
                    // world record, my record and mission panels.
                    if (GameControl.IsSuperstarLeague)
                    {
                    	sceneView.ShowFenmevanLayout();
	                	UpdateDefault(md, diffcult);
                    }
                    else
                    {
                    	sceneView.ShowNormalLayout();
	                    UpdateDefault(md, diffcult);
	                    UpdateWorldRecord(worldRecord);
	                    UpdateMyRecord(rec);
	                    UpdateMission(md);
                    }
                    break;
                    
                case GameControl.PLAYMODE_TYPE.AutoSync:
                    sceneView.ShowSyncLayout(IngameView.IsTutorialPlay);
                    break;
                    
                // Hidden games show a loading image given by the selected hidden game, with no
                // song panels.
                case GameControl.PLAYMODE_TYPE.HiddenGame:
                    sceneView.ShowHiddenLayout(GameControl.SelectedHiddenGame.LoadingImagePath);
                    break;
            }
            
            GameControl.OpenResults();

            waitTimer = Time.time;
            // The callback runs while the wait is active; the huge duration means the wait only
            // ends when Wait.Stop(h) is called here.
            Wait.ActiveWithProgress(1e8f, true, h =>
                                    {
                                        bool isTimeout = false;
                                        // The wait counts as finished once the view hierarchy
                                        // reports done, or after 5 seconds in any case, so a view
                                        // that never finishes cannot block the screen forever.
                                        if (false != sceneView.IsDoneHierarchy)
                                        {
                                            isTimeout = true;
                                        }
	                                    else if (5f < Time.time - waitTimer)
	                                    {
	                                        isTimeout = true;
	                                    }

                                        // Nothing happens until the background video is open;
                                        // after that, AutoSync proceeds at once while other modes
                                        // also need isTimeout, and then the wait is stopped, the
                                        // fade closed, a cheer sound played and loading started.
                                        if (BackgroundVideo.IsOpened)
                                        {
                                            if (GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync || isTimeout)
                                            {
                                                Wait.Stop(h);
                                                Fade.Close();
                                                
                                                LoadingIndicator.Complete();
                                                
                                                SoundFx.Play(AssetControl.SOUND_LOADINGCHEER);
                                                
                                                SetStateLoadingAndNetwork();
                                            }
                                        }
                                    });
        }
        
        /// <summary>
        /// Fills the song header (album art, names, difficulty) for either the superstar league or
        /// the normal layout.
        /// </summary>
        protected void UpdateDefault(MusicControl.Data md, Difficult diffcult)
        {
            String txt = String.Empty;
            // Difficulties other than EASY, NORMAL and HARD leave the text empty.
            switch(diffcult)
            {
                case Difficult.EASY:
                    txt = LocaleControl.GetString(90103001);
                    break;
                    
                case Difficult.NORMAL:
                    txt = LocaleControl.GetString(90103002);
                    break;
                    
                case Difficult.HARD:
                    txt = LocaleControl.GetString(90103003);
                    break;
            }
            
            LoadingMusicTop comp;
            
            if (GameControl.IsSuperstarLeague)
            {
            	comp = sceneView.fenmevanMusicTop;
            	// The league header reuses the album background color at alpha 204, about 80%
            	// opacity (204 / 255), and shows the group emblem when the component has one.
            	comp.topBox.color = new Color32(md.AlbumColorBg.r, md.AlbumColorBg.g, md.AlbumColorBg.b, 204);
                if (comp.emblem != null)
                {
                	comp.emblem.UpdateEmblem(md.Group.EmblemImagePath, Emblem.DIRECTION.Center);
                }
            }
            else
            {
            	comp = sceneView.normalMusicTop;
            	comp.topBox.color = md.AlbumColorBg;
            }

            // Album art is fetched from the CDN into the album image; text colors all use the
            // album font color so they stay readable on the album background.
            WWWManaged.SetCdnTexture(comp.album, md.AlbumImagePath, null, null, true, true, null);
            comp.musicName.text = md.MusicName;
            comp.musicName.color = md.AlbumColorFont;
            comp.groupName.text = md.DisplayGroupName;
            comp.groupName.color = md.AlbumColorFont;
            comp.difficult.text = txt;
            comp.difficult.color = md.AlbumColorFont;
        }
        
        /// <summary>
        /// Fills the world record panel; with no ranking entry it shows a placeholder nickname, no
        /// emblem or profile, score 0 and an empty card view.
        /// </summary>
        protected void UpdateWorldRecord(MusicRankingControl.MusicRanking record)
        {
            IngameLoadingRecordView.Params param = new IngameLoadingRecordView.Params();

            param.isWorldRecord = true;
            param.header        = LocaleControl.GetString(90803010);
            param.noRecord      = LocaleControl.GetString(80303002);
            if (record != null)
            {
                param.emblemPath    = ViewControl.ToEmblemPath(record.EmblemGroupCode);
                param.profilePath   = ViewControl.ToProfilePath(record.ProfileCode);
                param.nickname      = record.Name;
                param.score         = record.Score;
                param.cardParams	= ViewControl.GetSmallCardViewData(record.CardItem, null);
            }
            else
            {
                param.emblemPath    = null;
                param.profilePath   = null;
                param.nickname      = LocaleControl.GetString(80303001);
                param.score         = 0;
                param.cardParams	= ViewControl.GetSmallCardViewData(null, null);
            }
            sceneView.WorldRecord.Refresh(param);
        }
        
        /// <summary>
        /// Fills the player's own record panel from three sources: the profile from UserControl,
        /// the emblem and card from the weekly league ranking, and the score from the song record.
        /// </summary>
        protected void UpdateMyRecord(Record record)
        {
            IngameLoadingRecordView.Params param = new IngameLoadingRecordView.Params();
            
            param.isWorldRecord = false;
            param.header        = LocaleControl.GetString(90903011);
            // Without an opened user the profile image is cleared and the placeholder nickname is
            // used.
            if (UserControl.IsOpened == true)
            {
                param.profilePath   = ViewControl.ToProfilePath(UserControl.ProfileCode);
                param.nickname      = UserControl.Nickname;
            }
            else
            {
                param.profilePath   = null;
                param.nickname      = LocaleControl.GetString(80303001);
            }

			// No weekly ranking means no emblem and an empty card view.
			LeagueControl.WeeklyRanking lwr = LeagueControl.MyRanking;
			if (null != lwr)
			{
            	param.emblemPath    = ViewControl.ToEmblemPath(lwr.EmblemGroupCode);
            	param.cardParams	= ViewControl.GetSmallCardViewData(lwr.CardItem, null);
			}
			else
			{
            	param.emblemPath    = null;
            	param.cardParams	= ViewControl.GetSmallCardViewData(null, null);
			}
			
            // A missing record shows score 0.
            param.score         = (record != null) ? record.highscore : 0;
            param.noRecord      = LocaleControl.GetString(80303002);
            sceneView.MyRecord.Refresh(param);
        }
        
        /// <summary>
        /// Shows the clear condition and reward for the song's goal; every panel is hidden first so
        /// only the matching pair is shown afterwards.
        /// </summary>
        protected void UpdateMission(MusicControl.Data musicData)
        {
            sceneView.BottomBox.gameObject.SetActive(false);
            sceneView.ClearMissionBase.SetActive(false);
            sceneView.ClearChallengeBase.SetActive(false);
            sceneView.RewardMissionBase.SetActive(false);
            sceneView.RewardChallengeBase.SetActive(false);
            
            // GetGoalsValue returns -1 for no goal, -2 for a plain clear mission, or a score
            // target for a challenge.
            int missionValue = GameControl.GetGoalsValue(musicData, GameControl.SelectedDifficult);
            Debug.Log("missionValue = " + missionValue);

            // With no goal the bottom box stays hidden.
            if (missionValue == -1)
            {
                // 미션 없음
            }
            else
            {
                sceneView.BottomBox.gameObject.SetActive(true);
                
                // Clear-mission layout: header, mission text and mission reward.
                if (missionValue == -2)
                {
                    sceneView.ClearHeader.color = new Color32(0, 183, 238, 255);
					sceneView.ClearHeader.text	= LocaleControl.GetString(90603008);
                    
                    sceneView.ClearMissionBase.SetActive(true);
                    sceneView.ClearMission.text = LocaleControl.GetString(90403006);
                    
                    sceneView.RewardMissionBase.SetActive(true);
                    sceneView.RewardMissionHeader.text = LocaleControl.GetString(90203001);
                }
                else
                {
                    // Challenge layout: the target score is shown via ToCommaSeparatedStringI with
                    // a footer, plus the challenge reward.
                    sceneView.ClearHeader.color = new Color32(255, 0, 70, 255);
					sceneView.ClearHeader.text	= LocaleControl.GetString(90703009);

                    sceneView.ClearChallengeBase.SetActive(true);
                    sceneView.ClearChallenge.text = missionValue.ToCommaSeparatedStringI(3);
                    sceneView.ClearChallengeFooter.text = LocaleControl.GetString(90503007);
                    
                    sceneView.RewardChallengeBase.SetActive(true);
                    sceneView.RewardChallengeHeader.text = LocaleControl.GetString(90303001);
                }
            }
        }

        // state = LoadingAndNetwork
        void SetStateLoadingAndNetwork()
        {
            SetState<int>((int)STATE.LoadingAndNetwork);
            
            // Resets the progress fields so Progress starts at 0 for the first slice.
            ClearProgress();
            
            sceneView.StartProgress();
            
            // The predicate reports true once SceneControl has moved to any scene other than
            // IngameLoading; every loading loop checks it after a yield and stops the coroutine
            // then.
            CancellableSignal signal = new CancellableSignal(()
                                                             => {
                                                                 if (SceneControl.SceneId == SceneControl.SCENE_TYPE.IngameLoading)
                                                                     return false;
                                                                 else
                                                                     return true;
                                                             }
                                                             );
            
            // AutoSync sends no request, so the network flag is set before loading and the final
            // wait passes at once.
            if (GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync)
            {
                isNetworkDone = true;
                
                Loading(signal);
            }
            else
            {
                isNetworkDone = false;
                
                // The indicator shows while the stage start request is pending and is completed
                // first in the callback, whatever the result.
                LoadingIndicator.Active();
				
                GameControl.StageStart((result) =>
                                       {
                                           LoadingIndicator.Complete();
                                           
                                           // Only Ok starts loading; every other result leaves the
                                           // scene in LoadingAndNetwork and shows a popup or hands
                                           // the error to ApiExceptControl.
                                           switch (result)
                                           {
                                               case API_RESULT.Ok:
                                                   this.isNetworkDone = true;
                                                   Loading(signal);
                                                   break;
                                               
                                               // Leave opens the headphone shortage popup; its
                                               // action logs a tracking event and opens the
                                               // headphone store.
                                               case API_RESULT.Leave:
                                                   ViewControl.OpenHeadphoneShortagePopup(()
                                                                                          => {
                                                                                              TrackingControl.TrackEvent("04_flow", "shopHeadphone", "lackHeadphone", null, "quantity", 1);
                                                                                              StoreAssist.Open(StorePopup.TYPE.Headphone);
                                                                                          });
                                                   break;

                                                // A league day mismatch shows a notice from locale
                                                // popup entry 5 and resets the system when it is
                                                // closed.
                                                case API_RESULT.NotEqualStarLeagueDay:
                                                	var localeData = LocalePopupControl.Find(5);
		                                            Popup.Params p = new Popup.Params
		                                            {
		                                                icon        = localeData.Icon,
		                                                title       = localeData.Title,
		                                                message     = localeData.GetMessage(0),
		                                                btnOkText   = localeData.GetButton(0)
		                                            };
		                                            ViewControl.OpenNoticePopup(p, pop => {
		                                                SystemControl.Reset();
		                                            });
                                                	break;
                                                
                                               default:
                                                   // Any other result passes the client's last network
                                                   // error code to ApiExceptControl.
                                                   ApiExceptControl.Except(Client.NetworkHandler.lastErrorCode);
                                                   
                                                   break;
                                           }
                                       });
            }
        }
        
        /// <summary>
        /// Value shown on the bar: the slice start plus the sub-progress fraction of the slice
        /// span. Example: begin 0.2, next 0.35, sub 0.5 gives 0.2 + 0.5 * 0.15 = 0.275.
        /// </summary>
        private float Progress
        {
            get
            {
                return progressBegin + (progressSubTask * (progressNext - progressBegin));
            }
        }
        
        private void ClearProgress()
        {
            progressBegin = progressNext = progressSubTask = 0f;
        }
        
        /// <summary>
        /// Starts a new slice from the bar's current position, so the bar never jumps back: with
        /// the example above, SetupProgress(0.375) makes begin 0.275 and next 0.375.
        /// </summary>
        private void SetupProgress(float progressNext)
        {
            progressBegin       = Progress;
            this.progressNext   = progressNext;

            progressSubTask = 0f;
        }

        private void UpdateSubProgress(float subProgress)
        {
        	// Clamped so a step that overshoots its count cannot push the bar past the slice
        	// target.
        	progressSubTask = Mathf.Clamp01(subProgress);
        }

        /// <summary>
        /// Runs the loading coroutine and registers a state task that pushes the current Progress
        /// to the view.
        /// </summary>
        private void Loading(CancellableSignal signal)
        {
            CoroutineTaskManager.AddTask(OnLoading(signal));
            AddStateTask(()
                         => {
                             sceneView.UpdateProgress(Progress);
                         });
        }
        
		/// <summary>
		/// One loading step: the progress target it is meant to end at and a factory that creates
		/// its coroutine.
		/// </summary>
		private struct LoadingData
		{
			public float progressEnd;
			public GetLoading func;

			public LoadingData(float p, GetLoading f) { progressEnd = p; func = f; }
		}

		/// <summary>
		/// Factory type used so each step's coroutine is created only when the step is reached,
		/// after earlier steps have filled the data it reads.
		/// </summary>
		private delegate IEnumerator GetLoading();
		
        /// <summary>
        /// Runs the loading steps in order, giving each a progress slice from
        /// MathHelper.CalculateATS, then waits for the network flag and opens the ingame scene.
        /// </summary>
        private IEnumerator OnLoading(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();  
            
			// The play counter stops growing at 99999999.
			if (99999999 > GameControl.PlayCount)
			{
	            GameControl.PlayCount++;
			}

            if (CancellableSignal.IsCanceled(signal))    yield break;

            // While the client is paused, loading does not start; this same pause wait appears
            // after every yield below.
            while (Client.instance.isPaused)
            {
                yield return 0;

                if (CancellableSignal.IsCanceled(signal))    yield break;
            }
            
            // The selected song and the inventory entry of its group are read once and shared by
            // the steps that need them.
            MusicControl.Data md = GameControl.SelectedMusic;
            InventoryControl.GroupItem gi = InventoryControl.FindToGroupItem(md.GroupCode);
            

            // Start time and the 4-second minimum duration, passed to CalculateATS for every slice
            // and to the final step, which pads loading to that length.
            float time = Time.time;
            const float delayManual = 4f;
            float atsValue = 0f;
            
            // Filled by task 0 and emptied by task 2, so those two steps must stay in this order
            // with task 1 between them.
            List<WWWFile.Result> loadTextureList = new List<WWWFile.Result>(32);
            
            atsValue = 2.5f * 0.01f;
            
            LinkedList<LoadingData> tasks = new LinkedList<LoadingData>();
			
			// task [0]
            tasks.AddLast(new LoadingData(0.025f, () => OnLoading_0_CardTexture_Request(signal, md, gi, loadTextureList)));
            
            // task [1]
            tasks.AddLast(new LoadingData(0.20f,  () => OnLoading_1_LoadScene(signal)));
            
            // task [2]
            tasks.AddLast(new LoadingData(0.35f,  () => OnLoading_2_CardTexture_WaitAndBind(signal, loadTextureList)));
            
            // task [3]
            tasks.AddLast(new LoadingData(0.375f, () => OnLoading_3_CardTexture_RandomSorting(signal, gi)));
            
            // task [5]
            tasks.AddLast(new LoadingData(0.60f,  () => OnLoading_5_SoundFx(signal)));

            // task [6]
            tasks.AddLast(new LoadingData(0.70f,  () => OnLoading_6_Bgm(signal, md)));

            // task [7]
            tasks.AddLast(new LoadingData(0.725f, () => OnLoading_7_SeqContext(signal, md)));
            
            // task [8]
            tasks.AddLast(new LoadingData(0.75f,  () => OnLoading_8_SeqSequencer(signal)));
            
			// task [9]
            tasks.AddLast(new LoadingData(0.76f,  () => OnLoading_9_NoteCapacity(signal)));

            // task [10]
            tasks.AddLast(new LoadingData(0.775f, () => OnLoading_10_PlayNotes(signal)));
            
            // Superstar league play marks special notes right after the play notes are built,
            // because it picks from LoadedSingleNotes, which task 10 fills.
            if (GameControl.IsSuperstarLeague)
            {
            	tasks.AddLast(new LoadingData(0f, () => OnLoading_10_2_FenmevanNotes(signal)));
            }

			// task [11]
            tasks.AddLast(new LoadingData(0.79f,  () => OnLoading_11_LongNotes(signal)));

			// task [12]
            tasks.AddLast(new LoadingData(0.8f,   () => OnLoading_12_IngameData(signal, gi)));

			// task [13]
            if (GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync)
            {
                tasks.AddLast(new LoadingData(0.9f,   () => OnLoading_13_AutoSyncObject(signal)));
            }

			// task [-1]
            tasks.AddLast(new LoadingData(0.95f,  () => OnLoading_N_FinalCleanup(signal, time, delayManual)));
            
            // 각 로딩 단계는 이전 task에 영향을 받는다. (task 수행 시간에 따라, 예상 시간을 바꿈)
            while (0 < tasks.Count)
            {
                // Steps are consumed from the front, so the step added first runs first.
                LoadingData task = tasks.First.Value;
                tasks.RemoveFirst();
                
                float nextProgressTarget = task.progressEnd;
                float nextProgressPrev = atsValue;
                // For the last step the previous value is forced to 0.95, so the final slice is
                // computed as if the bar were already near the end.
                if (tasks.Count == 0)
                {
                    nextProgressPrev = 0.95f;
                }
                atsValue = MathHelper.CalculateATS(time, delayManual, nextProgressTarget, nextProgressPrev);


                SetupProgress(atsValue);

                // The step's coroutine is driven by hand: each value it yields is passed on to
                // Unity, with the cancel and pause checks run after each one.
                var enumerator = task.func();
                while (enumerator.MoveNext())
                {
                    yield return enumerator.Current;
                    if (CancellableSignal.IsCanceled(signal))    yield break;
                    while (Client.instance.isPaused)
                    {
                        yield return 0;
                        if (CancellableSignal.IsCanceled(signal))    yield break;
                    }
                }

                if (CancellableSignal.IsCanceled(signal))    yield break;
                while (Client.instance.isPaused)
                {
                    yield return 0;
                    if (CancellableSignal.IsCanceled(signal))    yield break;
                }
            }

            // After the last step the bar aims at 0.95; if the network is still pending, each pass
            // recomputes the target toward 0.99 so the bar keeps creeping without reaching 1.
            SetupProgress(0.95f);
            while (false == isNetworkDone)
            {
                yield return 0;
                if (CancellableSignal.IsCanceled(signal))    yield break;

                float nextProgressTarget = 0.99f;
                float nextProgressPrev = atsValue;
                atsValue = MathHelper.CalculateATS(time, delayManual, nextProgressTarget, atsValue);

                SetupProgress(atsValue);

                do
                {
                    yield return 0;
                    if (CancellableSignal.IsCanceled(signal))    yield break;
                }
                while (Client.instance.isPaused);
            }

            // The bar reaches 1 only after all steps and the network are done; one more frame is
            // yielded so the full bar is drawn before the fade starts.
            SetupProgress(1f);
            yield return 0;
            if (CancellableSignal.IsCanceled(signal))    yield break;
            
            SetStateGoToIngame();
        }

		// task [0] = texture request
        IEnumerator OnLoading_0_CardTexture_Request(CancellableSignal signal, MusicControl.Data md, InventoryControl.GroupItem gi,
		                                            List<WWWFile.Result> loadTextureList)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();

            // task [0][1] = card append
            Datas.LoadedMissionValue = GameControl.GetGoalsValue(md, GameControl.SelectedDifficult);
            // The list layout is: cards at indices 0 to MemberCount-1, grades from
            // gradeTextureStart, and the background last. With 5 members: cards 0-4,
            // gradeTextureStart 5, grades 5-9, background 10.
            gradeTextureStart = 0;
            for (int n = 0; n < gi.Group.MemberCount; ++n)
            {
                InventoryControl.CardItem              ci = gi.CardItemList[n];
                WWWFile.DownloadPath path;
                // An empty slot loads the artist's empty-slot image instead, so each slot index
                // still has one entry.
                if (null != ci)
                {
                    path = ci.Card.SmallImagePath;
                }
                else
                {
                    ArtistControl.Data    ad = gi.Group.ArtistList[n];
                    path = ad.SmallEmptyImagePath;
                }
                var ret = WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.texture2d, WWWFile_DownloadPathExternalInterface.FilePath(path), WWWFile_DownloadPathExternalInterface.Version(path), WWWFile_DownloadPathExternalInterface.Locations(path), (uint)WWWFile.OPTION.USE_RAM_CACHE);
				loadTextureList.Add(ret);

                do
                {
                    yield return wfef;
                    if (CancellableSignal.IsCanceled(signal))    yield break;
                }
                while (Client.instance.isPaused);
            }

			gradeTextureStart = loadTextureList.Count;
            
            // task [0][2] = grade append
            for (int n = 0; n < gi.Group.MemberCount; ++n)
            {
                // Empty slots keep a null path for the grade image; the request is still made so
                // grade indices stay aligned with slot indices.
                WWWFile.DownloadPath path = null;
                
                InventoryControl.CardItem              cardItem = gi.CardItemList[n];
                if (cardItem != null)
                {
                    path = cardItem.Card.ThemeType.GetGradeImagePath(cardItem.Grade, ThemeTypeControl.TYPE.Small);
                }

                var ret = WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.texture2d, WWWFile_DownloadPathExternalInterface.FilePath(path), WWWFile_DownloadPathExternalInterface.Version(path), WWWFile_DownloadPathExternalInterface.Locations(path), (uint)WWWFile.OPTION.USE_RAM_CACHE);
                loadTextureList.Add(ret);
                
                do
                {
                    yield return wfef;
                    if (CancellableSignal.IsCanceled(signal))    yield break;
                }
                while (Client.instance.isPaused);
            }
            
            WWWFile.Result retImage;
            // AutoSync takes its background from the extra resource with ID 1004, using only its
            // remote locations and no RAM cache; other modes load the song's image from file or
            // location.
            if (GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync)
            {
                WWWFile.DownloadPath path = null;
                var data = ExtraResourceControl.Find(1004);
                if (null != data)
                {
                    path = data.DownloadPath;
                }
                retImage = Ext.Unity3D.Cdn.WWWFile.LoadFrom_Location(WWWFile.TYPE.texture2d, WWWFile_DownloadPathExternalInterface.Locations(path), 0u);
            }
            else
            {
                WWWFile.DownloadPath path = md.ImagePath;
                retImage = Ext.Unity3D.Cdn.WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.texture2d, WWWFile_DownloadPathExternalInterface.FilePath(path), WWWFile_DownloadPathExternalInterface.Version(path), WWWFile_DownloadPathExternalInterface.Locations(path), 0u);
            }

            // The background must be added last: task 2 recognises it as the final list entry.
            loadTextureList.Add(retImage);
        }

        /// <summary>
        /// Loads the scene holding the ingame atlases, waits until it is done, then keeps
        /// references to its seven atlases in Datas.
        /// </summary>
        IEnumerator OnLoading_1_LoadScene(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            AsyncOperation asyncOper = UnityExtension.LoadSceneAsync("IngameLoadingAsyncResources", true);
            do
            {
                yield return wfef;
                if (CancellableSignal.IsCanceled(signal))    yield break;
            }
            while (Client.instance.isPaused || false == asyncOper.isDone);
            // The scene is expected to contain a root object with this name and component; later
            // steps use the atlases taken from it.
            Datas.LoadedIngameResources = UnityEngine.GameObject.Find("IngameLoadingAsyncResources").GetComponent<IngameLoadingAsyncResources>();

            Datas.LoadedIngameAtlas1 = Datas.LoadedIngameResources.IngameAtlas1;
            Datas.LoadedIngameAtlas2 = Datas.LoadedIngameResources.IngameAtlas2;
            Datas.LoadedIngameAtlas3 = Datas.LoadedIngameResources.IngameAtlas3;
            Datas.LoadedIngameAtlas4 = Datas.LoadedIngameResources.IngameAtlas4;
            Datas.LoadedIngameAtlas5 = Datas.LoadedIngameResources.IngameAtlas5;
            Datas.LoadedIngameAtlas6 = Datas.LoadedIngameResources.IngameAtlas6;
            Datas.LoadedIngameAtlas7 = Datas.LoadedIngameResources.IngameAtlas7;
        }

        /// <summary>
        /// Waits for every texture requested by task 0, copies cards and grades into the card atlas
        /// pixel buffer and takes the last one as the background, then uploads the atlas once.
        /// </summary>
        IEnumerator OnLoading_2_CardTexture_WaitAndBind(CancellableSignal signal, List<WWWFile.Result> loadTextureList)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();

            int curLoadCount = 0;

            // 다운로드 대기-------------------------
            UIAtlas atlas = Datas.LoadedIngameAtlas4;
            Texture2D cardAtlasTexture = atlas.texture as Texture2D;
            // The atlas pixels are read into one array, edited in place for every texture, and
            // written back once after the loop, avoiding an upload per texture.
            Color32[] atlasPixels = cardAtlasTexture.GetPixels32();
            int atlasWidth = cardAtlasTexture.width;
            int atlasHeight = cardAtlasTexture.height;
            int x = 0;
            int y = 0;
            // Fixed pixel sizes copied per card (85 x 120) and per grade image (116 x 156) into
            // their sprite slots.
            int cardW = 85;
            int cardH = 120;
            int gradeW = 116;
            int gradeH = 156;
            
            // Each pass scans the whole list; a finished entry is closed and set to null, so later
            // passes count it as done, and the loop ends when every entry is null.
            do
            {
                curLoadCount = 0;
                
                for (int n = 0; n < loadTextureList.Count; ++n)
                {
                    WWWFile.Result ret = loadTextureList[n];
                    if (ret == null)
                    {
                        curLoadCount++;
                        continue;
                    }
                    
                    if (ret.Value.IsDone)
                    {
                        if (ret.Value.IsSucceed)
                        {
                            Texture2D texture = ret.Value.Texture;
                            
                            // The last index is the background; no atlas pixels are written for
                            // it.
                            if ((loadTextureList.Count - 1) == n)
                            {
                                Datas.LoadedBG = texture;
                            }
                            else if (gradeTextureStart <= n)
                            {
                                // Grade entries map to sprites g00, g01, …, counted from
                                // gradeTextureStart: with gradeTextureStart 5, index 7 uses g02.
                                string sprname = $"g{n-gradeTextureStart:D2}";
                                UIAtlas.Sprite spr = atlas.GetSprite(sprname);
								Rect rect = spr.outer;
                                x = Mathf.RoundToInt(rect.xMin);
                                // Sprite rects count rows from the top while texture pixel arrays
                                // start at the bottom row, so the top edge is flipped: atlas
                                // height 1024 and yMax 240 give a start row of 784.
                                y = atlasHeight - Mathf.RoundToInt(rect.yMax);
                                
                                Color32[] gradePixels = texture.GetPixels32();
                                ImageMerger.SetPixels32_src32(atlasPixels, atlasWidth, x, y, gradeW, gradeH, gradePixels, 0, 0, texture.width);
                            }
                            else
                            {
                                // Card entries map to sprites c00, c01, … by their own index.
                                string sprname = $"c{n:D2}";
                                UIAtlas.Sprite spr = atlas.GetSprite(sprname);
								Rect rect = spr.outer;
                                x = Mathf.RoundToInt(rect.xMin);
                                y = atlasHeight - Mathf.RoundToInt(rect.yMax);

                                Color32[] cardPixels = texture.GetPixels32();
                                ImageMerger.SetPixels32_src32(atlasPixels, atlasWidth, x, y, cardW, cardH, cardPixels, 0, 0, texture.width);
                            }
                        }

                        // Closed and cleared whether or not the load succeeded, so a failed
                        // download never blocks the loop.
                        loadTextureList[n].Close();
                        loadTextureList[n] = null;
                        curLoadCount++;
                        // Sub-progress here is the share of entries handled, e.g. 6 of 11 gives
                        // about 0.55.
                        UpdateSubProgress((float)curLoadCount / (float)loadTextureList.Count);

                        do
                        {
                            yield return wfef;
                            if (CancellableSignal.IsCanceled(signal))    yield break;
                        }
                        while (Client.instance.isPaused);
                    }
                }

                UpdateSubProgress((float)curLoadCount / (float)loadTextureList.Count);

                do
                {
                    yield return wfef;
                    if (CancellableSignal.IsCanceled(signal))    yield break;
                }
                while (Client.instance.isPaused);
            }
            while (curLoadCount != loadTextureList.Count);
            // ---------------------------------
            
            cardAtlasTexture.SetPixels32(atlasPixels);
            // Apply uploads the edited pixels to the GPU; until then the merged card images are
            // not visible.
            cardAtlasTexture.Apply();
            
            loadTextureList.Clear();

            // After the result objects are closed, unused assets are unloaded and garbage
            // collected so the downloaded source textures do not stay in memory.
            UnityExtension.UnloadUnusedAndGC();
        }

        /// <summary>
        /// Builds the per-slot card data and the sprite lists for the ingame card display, plus a
        /// shuffled list of slot indices.
        /// </summary>
        IEnumerator OnLoading_3_CardTexture_RandomSorting(CancellableSignal signal, InventoryControl.GroupItem gi)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            // Group theme level recorded as the rave bonus.
            Datas.LoadedRaveBonus = gi.ThemeLevel;

            Datas.LoadedCardList.Clear();
            int cardCount = gi.Group.MemberCount;
            FastArray<InventoryControl.CardItem> cardItems = gi.CardItemList;
            for (int n = 0; n < cardCount; ++n)
            {
                InventoryControl.CardItem cardItem = cardItems[n];

                // Empty slots add null so list positions match slot indices.
                if (null != cardItem)
                {
                    var card = new IngameView.IngameCard();
                    card.Grade            = (int)cardItem.Grade;
                    card.Level            = cardItem.Level;
                    card.Score            = cardItem.Score;
                    card.Energy			  = cardItem.Energy;
                    // The rave bonus effect applies only to cards whose theme code matches the
                    // group's theme code.
                    card.IsRaveBonusEffect = gi.ThemeCode == cardItem.Card.Theme.Code;
                    Datas.LoadedCardList.Add(card);
                }
                else
                {
                    Datas.LoadedCardList.Add(null);
                }
            }

            Datas.LoadedCardRandomList.Clear();
            for (int n = 0; n < cardCount; ++n)
            {
                Datas.LoadedCardRandomList.Add(n);
            }
            // Slot indices 0 to count-1 are sorted with a comparer that returns a random value
            // from -1 to 1 (Unity's integer Range excludes the upper bound), giving a random
            // order.
            Datas.LoadedCardRandomList.Sort((l, r) => UnityEngine.Random.Range(-1, 1 + 1));

            {
                StringBuilder sbCard = new StringBuilder(16);
                sbCard.Append('c');
				
                Datas.LoadedCardAtlasSprites.Clear();
                for (int n = 0; n < cardCount; ++n)
                {
                    // Cutting the builder back to length 1 keeps only the prefix letter, so each
                    // pass forms c00, c01, … matching the sprites task 2 filled.
                    sbCard.Length = 1;
                    sbCard.Append(n.ToString("D2"));
                    var cardSprName = sbCard.ToString();
                    
                    UIAtlas.Sprite         spr       = Datas.LoadedIngameAtlas4.GetSprite(cardSprName);
                    Datas.LoadedCardAtlasSprites.Add(spr);
                    
                    UpdateSubProgress((float)n / (float)cardCount);
                    
                    do
                    {
                        yield return wfef;
                        if (CancellableSignal.IsCanceled(signal))    yield break;
                    }
                    while (Client.instance.isPaused);
                }
            }
            {
                StringBuilder sbCard = new StringBuilder(16);
                sbCard.Append('g');
				
                // Same scheme with the g prefix for the grade sprites.
                Datas.LoadedTierAtlasSprites.Clear();
                for (int n = 0; n < cardCount; ++n)
                {
                    sbCard.Length = 1;
                    sbCard.Append(n.ToString("D2"));
                    var cardSprName = sbCard.ToString();
                    
                    UIAtlas.Sprite         spr       = Datas.LoadedIngameAtlas4.GetSprite(cardSprName);
                    Datas.LoadedTierAtlasSprites.Add(spr);
                    
                    UpdateSubProgress((float)n / (float)cardCount);
                    
                    do
                    {
                        yield return wfef;
                        if (CancellableSignal.IsCanceled(signal))    yield break;
                    }
                    while (Client.instance.isPaused);
                }
            }
        }

        /// <summary>
        /// Downloads one gem's icon and copies it into the HUD atlas pixel buffer under sprite nsi
        /// followed by slot + 1; the caller uploads the buffer.
        /// </summary>
        IEnumerator OnLoading_4_SpecialNotes_SubTask_Icon(CancellableSignal signal, UIAtlas atlas,
		                                                  Texture2D hudAtlasTexture, Color32[] atlasPixels, int atlasWidth,
		                                                  int atlasHeight,
		                                                  IngameLoadingGemData.Item gemLoadingInfo)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            // Items without note resources are skipped, icon included.
            if ((gemLoadingInfo.resource == null) ||
                (gemLoadingInfo.resource.Length == 0)
                )
            {
                yield break;
            }
            
            // icon download
            string url = gemLoadingInfo.icon;
            string filePath = AssetControl.MakeGemIconPath(gemLoadingInfo.slot);
            // The version is taken from the icon URL's query text and the file path from the slot,
            // so a changed query downloads a new file.
            string version = UriQuery.ExtractQueryText(gemLoadingInfo.icon);
            var ret = WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.texture2d, filePath, version, WWWFile.Location.CreateAuto(filePath, url, version), (uint)WWWFile.OPTION.USE_RAM_CACHE);

            float waitTime = 2f;
            float checkTime = Time.time;
            // Real progress is unknown while downloading, so the bar fills toward 0.75 over 2
            // seconds and then waits there until the download is done.
            do
            {
                UpdateSubProgress(0.75f * Mathf.Clamp01((Time.time - checkTime) / waitTime));
                
                do
                {
                    yield return wfef;
                    if (CancellableSignal.IsCanceled(signal))    yield break;
                }
                while (Client.instance.isPaused);
            } while (!ret.Value.IsDone);
            
            
            UpdateSubProgress(0.8f);
            
            do
            {
                yield return wfef;
                if (CancellableSignal.IsCanceled(signal))    yield break;
            }
            while (Client.instance.isPaused);
            
            // append(merge) to atlas
            if (ret.Value.IsSucceed)
            {
                int x = 0;
                int y = 0;
                // Icons are copied as 80 x 76 pixel blocks; slot 0 goes into sprite nsi1.
                int iconW = 80;
                int iconH = 76;
                Texture2D texture = ret.Value.Texture;
                string sprname = $"nsi{gemLoadingInfo.slot + 1}";
                UIAtlas.Sprite spr = atlas.GetSprite(sprname);
				Rect rect = spr.outer;
                x = Mathf.RoundToInt(rect.xMin);
                y = atlasHeight - Mathf.RoundToInt(rect.yMax);
                
                Color32[] cardPixels = texture.GetPixels32();
                ImageMerger.SetPixels32_src32(atlasPixels, atlasWidth, x, y, iconW, iconH, cardPixels, 0, 0, texture.width);
            }
            else
            {
            	// A failed download is logged and its sprite keeps its old pixels.
            	Debug.LogError($"bad file (or not exists) = {ret.Key}, path = {ret.Value.FilePath}");
            }
            
            ret.Close();
            
            UpdateSubProgress(1f);
            
            do
            {
                yield return wfef;
                if (CancellableSignal.IsCanceled(signal))    yield break;
            }
            while (Client.instance.isPaused);
        }

		/// <summary>
		/// Downloads every note texture of one gem slot and copies each into the note atlas pixel
		/// buffer; the caller uploads the buffer.
		/// </summary>
		IEnumerator OnLoading_4_SpecialNotes_SubTask(CancellableSignal signal, UIAtlas atlas,
		                                             Texture2D noteAtlasTexture, Color32[] atlasPixels, int atlasWidth,
		                                             int atlasHeight,
		                                             IngameLoadingGemData.Item gemLoadingInfo)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            if ((gemLoadingInfo.resource == null) ||
                (gemLoadingInfo.resource.Length == 0)
                )
            {
                yield break;
            }
			
            // The current slice is saved so the download phase and the merge phase can each
            // retarget the bar, and the original target is restored for the merge phase.
            float progressLength = progressNext - progressBegin;
            float progressNextKeep = progressNext;
            float progressNextSub = progressBegin;

            FastArray<WWWFile.Result> loadTextureList = new FastArray<WWWFile.Result>(gemLoadingInfo.resource.Length);
            SetupProgress(progressNextSub = progressLength * 0.25f);
            for (int n = 0; n < gemLoadingInfo.resource.Length; ++n)
            {
                string uri = gemLoadingInfo.resource[n];
                // Empty resource entries become null so the merge loop counts them as done while
                // indices stay aligned with sprite numbers.
                if (string.IsNullOrEmpty(uri))
                {
                    loadTextureList.Add(null);
                }
				else
                {
					// The local file path is built from the slot and resource index, and the
					// version from the URL's query text.
					string filePath = AssetControl.MakeGemNotePath(gemLoadingInfo.slot, n);
					string version = UriQuery.ExtractQueryText(uri);
					var ret = WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.texture2d, filePath, version, WWWFile.Location.CreateAuto(filePath, uri, version), (uint)WWWFile.OPTION.USE_RAM_CACHE);
                    loadTextureList.Add(ret);

                    UpdateSubProgress((float)(n + 1) / (float)gemLoadingInfo.resource.Length);
                    
                    do
                    {
                        yield return wfef;
                        if (CancellableSignal.IsCanceled(signal))    yield break;
                    }
                    while (Client.instance.isPaused);
                }
            }

            // ------------------
            SetupProgress(progressNextSub = progressNextKeep);
            int x = 0;
            int y = 0;
            int noteW = 212;
            int noteH = 116;
            int curLoadCount = 0;
            // Same polling scheme as task 2: finished entries are merged, closed and nulled until
            // every entry is null.
            do
            {
                curLoadCount = 0;
                
                for (int n = 0; n < loadTextureList.Count; ++n)
                {
                    WWWFile.Result ret = loadTextureList[n];
                    if (ret == null)
                    {
                        curLoadCount++;
                        continue;
                    }
                    
                    if (ret.Value.IsDone)
                    {
                        if (ret.Value.IsSucceed)
                        {
                            Texture2D texture = ret.Value.Texture;

                            // Sprite names are ns, the slot + 1 and the index + 1: slot 0,
                            // resource 2 gives ns13. Each note is copied as a 212 x 116 block.
                            string sprname = $"ns{gemLoadingInfo.slot + 1}{n + 1}";
                            UIAtlas.Sprite spr = atlas.GetSprite(sprname);
							Rect rect = spr.outer;
                            x = Mathf.RoundToInt(rect.xMin);
                            y = atlasHeight - Mathf.RoundToInt(rect.yMax);
                            
                            Color32[] cardPixels = texture.GetPixels32();
                            ImageMerger.SetPixels32_src32(atlasPixels, atlasWidth, x, y, noteW, noteH, cardPixels, 0, 0, texture.width);
                        }
                        else
                        {
                        	Debug.LogError($"bad file (or not exists) = {ret.Key}, path = {ret.Value.FilePath}");
                        }
                        
                        loadTextureList[n].Close();
                        loadTextureList[n] = null;
                        curLoadCount++;
                        UpdateSubProgress((float)curLoadCount / (float)loadTextureList.Count);
                        
                        do
                        {
                            yield return wfef;
                            if (CancellableSignal.IsCanceled(signal))    yield break;
                        }
                        while (Client.instance.isPaused);
                    }
                }
                
                UpdateSubProgress((float)curLoadCount / (float)loadTextureList.Count);
                
                do
                {
                    yield return wfef;
                    if (CancellableSignal.IsCanceled(signal))    yield break;
                }
                while (Client.instance.isPaused);
            } while (curLoadCount != loadTextureList.Count);
            // ---------------------------------
            
            loadTextureList.Clear();
        }

        /// <summary>
        /// Resets gem counters and merges the gem note and icon textures of every active gem slot
        /// into the note and HUD atlases.
        /// </summary>
        IEnumerator OnLoading_4_SpecialNotes(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            Datas.LoadedGemData = IngameLoadingGemData.Instance;
            
            Datas.LoadedGemData.Clear();
			
            IngameView.GemEvent2Count	= 0;
            IngameView.GemEvent1Count	= 0;
            IngameView.GemSpecialCount	= 0;
            IngameView.GemNormalCount	= 0;
            
            int activeSlotCount = 0;
            System.DateTime now = TimeControl.RealTime;
            // Reseeds Unity's shared random generator from the sequencer platform clock, which
            // also changes every later Random call.
            UnityEngine.Random.seed = (int)SEQ.seq.seq_platform_time_ms();
            
            for (int n = 0; n < Datas.LoadedGemData.Items.Length; n++)
            {
                IngameLoadingGemData.Item gemLoadingInfo = Datas.LoadedGemData.Items[n];
            }
            
            // Note textures go to atlas 1 and icons to atlas 5; each is read into a pixel buffer
            // once and uploaded only if changed.
            UIAtlas noteAtlas = Datas.LoadedIngameAtlas1;
            Texture2D noteAtlasTexture = noteAtlas.texture as Texture2D;
            Color32[] noteAtlasPixels = noteAtlasTexture.GetPixels32();
            int noteAtlasWidth = noteAtlasTexture.width;
            int noteAtlasHeight = noteAtlasTexture.height;
            bool noteAtlasChanged = false;
            
            UIAtlas hudAtlas = Datas.LoadedIngameAtlas5;
            Texture2D hudAtlasTexture = hudAtlas.texture as Texture2D;
            Color32[] hudAtlasPixels = hudAtlasTexture.GetPixels32();
            int hudAtlasWidth = hudAtlasTexture.width;
            int hudAtlasHeight = hudAtlasTexture.height;
            bool hudAtlasChanged = false;
            
            float progressLength = progressNext - progressBegin;
            float progressLengthSliced = progressLength / activeSlotCount;
            float progressNextSub = progressBegin;
            
            for (int n = 0; n < Datas.LoadedGemData.Items.Length; n++)
            {
                IngameLoadingGemData.Item gemLoadingInfo = Datas.LoadedGemData.Items[n];
                // Inactive slots are skipped and get no share of the progress bar.
                if (gemLoadingInfo.isActive == false)    continue;
                
                // Without an icon a slot's whole slice goes to its notes; with an icon the notes
                // get 80% of it and the icon 20%.
                if (string.IsNullOrEmpty(gemLoadingInfo.icon) == true)
                {
                    SetupProgress(progressNextSub = progressNextSub + progressLengthSliced);
                    
                    var enumerator = OnLoading_4_SpecialNotes_SubTask(signal, noteAtlas, noteAtlasTexture, noteAtlasPixels,
                                                                      noteAtlasWidth, noteAtlasHeight,
                                                                      gemLoadingInfo);
                    while (enumerator.MoveNext())
                    {
                        do
                        {
                            yield return enumerator.Current;
                            if (CancellableSignal.IsCanceled(signal))    yield break;
                        }
                        while (Client.instance.isPaused);
                    }

                    noteAtlasChanged = true;
                }
                else
                {
                    SetupProgress(progressNextSub = progressNextSub + progressLengthSliced * .8f);
                    
                    var enumerator = OnLoading_4_SpecialNotes_SubTask(signal, noteAtlas, noteAtlasTexture, noteAtlasPixels,
                                                                      noteAtlasWidth, noteAtlasHeight,
                                                                      gemLoadingInfo);
                    while (enumerator.MoveNext())
                    {
                        do
                        {
                            yield return enumerator.Current;
                            if (CancellableSignal.IsCanceled(signal))    yield break;
                        }
                        while (Client.instance.isPaused);
                    }

                    noteAtlasChanged = true;

                    SetupProgress(progressNextSub = progressNextSub + progressLengthSliced * .2f);
                    
                    enumerator = OnLoading_4_SpecialNotes_SubTask_Icon(signal, hudAtlas, hudAtlasTexture, hudAtlasPixels,
                                                                       hudAtlasWidth, hudAtlasHeight,
                                                                       gemLoadingInfo);
                    while (enumerator.MoveNext())
                    {
                        do
                        {
                            yield return enumerator.Current;
                            if (CancellableSignal.IsCanceled(signal))    yield break;
                        }
                        while (Client.instance.isPaused);
                    }

                    hudAtlasChanged = true;
                }
            }
            
            // Only atlases that were written to are uploaded, since Apply is a full upload.
            if (noteAtlasChanged == true)
            {
                noteAtlasTexture.SetPixels32(noteAtlasPixels);
                noteAtlasTexture.Apply();
            }
            
            if (hudAtlasChanged == true)
            {
                hudAtlasTexture.SetPixels32(hudAtlasPixels);
                hudAtlasTexture.Apply();
            }
            
            UnityExtension.UnloadUnusedAndGC();
        }

        /// <summary>
        /// Opens one built-in sound effect, plays it once at half volume with no looping, and keeps
        /// it in LoadedIngameSfxs.
        /// </summary>
        void OnLoading_5_SoundFx_Func(string soundId)
        {
            MiniAudioCS sfx = MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + soundId));
            
            sfx.Play(start: 0, volume: 0.5f, pan: 0f, bLooping: false);
            
            Datas.LoadedIngameSfxs.Add(sfx);
        }

        IEnumerator OnLoading_5_SoundFx(CancellableSignal signal, params object[] param)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();

            // Room for 11 entries; ten effects are opened below.
            Datas.LoadedIngameSfxs = new FastArray<MiniAudioCS>(11);
            
            System.Action[] funcs = new System.Action[]
            {
                () => OnLoading_5_SoundFx_Func(AssetControl.SOUND_RAVE1),
                () => OnLoading_5_SoundFx_Func(AssetControl.SOUND_RAVE2),
                () => OnLoading_5_SoundFx_Func(AssetControl.SOUND_RAVE3),
                () => OnLoading_5_SoundFx_Func(AssetControl.SOUND_RAVE4),
                () => OnLoading_5_SoundFx_Func(AssetControl.SOUND_RAVEFAIL),
                () => OnLoading_5_SoundFx_Func(AssetControl.SOUND_PAUSE),
                () => OnLoading_5_SoundFx_Func(AssetControl.SOUND_RESUMEBEEP),
                () => OnLoading_5_SoundFx_Func(AssetControl.SOUND_SELECT),
                () => OnLoading_5_SoundFx_Func(AssetControl.SOUND_CANCEL),
                () => OnLoading_5_SoundFx_Func(AssetControl.SOUND_GAMEOVER)
            };
            
            // One effect per frame, with sub-progress rising by a tenth each time.
            for (int n = 0; n < funcs.Length; ++n)
            {
                funcs[n]();
                UpdateSubProgress((float)(n + 1) / (float)funcs.Length);
                
                do
                {
                    yield return wfef;
                    if (CancellableSignal.IsCanceled(signal))    yield break;
                }
                while (Client.instance.isPaused);
            }
        }
        
        /// <summary>
        /// Opens the song audio on a worker thread so the frame loop keeps running while it loads.
        /// </summary>
        IEnumerator OnLoading_6_Bgm(CancellableSignal signal, MusicControl.Data md)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            string audioUri;
            // AutoSync uses a fixed audio file in streaming assets; other modes use the song's
            // installed sound file.
            if (GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync)
            {
                audioUri =  MakeFileUrl.Rebuild($"{Application.streamingAssetsPath}/sync/sync.a.bytes");
            }
            else
            {
                audioUri =  WWWFile.DownloadPath.GetFileInstalledUri(md.SoundDownloadPath);
            }

            // The flag and exception are written by the thread and read by the coroutine;
            // isAudioLoadCompleted is set after the try/catch, so it becomes true on failure too.
            bool isAudioLoadCompleted = false;
            Exception audioLoadingException = null;
            System.Threading.Thread audioLoadingThread = new System.Threading.Thread(
                () =>
                {
                    // 못찾으면 예외 발생됨. 구글플레이 버전은 없을 수 있다.
                    try
                    {
                        Datas.LoadedAudio = MiniAudioCS.OpenOneshot(audioUri);
                    }
                    catch (Exception e)
                    {
                        audioLoadingException = e;
                    }
                    isAudioLoadCompleted = true;
                }
            );
            audioLoadingThread.Start();


            // Load time is unknown, so the bar fills over 3 seconds and then holds until the
            // thread sets the flag.
            float dummyAudioLoadingStartTime = Time.time;
            float dummyAudioLoadingTime = 3.0f;
            while (false == isAudioLoadCompleted)
            {
                UpdateSubProgress(Mathf.Clamp01((Time.time - dummyAudioLoadingStartTime) / dummyAudioLoadingTime));
                
                do
                {
                    yield return wfef;
                    if (CancellableSignal.IsCanceled(signal))    yield break;
                }
                while (Client.instance.isPaused);
            }
            
            // A load failure is logged on the main thread and loading goes on with LoadedAudio
            // unset.
            if (audioLoadingException != null)
            {
                Debug.LogError(audioLoadingException);
            }
        }

        /// <summary>
        /// Opens the note sequence for the selected difficulty (or the fixed sync sequence in
        /// AutoSync); errors are logged and loading goes on.
        /// </summary>
        IEnumerator OnLoading_7_SeqContext(CancellableSignal signal, MusicControl.Data md)
        {
            try
            {
                Datas.LoadedContext = new SeqContext();

				string seqUri;
				if (GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync)
				{
					seqUri = MakeFileUrl.Rebuild($"{Application.streamingAssetsPath}/sync/sync.seq");
				}
				else
				{
					seqUri = WWWFile.DownloadPath.GetFileInstalledUri(md.SeqDownloadPath(GameControl.SelectedDifficult));
				}
                Datas.LoadedContext.OpenFromUri(seqUri);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
            
            yield break;
        }
        
        /// <summary>
        /// Creates the sequencer on the context from task 7, so task 7 must run first.
        /// </summary>
        IEnumerator OnLoading_8_SeqSequencer(CancellableSignal signal)
        {
            try
            {
                Datas.LoadedSequencer = new SeqSequencer();

                Datas.LoadedSequencer.Open(Datas.LoadedContext, 0, 256);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
            
            yield break;
        }
        
        /// <summary>
        /// Copies the sequence info and the first tempo entry out of the context by pointer, then
        /// sizes every note container from the event count.
        /// </summary>
        unsafe void OnLoading_9_NoteCapacity_UnsafeCode()
        {
            Datas.LoadedSequenceInfo = *Datas.LoadedContext.Info;
            Datas.LoadedTempo = *Datas.LoadedContext.GetTempo(0);
            
            Datas.LoadedNotes = new FastArray<Note>(Datas.LoadedSequenceInfo.eventCount);
            Datas.LoadedBottomNotes = new CachedList<Note>(Datas.LoadedSequenceInfo.eventCount);
            // Long note capacity is half the event count with a floor of 4: 1000 events give 500,
            // 5 events give 4.
            Datas.LoadedLongNotes = new CachedList<LongNoteInfo>(Mathf.Max(4, Datas.LoadedSequenceInfo.eventCount / 2));
            Datas.LoadedSingleNotes = new FastArray<Note>(Datas.LoadedSequenceInfo.eventCount);
            
            // Resizing gives LoadedNotes one entry per event, so events can be written by index in
            // task 10.
            Datas.LoadedNotes.Resize(Datas.LoadedSequenceInfo.eventCount);
        }
        
        /// <summary>
        /// Resets the play note count before task 10 and wraps the pointer work so a failure is
        /// logged instead of stopping the coroutine.
        /// </summary>
        IEnumerator OnLoading_9_NoteCapacity(CancellableSignal signal)
        {
            Datas.LoadedPlayNoteCount = 0;
            
            try
            {
                OnLoading_9_NoteCapacity_UnsafeCode();
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
            
            yield break;
        }
        
        /// <summary>
        /// Marks which track channels the chart's mode uses: 13K uses all 0-12, 7K the even
        /// channels 0-12, any other mode channels 0, 4, 8 and 12. The array must hold at least 13
        /// entries.
        /// </summary>
        void OnLoading_10_PlayNotes_UnsafeCode_Step1(bool[] usedChannels)
        {
            if (Datas.LoadedSequenceInfo.type == (int)IngameView.MODE._13K)
            {
                usedChannels[ 0] = usedChannels[ 1] = usedChannels[ 2] = usedChannels[ 3] = usedChannels[ 4] = usedChannels[ 5] = usedChannels[ 6] = usedChannels[ 7] = usedChannels[ 8] = usedChannels[ 9] = usedChannels[10] = usedChannels[11] = usedChannels[12] = true;
            }
            else if (Datas.LoadedSequenceInfo.type == (int)IngameView.MODE._7K)
            {
                usedChannels[ 0] = usedChannels[ 2] = usedChannels[ 4] = usedChannels[ 6] = usedChannels[ 8] = usedChannels[10] = usedChannels[12] = true;
            }
            else
            {
                usedChannels[ 0] = usedChannels[ 4] = usedChannels[ 8] = usedChannels[12] = true;
            }
        }
        
        IEnumerator OnLoading_10_PlayNotes(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            bool[] usedChannels = new bool[IngameView.TRACK_MAX_NUM];
            OnLoading_10_PlayNotes_UnsafeCode_Step1(usedChannels);

            // Note sync and calibration offsets are read once and used for every event.
            float noteSync = IngameView.NoteSyncSec;
            float cali = IngameView.CalibrationSec;
            int n = 0;
            int nMax = Datas.LoadedSequenceInfo.eventCount;
            while (n < nMax)
            {
                OnLoading_10_PlayNotes_UnsafeCode_Step2(usedChannels, n, noteSync, cali);
                
                // Progress is updated and a frame yielded only every 20 events (n = 0, 20, 40, …),
                // so long charts do not take one frame per note.
                if (0 == n % 20)
                {
                    UpdateSubProgress((float)n / (float)nMax);

                    do
                    {
                        yield return wfef;
                        if (CancellableSignal.IsCanceled(signal))    yield break;
                    }
                    while (Client.instance.isPaused);
                }

                ++n;
            }
        }
        
        /// <summary>
        /// Marks Client.fenmevanCoinNumber distinct single notes as special with SetSpecial(4),
        /// chosen at random.
        /// </summary>
        IEnumerator OnLoading_10_2_FenmevanNotes(CancellableSignal signal)
        {
            var randomNoteList = new List<Note>();

            int j;
            for (j = 0; j < Client.fenmevanCoinNumber; j++)
            {
                // Unity's integer Range excludes the upper bound, so picks come from index 1 to
                // Count - 2: the first and last single notes are never picked.
                int rand = UnityEngine.Random.Range(1, Datas.LoadedSingleNotes.Count - 1);
                Note note = Datas.LoadedSingleNotes[rand];
                // A repeat pick is retried by stepping j back, so the loop ends only after
                // fenmevanCoinNumber different notes are marked.
                if (randomNoteList.Contains(note))
                {
                    j--;
                }
                else
                {
                    randomNoteList.Add(note);
                    note.SetSpecial(4);
                }
            }
            
            Debug.Log("fenmevan note: " + Client.fenmevanCoinNumber + ", " + j);
            
            randomNoteList.Clear();
            
            yield break;
        }

        /// <summary>
        /// Builds the long note info for every note that starts a long note, after task 10 has
        /// filled LoadedNotes.
        /// </summary>
        IEnumerator OnLoading_11_LongNotes(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();

            int n = 0;
            int nMax = Datas.LoadedNotes.Count;
            while (n < nMax)
            {
                Note note = Datas.LoadedNotes[n];
                if (note.IsLongStart)
                {
                    LongNoteInfo.Create(note, Datas.LoadedNotes);
                }

                // Yields every 10 notes, updating sub-progress with the share processed.
                if (0 == n % 10)
                {
                    UpdateSubProgress((float)n / (float)nMax);

                    do
                    {
                        yield return wfef;
                        if (CancellableSignal.IsCanceled(signal))    yield break;
                    }
                    while (Client.instance.isPaused);
                }

                ++n;
            }
        }
        
        /// <summary>
        /// Creates the score and fever tables from the play note count found by task 10 and the
        /// group's data.
        /// </summary>
        IEnumerator OnLoading_12_IngameData(CancellableSignal signal, InventoryControl.GroupItem gi)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            int startGradeValue = 0;
            // Only a positive group grade bonus becomes the starting grade value; zero or negative
            // starts at 0.
            if (0 < gi.GradeBonusValue)
            {
            	startGradeValue = gi.GradeBonusValue;
            }
            
            // Difficulties other than NORMAL and HARD map to Easy.
            IngameView.DIFFICULT_MODE ingameDifficult = IngameView.DIFFICULT_MODE.Easy;
            if (GameControl.SelectedDifficult == Difficult.NORMAL)
            {
                ingameDifficult = IngameView.DIFFICULT_MODE.Normal;
            }
            else if (GameControl.SelectedDifficult == Difficult.HARD)
            {
                ingameDifficult = IngameView.DIFFICULT_MODE.Hard;
            }
            
            Datas.LoadedScore = new IngameView.ScoreData(Datas.LoadedPlayNoteCount, gi.Group.MemberCount, ingameDifficult, startGradeValue);
            UpdateSubProgress(0.45f);
            do
            {
                yield return wfef;
                if (CancellableSignal.IsCanceled(signal))    yield break;
            }
            while (Client.instance.isPaused);
            
            Datas.LoadedFeverTable = new IngameView.FeverTableData(Datas.LoadedPlayNoteCount);
            UpdateSubProgress(0.9f);
            
            do
            {
                yield return wfef;
                if (CancellableSignal.IsCanceled(signal))    yield break;
            }
            while (Client.instance.isPaused);
        }
        
        /// <summary>
        /// In AutoSync mode loads the scene with the sync object, hides it by scaling to zero and
        /// sets its language from LocaleControl.
        /// </summary>
        IEnumerator OnLoading_13_AutoSyncObject(CancellableSignal signal)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            if (GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync)
            {
                AsyncOperation asyncOper = UnityExtension.LoadSceneAsync("IngameLoadingAsyncAutoSyncObj", true);
                do
                {
                    UpdateSubProgress(asyncOper.progress);
                    
                    do
                    {
                        yield return wfef;
                        if (CancellableSignal.IsCanceled(signal))    yield break;
                    }
                    while (Client.instance.isPaused);
                }
                while (!asyncOper.isDone);
                Datas.LoadedIngameAutoSyncObj = UnityEngine.GameObject.Find("IngameLoadingAsyncAutoSyncObj").GetComponent<IngameLoadingAsyncAutoSyncObj>();
                Datas.LoadedIngameAutoSyncObj.transform.localScale = Vector3.zero;
                Datas.LoadedIngameAutoSync = Datas.LoadedIngameAutoSyncObj.Obj;
                
                // The language flag is true when LocaleControl.LanguageCode is 0.
                bool isKorean = (0 == LocaleControl.LanguageCode);
                Datas.LoadedIngameAutoSync.SetLanguage(isKorean);
            }
        }

        /// <summary>
        /// Pads loading so the whole run lasts at least delayManual seconds, then waits for the
        /// network flag before the bar can finish.
        /// </summary>
        IEnumerator OnLoading_N_FinalCleanup(CancellableSignal signal, float time, float delayManual)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            
            float finalCheckTime = UnityEngine.Time.time;
            // Remaining padding is the minimum duration minus time already spent, at least 0.2
            // seconds: started at 10 and now 12.5 gives max(0.2, 4 - 2.5) = 1.5; after 5 seconds
            // it is 0.2.
            float finalDeltaRemain = Mathf.Max(0.2f, delayManual - (finalCheckTime - time));
            float finalDelta = 0f;
            
            
            do
            {
                finalDelta = UnityEngine.Time.time - finalCheckTime;
                
                // Sub-progress is elapsed time over the padding; values above 1 are clamped by
                // UpdateSubProgress.
                UpdateSubProgress(finalDelta / finalDeltaRemain);
                
                do
                {
                    yield return wfef;
                    if (CancellableSignal.IsCanceled(signal))    yield break;
                }
                while (Client.instance.isPaused);
            }
            while (finalDeltaRemain > finalDelta);
            
            
            // 여기까지 오면 로딩 100% 완료
            
            
            // 혹시라도 네트워크 레이턴시가 'finalDeltaRemain'보다 길면, 
            // '서버 통신(네트워크)'와 '로딩 처리'가 모두 끝난 후
            // 화면을 전환할 수 있도록 함.
            while (false == isNetworkDone)
            {
                do
                {
                    yield return wfef;
                    if (CancellableSignal.IsCanceled(signal))    yield break;
                }
                while (Client.instance.isPaused);
            }
            
            // One more frame after the network wait, before OnLoading sets the bar to 1.
            yield return wfef;
        }
        
        /// <summary>
        /// Shows a full bar, fades to black over 0.7 seconds, then opens the ingame scene from the
        /// fade callback.
        /// </summary>
        void SetStateGoToIngame()
        {
            SetState<int>((int)STATE.GoToIngame);
            
            sceneView.UpdateProgress(1f);
            
            Fade.Out(Color.black, 0.7f,
                     () =>
                     {
                         SceneControl.OpenScene(SceneControl.SCENE_TYPE.Ingame);
                     });
        }
        
        /// <summary>
        /// Drops loaded data and resets play mode and hidden game, then returns to the star or the
        /// normal song selection depending on the league flag.
        /// </summary>
        void Rollback()
        {
            // Setting the flag lets any loading loop still waiting on the network end.
            this.isNetworkDone = true;
            
            Datas.Clear();

            GameControl.SelectedHiddenGame = null;
            GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;
			
            if (GameControl.IsSuperstarLeague)
            	SetStateOpenScene(SceneControl.SCENE_TYPE.SelectMusicStar);
			else
	            SetStateOpenScene(SceneControl.SCENE_TYPE.SelectMusic);
        }
    }
}
