/*
 * Runs the post-play result screen as a chain of states. OnOpen binds the four view buttons, reads
 * the finished play from GameControl.ResultsInstance, fills the music, card-score, note-count and
 * score panels, then enters Wait. Each SetState method records its STATE value and then moves on
 * in one of three ways: it calls the next state directly, registers a per-frame state task that
 * advances once a view animation finishes, or waits for a server reply, texture preload or popup
 * callback. The forward chain ends by unlocking Next. Menu, Next or back then start the leave
 * chain, which refreshes league ranks, shows overtake and headphone popups, may divert to a hidden
 * game, and opens the target scene.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using com.quaretra.project.client;
using com.quaretra.project.client.model.type;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.control.contents.model;
using com.quaretra.project.app.control.resource;
using com.quaretra.project.app.util;
using Ext.Collection.AntiGC;
using Ext.String;
using static Ext.Unity3D.Cdn.WWWFile;

namespace com.quaretra.project.app.scene
{
	/// <summary>
	/// Overrides the Scene lifecycle hooks and drives its whole flow through the inherited
	/// SetState, AddStateTask and SetStateOpenScene.
	/// </summary>
	public class ResultScene : Scene
	{
		/// <summary>
		/// Declaration order gives the int values passed to SetState; SetStateLeave treats any
		/// state at or after Leave as already leaving, so LeagueWeeklyRank through NextScene must
		/// stay declared after Leave.
		/// </summary>
		public enum STATE {
			Wait,
			WaitDone,
			CompleteStage,
			CheckChallenge,
			MusicGetRank,
			StarAnim,
			ScoreAnim,
			StageAnim,
			NewRecord,
			RankingLeaderCard,
			ResultReward,
			Complete,
			Leave,
			LeagueWeeklyRank,
			LeagueRankingReversal,
			LeagueRankingReward,
			CheckHidden,
			NextScene,
		}

		/// <summary>
		/// Animation state for one card row, kept at the same index as CardScoresWithScore so the
		/// card list's fill callback can look up Progress by row index; AnimTime is set in
		/// SetStateScoreAnim, Progress runs from 0 to 1 in IngameScoreAnim, and IsPlaying goes
		/// false once Progress reaches 1.
		/// </summary>
		private class ScoreAnim
		{
			public float AnimTime;
			public float Progress;
			public bool IsPlaying;

			public ScoreAnim() {
				AnimTime = 0f;
				Progress = 0f;
				IsPlaying = true;
			}
		}

		/// <summary>
		/// Cast from SceneViewComponent in OnOpen; every other member assumes it is already set.
		/// </summary>
		private ResultView sceneView = default(ResultView);
		private List<ScoreAnim> ScoreAnims = null;
		/// <summary>
		/// Snapshot of LeagueControl.MyRanking taken before the weekly rank refresh, so
		/// SetStateLeagueRankingReversal can tell whether the rank number went down.
		/// </summary>
		private LeagueControl.WeeklyRanking PrevRanking = null;
		/// <summary>
		/// World ranking entry for the selected music; it stays null when there is no ranking map
		/// or no entry, and SetStateNewRecord then treats a new record as a world record.
		/// </summary>
		private MusicRankingControl.MusicRanking WorldRanker = null;
		/// <summary>
		/// Count returned with the completion reply; a positive value triggers the headphone popup
		/// and marks that many rows below the player as Degrade.
		/// </summary>
		private int whelmCount = 0;
		/// <summary>
		/// Mission flags and target are read once in OnOpen so that every later state compares
		/// against the same values.
		/// </summary>
		private bool isUnlockMission = false;
		private bool isChallengeMission = false;
		private int challengeTargetScore = 0;
		
		protected override void OnOpen ()
		{
			Capabilities.Add("topView", null);

			BgmPlayer.PlaySingle(AssetControl.BGM_RESULT);

			TrackingControl.FirstTimeExperience("Result");
			
			// Must come before the binds and Init calls below, which all go through sceneView.
			this.sceneView = (ResultView)this.SceneViewComponent;
			
			// Card and Note switch panels; Menu and Next both lead to SetStateLeave, whose guard
			// keeps repeated taps from restarting the leave chain.
			this.sceneView.BindEvent(ResultView.EVENT.Card, (evt, arg)=>{OnCard();});
			this.sceneView.BindEvent(ResultView.EVENT.Note, (evt, arg)=>{OnNote();});
			this.sceneView.BindEvent(ResultView.EVENT.Menu, (evt, arg)=>{OnMenu();});
			this.sceneView.BindEvent(ResultView.EVENT.Next, (evt, arg)=>{OnNext();});
			
			GameControl.Results results = GameControl.ResultsInstance;
			// memberCount sizes ScoreAnims and the card rows; InitContents reads element 0 as the
			// best score, so at least one card score is expected.
			int memberCount = results.CardScoresWithScore.Count;
			
			MusicControl.Data musicData = GameControl.SelectedMusic;
			// Both mission checks use the music and difficulty selected before the play.
			isUnlockMission = GameControl.UnlockMission.IsMision(musicData, GameControl.SelectedDifficult);
			isChallengeMission = GameControl.ChallengeMission.IsMision(musicData, GameControl.SelectedDifficult);
			challengeTargetScore = GameControl.ChallengeMission.TargetScore;
			
			// InitContents must run before the state chain, since SetStateScoreAnim writes into
			// the ScoreAnims list it creates.
			this.InitMusic();
			this.InitContents(memberCount);
			this.InitNote();
			this.InitScore();
			
			sceneView.BtnMenu.Text = LocaleControl.GetString(100704002);
			sceneView.BtnNext.Text = LocaleControl.GetString(100704001);
			// Next stays disabled and the touch lock stays up until the closing callback in
			// SetStateCompete re-enables them.
			sceneView.BtnNext.Interactable = false;
			
			this.sceneView.ShowCardList();
			this.sceneView.ShowTouchLock();
			
			this.SetStateWait();
		}
		
		protected override void OnClose ()
		{
			SceneControl.IsUpdateGC = true;
			
			// Removes exactly the four events bound in OnOpen.
			this.sceneView.RemoveEvent(ResultView.EVENT.Card);
			this.sceneView.RemoveEvent(ResultView.EVENT.Note);
			this.sceneView.RemoveEvent(ResultView.EVENT.Menu);
			this.sceneView.RemoveEvent(ResultView.EVENT.Next);
		}
		
		protected override void OnBack ()
		{
			// The back key acts like Next, but only after the result sequence has lifted the touch
			// lock.
			if(sceneView.IsTouchLockActive) return;
			this.OnNext();
		}

		protected override void OnUpdate ()
		{
			SleepTimeoutWrapper.UpdateSystemSetting();
		}
        
		/// <summary>
		/// Fills the music header with album data, the star count and the difficulty as an int; the
		/// stars themselves animate later in SetStateStarAnim.
		/// </summary>
		private void InitMusic()
		{
			MusicControl.Data musicData = GameControl.SelectedMusic;
			GameControl.Results gameResult = GameControl.ResultsInstance;
			
			ResultMusicView.Params p = new ResultMusicView.Params();
			p.musicParam = ViewControl.GetAlbumItemViewData(musicData);
			p.starCount = gameResult.StarCount;
			p.difficult = (int)GameControl.SelectedDifficult;
			this.sceneView.MusicView.Refresh(p);
		}
		
		/// <summary>
		/// Builds the static card rows once and gives the card list a fill callback that recomputes
		/// each row from its ScoreAnim, so a CardScoreView.Refresh during the score animation
		/// redraws every row at its current progress.
		/// </summary>
		private void InitContents(int memberCount)
		{
			GameControl.Results gameResult = GameControl.ResultsInstance;
			List<CardScore> cardScoreList = gameResult.CardScoresWithScore;
			
			ScoreAnims = new List<ScoreAnim>(memberCount);
			List<ResultCardScoreItem.StaticParams> itemData = new List<ResultCardScoreItem.StaticParams>(memberCount);
			for(int i = 0; i < memberCount; i++) {
				ScoreAnims.Add(new ScoreAnim());
				
				// The first entry is flagged as leader, and the same entry supplies the best score
				// that scales every bar.
				bool isLeader = (i == 0);
				float progress = 0f;
				itemData.Add(GetCardScoreItemStaticData(cardScoreList[i], isLeader));
			}
			
			// Captured by the fill callback; it is passed on as a float, so the division in
			// GetCardScoreItemDynamicData is not an integer division.
			int bestScore = cardScoreList[0].Score;
			
			sceneView.CardScoreView.SetData(itemData, (view, index)=>{
				CardScore fillData = cardScoreList[index];
				ScoreAnim anim = ScoreAnims[index];
				
				// view.GetParam() is passed as the shared object, so the row's existing Params
				// instance is reused rather than a new one being created on each refresh.
				return GetCardScoreItemDynamicData(fillData, bestScore, anim.Progress, view.GetParam());				
			});
			
			// Superstar league plays tint each image with the league color; otherwise the view's
			// base color is kept.
			this.sceneView.SetColorCallback((image, baseColor, index)=>{
				if(GameControl.IsSuperstarLeague) {
					image.color = ViewControl.SUPERSTAR_LEAGUE_COLOR;
				}
				else {
					image.color = baseColor;
				}
			});
		}

		/// <summary>
		/// Fills the four judgement counts, sorts the list by count, then refreshes each label
		/// through the note's own Index, so the label slots stay fixed while the list order
		/// changes.
		/// </summary>
		private void InitNote()
		{
			GameControl.Results rs = GameControl.ResultsInstance;
			// Long notes counted in LongExceptCount are taken out of the good count; for example
			// GoodCount 3 with LongExceptCount 5 gives -2, which is logged and shown as 0.
			int goodCount = rs.GoodCount - rs.LongExceptCount;
			if(goodCount < 0) {
				Debug.LogWarning(string.Format("BAD GOOD COUNT:{0}", goodCount));
				goodCount = 0;
			}
			
			// Cleared before writing so that counts from an earlier result do not remain; entries
			// are addressed by NOTE_TYPE before the sort reorders them.
			ResultControl.ClearNoteList();
			
			FastArray<ResultControl.Note> list = ResultControl.NoteList;
			list[(int)ResultControl.NOTE_TYPE.SuperPerfect].Count = rs.SPerfectCount;
			list[(int)ResultControl.NOTE_TYPE.Perfect].Count = rs.PerfectCount;
			list[(int)ResultControl.NOTE_TYPE.Good].Count = goodCount;
			list[(int)ResultControl.NOTE_TYPE.Miss].Count = rs.MissCount;
			
			//내림차순 정렬
			list.Sort(delegate(ResultControl.Note l, ResultControl.Note r) {
				// Returning 1 when the left count is smaller puts larger counts first; equal
				// counts return 0.
				if(l.Count < r.Count) return 1;
				else if(l.Count > r.Count) return -1;
				return 0;
			});
			
			//NOTE 회수 초기값을 입력
			for(int i = 0; i < list.Count; i++) {
				ResultControl.Note note = list[i];
				sceneView.NoteCounts[note.Index].Refresh(note.Count);
			}
		}

		/// <summary>
		/// GetGoalsValue selects the mission line: -1 gives no mission text and one goal string, -2
		/// gives a mission string with a fixed goal string, and any other value shows
		/// challengeTargetScore formatted by ToCommaSeparatedStringI; the raw value is also handed
		/// to SetMission.
		/// </summary>
		private void InitScore()
		{
			string str = LocaleControl.GetString(100703002);
			sceneView.ScoreView.Init(str);
			
			MusicControl.Data musicData = GameControl.SelectedMusic;
			int goals = GameControl.GetGoalsValue(musicData, GameControl.SelectedDifficult);
			string missionStr = string.Empty;
			string goalsStr = string.Empty;
			switch(goals) {
			case -1:
				missionStr = string.Empty;
				goalsStr = LocaleControl.GetString(100703004);
				break;
			case -2:
				missionStr = LocaleControl.GetString(100703001);
				goalsStr = LocaleControl.GetString(100703005);
				break;
			default:
				missionStr = LocaleControl.GetString(100703006);
				goalsStr = challengeTargetScore.ToCommaSeparatedStringI();
				break;
			}
			sceneView.ScoreView.SetMission(missionStr, goalsStr, goals);
		}

		/// <summary>
		/// Fields stay at their defaults when cardScore is null; a missing card item falls back to
		/// a localized theme name, and artistName is only set when ArtistData exists.
		/// </summary>
		private ResultCardScoreItem.StaticParams GetCardScoreItemStaticData(CardScore cardScore, bool isLeader)
		{
			ResultCardScoreItem.StaticParams p = new ResultCardScoreItem.StaticParams();
			if(cardScore != null) {
				p.cardParams = ViewControl.GetSmallCardViewData(cardScore.CardItem, cardScore.ArtistData, true);
				p.isLeader = isLeader;
				if(cardScore.CardItem != null) {
					p.themeName = cardScore.CardItem.Card.Theme.Name;
				}
				else {
					p.themeName = LocaleControl.GetString(100703003);
				}
				if(cardScore.ArtistData != null) p.artistName = cardScore.ArtistData.Name;
			}
			return p;
		}
		
		/// <summary>
		/// Below progress 1, score and bar grow linearly: a 5,000 card against a 10,000 best at
		/// progress 0.5 shows score 2,500 and rate 0.25. At 1 or above, the exact score and full
		/// rate are used, so truncation cannot leave the final value short.
		/// </summary>
		private ResultCardScoreItem.Params GetCardScoreItemDynamicData(CardScore cardScore, float bestScore, float progress, ResultCardScoreItem.Params shared = null)
		{
			ResultCardScoreItem.Params p = shared!=null ? shared : new ResultCardScoreItem.Params();
			if(cardScore != null) {
				float rate = cardScore.Score/bestScore;
				if(progress < 1f) {
					p.score = (int)(cardScore.Score*progress);
					p.rate = rate * progress;
				}
				else {
					p.score = cardScore.Score;
					p.rate = rate;
				}
				
				if(GameControl.IsSuperstarLeague) {
					p.color = ViewControl.SUPERSTAR_LEAGUE_COLOR;
				}
				else {
					p.color = null;
				}
			}
			return p;
		}
		
		//0 Wait 
		void SetStateWait()
		{
			this.SetState((int)STATE.Wait);
			
			//화면이 전부 초기화 될 때까지 기다린다
			LoadingIndicator.Active();
			// Polled every frame until the view hierarchy is fully built; only then does the
			// loading indicator close and the sequence start.
			this.AddStateTask(()=>{
				if(sceneView.IsDoneHierarchy) {
					LoadingIndicator.Complete();
					this.SetStateWaitDone();
				}
			});
		}
		
		//1 WaitDone
		void SetStateWaitDone()
		{
			this.SetState((int)STATE.WaitDone);
			
			// Completes the indicator again and closes the fade before the server completion call
			// starts.
			LoadingIndicator.Complete();
			Fade.Close();
			this.SetStateCompleteStage();
		}
		
		//2 CompleteStage
		private void SetStateCompleteStage()
		{
			this.SetState((int)STATE.CompleteStage);
			
			/// Play Result Update
			GameControl.Results rs = GameControl.ResultsInstance;
			MusicControl.Data musicData = GameControl.SelectedMusic;
			// The indicator stays up until ResultPlayComplete. Superstar league plays use a
			// separate completion call, and both report to the same handler.
			LoadingIndicator.Active();
			if(GameControl.IsSuperstarLeague) {
				GameControl.SuperstarLeagueComplete(this.ResultPlayComplete);
			}
			else {
				GameControl.StageComplete(this.ResultPlayComplete);
			}
		}

		/// <summary>
		/// On Ok, it clears rewards gathered during play and loads the three reward groups from the
		/// reply. It stores the count for the later headphone popup, totals free rhythm points for
		/// tracking and continues. Any other result goes to the API error handler, and no further
		/// state follows from here.
		/// </summary>
		private void ResultPlayComplete(API_RESULT result, List<ProvideControl.Data> list, int count)
		{
			LoadingIndicator.Complete();
			
			switch(result) {
			case API_RESULT.Ok:
				ProvideControl.Clear();	//게임중에 획득한 보상 초기화
				
				ProvideControl.AddRewards(list, "clearReward");
				ProvideControl.AddRewards(list, "burningTime");
				ProvideControl.AddRewards(list, "combackBonus");
				whelmCount = count;
				
				// Sums free rhythm points across the groups that exist; for example clear 10,
				// burning 5 and comeback 3 give 18, reported once as quantity and once as free
				// quantity.
				int rpInt = 0;
				ProvideControl.Provide clearReward = ProvideControl.FindProvide("clearReward");
				if(clearReward != null) rpInt += clearReward.FreeRhythmPoint;
				ProvideControl.Provide burningBonus = ProvideControl.FindProvide("burningTime");
				if(burningBonus != null) {
					rpInt += burningBonus.FreeRhythmPoint;
					// Bonus points are passed with the clearReward key, the same key that
					// SetStateResultReward later hands to ProvideControl.Open.
					ProvideControl.AddBurningTimeBonusRhythmPoint(burningBonus.Data, "clearReward");
				}
				ProvideControl.Provide comebackBonus = ProvideControl.FindProvide("combackBonus");
				if(comebackBonus != null) {
					rpInt += comebackBonus.FreeRhythmPoint;
					ProvideControl.AddComebackBonusRhythmPoint(comebackBonus.Data, "clearReward");
				}
				// Challenge plays also report one headphone earned, in addition to the rhythm
				// points.
				if(isChallengeMission) {
					TrackingControl.TrackEvent("01_economy", "01_earnRhythmPoint", "normal", null, "quantity", rpInt, "FREE_playChallenge", rpInt, null, 0);
					TrackingControl.TrackEvent("01_economy", "01_earnRhythmPoint", "normal", null, "FREE_quantity", rpInt, null, 0, null, 0);
					
					TrackingControl.TrackEvent("01_economy", "07_earnHeadphone", "normal", null, "quantity", 1, "FREE_playChallenge", 1, null, 0);
					TrackingControl.TrackEvent("01_economy", "07_earnHeadphone", "normal", null, "FREE_quantity", 1, null, 0, null, 0);
				}
				else {
					TrackingControl.TrackEvent("01_economy", "01_earnRhythmPoint", "normal", null, "quantity", rpInt, "FREE_playNormal", rpInt, null, 0);
					TrackingControl.TrackEvent("01_economy", "01_earnRhythmPoint", "normal", null, "FREE_quantity", rpInt, null, 0, null, 0);
				}
				
				this.SetStateCheckChallenge();
				break;
			default:
				ApiExceptControl.Except(Client.NetworkHandler.lastErrorCode);
				break;
			}
		}

		//3 CheckChallenge
		private void SetStateCheckChallenge()
		{
			this.SetState((int)STATE.CheckChallenge);
			
			GameControl.Results rs = GameControl.ResultsInstance;
			
			// A challenge below its target is counted as failed and waits for GiveUp before
			// continuing; at or above the target, TryCount is copied into BeforeCount before
			// Clear. Non-challenge plays record either an unlock-mission action or a plain clear.
			if(isChallengeMission) {
				if(rs.TotalScore < challengeTargetScore) {
					SpecialStoreControl.Increase(PrintSight.RESULT, ActionType.CHALLENGE_FAILED);
					LoadingIndicator.Active();
					GameControl.ChallengeMission.GiveUp(()=>{
						LoadingIndicator.Complete();
						SetStateMusicGetRank();
					});
				}
				else {
					SpecialStoreControl.Increase(PrintSight.RESULT, ActionType.CHALLENGE_SUCCEED);
					//도전미션은 클리어 시에 before Count를 추가해 준다
					GameControl.ChallengeMission.BeforeCount = GameControl.ChallengeMission.TryCount;
					GameControl.ChallengeMission.Clear();
					SetStateMusicGetRank();
				}
			}
			else {
				if(isUnlockMission) {
					SpecialStoreControl.Increase(PrintSight.RESULT, ActionType.UNLOCK_MISSION);
				}
				else {
					SpecialStoreControl.Increase(PrintSight.RESULT, ActionType.GAME_CLEAR);
				}
				
				SetStateMusicGetRank();
			}
		}

		//4 MusicGetRank
		private void SetStateMusicGetRank()
		{
			this.SetState((int)STATE.MusicGetRank);
			
			MusicControl.Data musicData = GameControl.SelectedMusic;
			// WorldRanker is looked up by music code only when the ranking map has entries; a hit
			// whose data is null also leaves it null.
			if(MusicRankingControl.Map != null && 0 < MusicRankingControl.Map.Count) {
				MusicRankingControl.Data outData;
				if(MusicRankingControl.Map.TryGetValue(musicData.Code, out outData)) {
					WorldRanker = outData != null ? outData.WorldRanker : null;
				}
			}
			else {
				WorldRanker = null;
			}
			
			SetStateStarAnim();
		}

		/// 별갯수만큼 애니메이션 후 사운드를 플레이
		//5 StarAnim
		private void SetStateStarAnim()
		{
			this.SetState((int)STATE.StarAnim);
			GameControl.Results gameResult = GameControl.ResultsInstance;
			sceneView.MusicView.StartAnim(gameResult.StarCount);

            // With at least one star, the wait callback plays one sound each time the current
            // star's scale drops to 3 or less, then moves on to the next star; with StarCount 3,
            // playIndex goes 0, 1, 2 and the wait stops after the third sound.
            if(gameResult.StarCount > 0)
            {
    			int playIndex = 0;
    			Wait.ActiveWithProgress(999f, false, delegate(Wait.Data d) {
	    			if(this == null) {
    					Wait.Stop(d);
						return;	//씬이 없어진 경우, 씬이 없어지지 않았어도 리소스가 바뀌었을 수 있으니 끝낸다
	    			}
					
	    			Transform tr = sceneView.MusicView.GetStarTrans(playIndex);
					// playIndex only advances once this threshold is met, so the same star is
					// checked on every call until it reaches it.
					if(tr.localScale.x <= 3f) {
						SoundFx.Play(AssetControl.SOUND_STAR);
						playIndex++;
						if(gameResult.StarCount <= playIndex) {
							Wait.Stop(d);
						}
					}
				});
            }

			//스테이트 진행용 딜레이를 체크
			this.AddStateTask(()=>{
				// Advancing depends on the star base animation, not on the sound callback, so the
				// two can finish in either order.
				if(!sceneView.MusicView.StarAniBase.animation.isPlaying) {
					SetStateScoreAnim();
				}
			});
		}

		/// 카드의 점수 애니메이션
		//6 ScoreAnim
		private void SetStateScoreAnim()
		{
			this.SetState((int)STATE.ScoreAnim);
			
			/// effect
			MusicControl.Data musicData = GameControl.SelectedMusic;
			
			int successScore = GameControl.GetGoalsValue(musicData, GameControl.SelectedDifficult);
			// Challenge plays cheer only when IngameScore meets the target and otherwise play the
			// failed sound; other plays always cheer, and the score roll sound plays in every
			// case.
			if(isChallengeMission) {
				SoundFx.Play((challengeTargetScore <= GameControl.ResultsInstance.IngameScore) ? AssetControl.SOUND_RESULTCHEER : AssetControl.SOUND_MISSIONFAILED);
			}
			else {
				SoundFx.Play(AssetControl.SOUND_RESULTCHEER);
			}
			SoundFx.Play(AssetControl.SOUND_RESULTSCORE2S);
			
			/// data
			GameControl.Results gameResult = GameControl.ResultsInstance;
			
			List<CardScore> cardScoreList = gameResult.CardScoresWithScore;
			
			// Each card's time is scaled by its share of the best score, so all bars rise at the
			// same speed: with ScoreAnimTime 2, a 10,000 best and a 5,000 card, that card finishes
			// after 1. A card scoring 0 gets the full time.
			float bestScore = cardScoreList[0].Score;
			for(int i = 0; i < cardScoreList.Count; i++) {
				CardScore fillData = cardScoreList[i];
				ScoreAnims[i].AnimTime = 0f < fillData.Score ? this.sceneView.ScoreAnimTime*(fillData.Score/bestScore) : this.sceneView.ScoreAnimTime;
			}
			
			this.sceneView.ScoreView.SetTotalScoreActive();
			float totalScoreProgress = 0f;
			
			bool isIngameScoreDone = false;
			bool isTotalScoreDone = false;

            // Elapsed time is measured from the start of this state and fed to both animations on
            // every frame.
            var startTime = Time.time;

			this.AddStateTask(()=>{
				float time = Time.time - startTime;
				
				// Each flag latches at true, so a finished animation is not recomputed while the
				// other continues; the state moves on only when both are done.
				if(!isIngameScoreDone) {
					isIngameScoreDone = this.IngameScoreAnim(time);
				}
				if(!isTotalScoreDone) {
					isTotalScoreDone = this.TotalScoreAnim(out totalScoreProgress, time);
				}
				
				if(isIngameScoreDone && isTotalScoreDone) {
					SetStateStageAnim();
				}
			});
		}
		
		/// 카드 점수 애니메이션 (진행에 성공한 경우 true)
		bool IngameScoreAnim(float time)
		{
			bool isDone = false;
			
			foreach(ScoreAnim anim in ScoreAnims) {
				// Progress is elapsed time divided by the card's AnimTime, clamped to 0 to 1; for
				// example time 0.5 with AnimTime 1 gives 0.5.
				anim.Progress = Mathf.Clamp01(time/anim.AnimTime);
				if(1f <= anim.Progress) {
					anim.IsPlaying = false;
				}
			}
			
			//다음 애니를 진행할 수 있는지를 판단한다(모든 카드의 점수가 애니중이지 않아야 한다)
			foreach(ScoreAnim anim in ScoreAnims) {
				// Stops at the first card still playing, leaving isDone false; it ends true only
				// when no card is playing.
				if(anim.IsPlaying) {
					isDone = false;
					break;
				}
				else {
					isDone = true;
				}
			}
			
			// Refresh reruns the fill callback set in InitContents, which reads the Progress
			// values written just above.
			sceneView.CardScoreView.Refresh();
			return isDone;
		}
		
		/// 토탈스코어 애니메이션 (진행에 성공한 경우 true)
		bool TotalScoreAnim(out float progress, float time)
		{
			bool isDone = false;
			
			GameControl.Results gameResult = GameControl.ResultsInstance;

			//토탈스코어 보여준다
			progress = Mathf.Clamp01(time/sceneView.TotalAnimTime);
			// The display gets the full total together with the clamped progress; the animation is
			// done once elapsed time reaches TotalAnimTime.
			sceneView.ScoreView.SetTotalScore(gameResult.TotalScore, progress);
			
			//다음 애니를 진행할 수 있는 지를 판단한다
			if(1f <= progress) {
				isDone = true;
			}
			
			return isDone;
		}

		/// 스테이지의 애니메이션 시점 (EXCELLENT 텍스트 연출 - 도전미션과 일반미션 처리가 다르다)
		//7 StageAnim
		private void SetStateStageAnim()
		{
			this.SetState((int)STATE.Wait);
			
			// Only challenge plays can fail at this step, judged by TotalScore against the target;
			// other plays always show CLEARED with the excellent sound.
			bool isMissionFailed = false;
			if(isChallengeMission) {
				GameControl.Results gameResult = GameControl.ResultsInstance;
				
				if(gameResult.TotalScore < challengeTargetScore) {
					isMissionFailed = true;
				}
			}
			else {
				/// 성공 텍스트도 효과음이 같다.(해당 텍스트가 등장하는 시간에 따라 1초 효과음 생성)
				SoundFx.Play(AssetControl.SOUND_EXCELLENT);
			}
			
			ResultScoreView.StageType type = isMissionFailed ? ResultScoreView.StageType.FAILED : ResultScoreView.StageType.CLEARED;
			sceneView.ScoreView.SetSuccess(type);
			
			//스테이트 진행용 딜레이를 체크
			this.AddStateTask(()=>{
				// Waits for the stage text animation to finish. Superstar league then skips both
				// the new record and the leader card steps and goes straight to rewards.
				if(!sceneView.ScoreView.StageBase.animation.isPlaying) {
					if(GameControl.IsSuperstarLeague) {
						/// 슈퍼스타리그의 경우 뉴레코드 표시 생략
						this.SetStateResultReward();
					}
					else {
						this.SetStateNewRecord();
					}
				}
			});
		}

		/// NEW RECORD
		//8 NewRecord
		private void SetStateNewRecord()
		{
			this.SetState((int)STATE.NewRecord);
			
			GameControl.Results gameResult = GameControl.ResultsInstance;
			MusicControl.Data musicData = GameControl.SelectedMusic;
			// The popup appears only for a new record when music data exists; the profile and
			// album textures are preloaded first so the popup opens with its images.
			if(gameResult.IsNewRecord && musicData != null) {
				SoundFx.Play(AssetControl.SOUND_NEWRECORD);
				
				TexturePath profilePath = (TexturePath)ViewControl.ToProfilePath(UserControl.ProfileCode);
				List<DownloadPath> paths = new List<DownloadPath>();
				AssetControl.AddPathSafe(paths, (DownloadPath)profilePath);
				AssetControl.AddPathSafe(paths, musicData.AlbumImagePath);
				LoadingIndicator.Active();
				AssetControl.PreloadTexture(paths, delegate() {
					LoadingIndicator.Complete();
					
					NewRecordPopup.Params popupParams = new NewRecordPopup.Params();
					popupParams.icon = LocaleControl.GetString(100101001);
					popupParams.btnOkText = LocaleControl.GetString(100104001);
					popupParams.profilePath = (DownloadPath)profilePath;
					popupParams.nickname = UserControl.Nickname;
					popupParams.trophyIndex = (int)LeagueControl.LeagueClass;
					popupParams.className = LeagueControl.ClassName;
					popupParams.albumPath = musicData.AlbumImagePath;
					popupParams.musicName = musicData.MusicName;
					popupParams.score = gameResult.TotalScore.ToCommaSeparatedStringI();
					// Counts as a world record when no world ranker is known or when this total
					// meets or beats its score; a ranker at 900,000 and a total of 900,000 counts.
					if(WorldRanker == null || WorldRanker.Score <= gameResult.TotalScore) {
						popupParams.title = LocaleControl.GetString(100102001);
						popupParams.isWorldRecord = true;
					}
					else {
						popupParams.title = LocaleControl.GetString(100102002);
						popupParams.isWorldRecord = false;
					}
					
					// Whichever button closes the popup, the sequence continues to the leader card
					// step.
					ViewControl.OpenPopup("Custom/Popup_New_Record", popupParams, delegate(Popup pop, Popup.Result btn) {
						SetStateRankingLeaderCard();
					});
				});
			}
			else {
				SetStateRankingLeaderCard();
			}
		}

		/// 리더카드 표시
		//9 RankingLeaderCard
		private void SetStateRankingLeaderCard()
		{
			this.SetState((int)STATE.RankingLeaderCard);
			
			GameControl.Results gameResult = GameControl.ResultsInstance;
			LeagueControl.WeeklyRanking ranking = LeagueControl.MyRanking;
			InventoryControl.CardItem newLeaderCardItem = null;
			// The popup appears when the player has a weekly ranking with no ranked card yet, or
			// with a top record that this total meets or beats. It is skipped with no ranking, or
			// with a ranked card but no top record.
			if(ranking != null) {
				if(ranking.CardItem == null || (ranking.CardItem != null && ranking.TopRecord != null && ranking.TopRecord.Score <= gameResult.TotalScore)) {
					newLeaderCardItem = gameResult.LeaderCard;
				}
			}
			
			if(newLeaderCardItem != null) {
				List<DownloadPath> paths = new List<DownloadPath>();
				if(ranking != null) {
					ranking.ExtractPath(paths);
				}
				newLeaderCardItem.ExtractSmallImagePath(paths);
				LoadingIndicator.Active();
				AssetControl.PreloadTexture(paths, delegate() {
					LoadingIndicator.Complete();
					
					//새로운 리더 카드가 결정되었을 경우
					LeagueLeaderCardPopup.Params popupParams = new LeagueLeaderCardPopup.Params();
					popupParams.icon = LocaleControl.GetString(100401001);
					popupParams.title = LocaleControl.GetString(100402001);
					popupParams.btnOkText = LocaleControl.GetString(100404001);
					// Profile path comes from the ranking, but the nickname comes from the current
					// user; the old card is the ranked one and the new one is the play's leader
					// card.
					popupParams.profilePath = ViewControl.ToProfilePath(ranking.ProfileCode);
					popupParams.nickname = UserControl.Nickname;
					popupParams.score = gameResult.TotalScore;
					popupParams.prevCardParams = ViewControl.GetSmallCardViewData(ranking.CardItem);
					popupParams.nextCardParams = ViewControl.GetSmallCardViewData(newLeaderCardItem);
					
					ViewControl.OpenPopup("Custom/Popup_League_LeaderCard", popupParams, delegate(Popup pop, Popup.Result btn) {
						SetStateResultReward();
					});
				});
			}
			else {
				SetStateResultReward();
			}
		}
		
		//10 ResultReward
		private void SetStateResultReward()
		{
			this.SetState((int)STATE.ResultReward);
			
			GameControl.Results gameResult = GameControl.ResultsInstance;
			
			string cardTitle = LocaleControl.GetString(120101001);
			string cardMessage = LocaleControl.GetString(120102001);
			string cardBtnOk = LocaleControl.GetString(120104001);
			string giftTitle = LocaleControl.GetString(100501001);
			string giftMessage = LocaleControl.GetString(100502001);
			string giftBtnOk = LocaleControl.GetString(100504001);
			
			// Reward entries are added in a fixed order: card, ticket for challenge mode, unlock
			// for unlock missions, league coin for superstar league, then gold.
			// ProvideControl.Open gets the clearReward key, and its callback moves on to Complete.
			ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.Card, cardTitle, cardMessage, cardBtnOk));
			if(gameResult.IsChallengeMode) {
				ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.Ticket, giftTitle, giftMessage, giftBtnOk));
			}
			if(GameControl.UnlockMission.IsMision(GameControl.SelectedMusic, GameControl.SelectedDifficult)) {
				ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.Unlock, giftTitle, giftMessage, giftBtnOk));
			}
			if(GameControl.IsSuperstarLeague) {
				ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.FenmevanCoin, giftTitle, giftMessage, giftBtnOk));
			}
			ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.Gold, giftTitle, giftMessage, giftBtnOk));
			
			ProvideControl.Open(delegate(bool use) {
				SetStateCompete();
			}, "clearReward");
		}

		//11 Complete
		private void SetStateCompete()
		{
			this.SetState((int)STATE.Complete);
			
			// An expired superstar league music shows a notice popup instead of the special store.
			// Both paths end the same way, lifting the touch lock, enabling Next and calling
			// SetSystemSetting, after which the scene waits for Menu, Next or back.
			if(GameControl.IsSuperstarLeague && SuperstarLeagueControl.Music.IsExpired()) {
				Popup.Params noticeParams = new Popup.Params();
				noticeParams.icon = LocaleControl.GetString(21700034);
				noticeParams.title = LocaleControl.GetString(21700040);
				noticeParams.message = LocaleControl.GetString(21700043);
				noticeParams.btnOkText = LocaleControl.GetString(21700044);
				
				sceneView.Hide();
				ViewControl.OpenNoticePopup(noticeParams, delegate(bool isOk){
					sceneView.HideTouchLock();
					sceneView.BtnNext.Interactable = true;
					SleepTimeoutWrapper.SetSystemSetting();
				});
			}
			else {
				sceneView.Hide();
				SpecialStoreAssist.Open(()=>{
					sceneView.HideTouchLock();
					sceneView.BtnNext.Interactable = true;
					SleepTimeoutWrapper.SetSystemSetting();
				});
			}
		}
		
		//12 Leave
		private void SetStateLeave(SceneControl.SCENE_TYPE sceneType)
		{
			// Stops repeated Menu, Next or back presses from restarting the leave chain; this
			// relies on every later state having a value at or above Leave.
			if(State >= (int)STATE.Leave) return;
			this.SetState((int)STATE.Leave);
			
			// Play mode is reset to Game here; SetStateCheckHidden may then switch it to
			// HiddenGame.
			GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;
			
			if(GameControl.IsSuperstarLeague) {
				SetStateLeagueStarRank(sceneType);
			}
			else {
				SetStateLeagueWeeklyRank(sceneType);
			}
		}

		//13 LeagueStarRank
		public void SetStateLeagueStarRank(SceneControl.SCENE_TYPE sceneType)
		{
			// Reuses the LeagueWeeklyRank state value. On Ok it opens the target scene directly,
			// skipping the reversal, headphone and hidden game steps; on any other result nothing
			// follows.
			this.SetState((int)STATE.LeagueWeeklyRank);
			
			LoadingIndicator.Active();
			SuperstarLeagueControl.GetRank(delegate(API_RESULT result) {
				LoadingIndicator.Complete();
				
				switch(result) {
				case API_RESULT.Ok:
					SetStateNextScene(sceneType);
					break;
				case API_RESULT.Except:
					break;
				}
			});
		}
		
		//13 LeagueWeeklyRank
		public void SetStateLeagueWeeklyRank(SceneControl.SCENE_TYPE sceneType)
		{
			this.SetState((int)STATE.LeagueWeeklyRank);
			
			PrevRanking = LeagueControl.MyRanking;

			// This indicator is completed inside the reversal preload callback, after the rank
			// refresh.
			LoadingIndicator.Active();
			LeagueControl.GetRank(delegate(API_RESULT result) {
				switch(result) {
				case API_RESULT.Ok:
					SetStateLeagueRankingReversal(sceneType);
					break;
				}
			});
		}
		
		//14 LeagueRankingReversal
		private void SetStateLeagueRankingReversal(SceneControl.SCENE_TYPE sceneType)
		{
			this.SetState((int)STATE.LeagueRankingReversal);
			
			LeagueControl.WeeklyRanking myRanking = LeagueControl.MyRanking;
			LeagueControl.WeeklyRanking nextRanking = null;
			// A reversal exists when the new rank number is lower than the previous one; the entry
			// at index Rank+1 of RankingList is shown as the lower row.
			if(PrevRanking != null && myRanking.Rank < PrevRanking.Rank) {
				nextRanking = LeagueControl.RankingList[myRanking.Rank+1];
			}
			
			// The reversal popup is only shown once the tutorial is completed.
			if(nextRanking != null && TutorialControl.IsCompleted) {
				List<DownloadPath> paths = new List<DownloadPath>();
				myRanking.ExtractPath(paths);
				nextRanking.ExtractPath(paths);
				AssetControl.PreloadTexture(paths, delegate() {
					LoadingIndicator.Complete();
					LeagueRankingReversalPopup.Params popupParams = new LeagueRankingReversalPopup.Params();
					popupParams.icon = LocaleControl.GetString(100201001);
					popupParams.title = LocaleControl.GetString(100202001);
					popupParams.btnOkText = LocaleControl.GetString(100204001);
					popupParams.highItemParams = ViewControl.GetRankingItemViewData(myRanking, RankingItem.TYPE.My, null, false);
					popupParams.lowItemParams = ViewControl.GetRankingItemViewData(nextRanking, RankingItem.TYPE.None, null, false);
					ViewControl.OpenPopup("Custom/Popup_League_Ranking_Reversal", popupParams, delegate(Popup pop, Popup.Result btn) {
						SetStateLeagueRankingReward(sceneType);
					});
				});
			}
			else {
				SetStateLeagueRankingReward(sceneType);
			}
		}
		
		//15 LeagueRankingReward
		private void SetStateLeagueRankingReward(SceneControl.SCENE_TYPE sceneType)
		{
			this.SetState((int)STATE.LeagueRankingReward);

			// Preloads the images of every ranking entry, then shows the headphone popup with a
			// row for each one.
			if(0 < whelmCount) {
				List<DownloadPath> paths = new List<DownloadPath>();
				for(int i = 0; i < LeagueControl.RankingList.Count; i++) {
					LeagueControl.WeeklyRanking ranking = LeagueControl.RankingList[i];
					ranking.ExtractPath(paths);
				}
				LoadingIndicator.Active();
				AssetControl.PreloadTexture(paths, delegate() {
					LoadingIndicator.Complete();
					GiveHeadphonePopup.Params p = new GiveHeadphonePopup.Params();					
					p.icon = LocaleControl.GetString(37001001);
					p.title = LocaleControl.GetString(37002001);
					p.message = LocaleControl.GetString(37003001);
					p.btnOkText = LocaleControl.GetString(37004001);
					p.useBtnX = true;
					p.promote = LeagueControl.Promote;
					p.degrade = LeagueControl.Degrade;
					p.headphone = whelmCount;
					
					int myRank = LeagueControl.MyRanking.Rank;
					int memberCount = LeagueControl.RankingList.Count;
					p.itemParams = new RankingItem.Params[memberCount];
					for(int i = 0; i < memberCount; i++) {
						LeagueControl.WeeklyRanking ranking = LeagueControl.RankingList[i];
						if(ranking != null) {
							RankingItem.TYPE rankType = RankingItem.TYPE.None;
							if(ranking.IsMe) {
								rankType = RankingItem.TYPE.My;
							}
							else if(myRank < i && i <= myRank+whelmCount) {
								rankType = RankingItem.TYPE.Degrade;
							}
							p.itemParams[i] = ViewControl.GetRankingItemViewData(ranking, rankType, null, false);
						}
					}
					
					ViewControl.OpenPopup("Custom/Popup_Give_Headphone", p, delegate(Popup pop, Popup.Result btn) {
						// Headphones added are capped at MaxHeadphone: with 8 of a maximum of 10
						// and whelmCount 5, only 2 are added, and at 10 or more none are. Within
						// the cap the full count is added, and either way the hidden game check
						// follows.
						int virtualHeadphone = UserControl.Headphone + whelmCount;
						if(UserControl.MaxHeadphone < virtualHeadphone) {
							int countBySeat = UserControl.MaxHeadphone - UserControl.Headphone;
							if(0 < countBySeat) {
								UserControl.FreeHeadphone = UserControl.FreeHeadphone + countBySeat;
								TrackingControl.TrackEvent("01_economy", "07_earnHeadphone", "normal", null, "quantity", countBySeat, "FREE_leagueOvertake", countBySeat, null, 0);
							}
						}
						else {
							UserControl.FreeHeadphone = UserControl.FreeHeadphone + p.headphone;
							TrackingControl.TrackEvent("01_economy", "07_earnHeadphone", "normal", null, "quantity", p.headphone, "FREE_leagueOvertake", p.headphone, null, 0);
						}
						
						SetStateCheckHidden(sceneType);
					});
				});
			}
			else {
				SetStateCheckHidden(sceneType);
			}
		}

		//16 CheckHiddenGame
		private void SetStateCheckHidden(SceneControl.SCENE_TYPE sceneType)
		{
			this.SetState((int)STATE.CheckHidden);

			ViewControl.IsEscapeResult = true;	//result씬도 백버튼을 동작하지 않는다!

			// A pending hidden game replaces the chosen destination: play mode becomes HiddenGame
			// and the in-game loading scene opens after a black fade. Otherwise the selected
			// hidden game is cleared and the chosen scene opens.
			HiddenGameControl.Data data = HiddenGameControl.GetHiddenGame();
			if(data != null) {
				GameControl.SelectedHiddenGame = data;
				GameControl.PlayMode = GameControl.PLAYMODE_TYPE.HiddenGame;
				Fade.Out(Color.black, 2f, delegate() {
					SetStateOpenScene(SceneControl.SCENE_TYPE.IngameLoading);
				});
			}
			else {
				GameControl.SelectedHiddenGame = null;
				SetStateNextScene(sceneType);
			}
		}
		
		//17 NextScene
		private void SetStateNextScene(SceneControl.SCENE_TYPE sceneType)
		{
			this.SetState((int)STATE.NextScene);
			
			// The indicator is left active while the next scene opens.
			LoadingIndicator.Active();
			SetStateOpenScene(sceneType);
		}

		/// <summary>
		/// Card and Note only switch the visible panel and can be used in any state.
		/// </summary>
		private void OnCard()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			sceneView.ShowCardList();
		}

		private void OnNote()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			sceneView.ShowNoteCount();
		}

		/// <summary>
		/// Unlike the other button handlers it is public; it sends the leave chain to the lobby.
		/// </summary>
		public void OnMenu()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			TrackingControl.Retention("Result_Menu");
			SetStateLeave(SceneControl.SCENE_TYPE.Lobby);
		}

		private void OnNext()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			TrackingControl.Retention("Result_Next");
			
			// Superstar league plays return to the star music selection, all others to normal
			// music selection.
			if(GameControl.IsSuperstarLeague) {
				SetStateLeave(SceneControl.SCENE_TYPE.SelectMusicStar);
			}
			else {
				SetStateLeave(SceneControl.SCENE_TYPE.SelectMusic);
			}
		}
	}
}
