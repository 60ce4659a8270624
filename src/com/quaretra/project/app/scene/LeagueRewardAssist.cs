/*
 * Runs the end-of-league reward sequence as a chain of popups, where each step starts the next
 * from its close or response callback. Open reuses or creates one static instance, and Start
 * checks LeagueControl.IsReward at the current time; if no reward is due, the completion callback
 * fires at once. Otherwise the result of GetReward picks a path. On Ok, the ranking popup, an
 * optional class-change result popup and the reward receipt follow in that order, while each other
 * handled result shows at most one notice. Every handled path ends in RequestLeagueGetRank, and
 * only its Ok result calls Complete, which reports back to the caller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Ext.Collection.AntiGC;
using Ext.Unity3D.Cdn;

using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;
namespace com.quaretra.project.app.scene
{
	public class LeagueRewardAssist
	{
		public delegate void CompleteCallback();
		
		/// <summary>
		/// There is one shared instance. Open reuses it, so calling Open again before completion
		/// overwrites the callback stored by the running sequence.
		/// </summary>
		static LeagueRewardAssist Instance = null;
		public static void Open(LeagueRewardAssist.CompleteCallback callback=null)
		{
			if(LeagueRewardAssist.Instance == null)
				LeagueRewardAssist.Instance = new LeagueRewardAssist();
			
			LeagueRewardAssist.Instance.Start(callback);
		}
		/// <summary>
		/// This only drops the static reference. A sequence already waiting on server or popup
		/// callbacks still holds its instance through the captured lambdas, so it can still reach
		/// Complete.
		/// </summary>
		public static void Close()
		{
			LeagueRewardAssist.Instance = null;
		}		
		
		CompleteCallback		completeCallback;
		/// <summary>
		/// Calls the caller's callback at most once per Start. The field is cleared after the call,
		/// so a repeated Complete does nothing until Start stores a new callback.
		/// </summary>
		void Complete()
		{
			if(completeCallback != null)
				completeCallback();
			
			completeCallback = null;
		}		
		
		void Start(CompleteCallback callback)
		{
			completeCallback = callback;
			
			DateTime currentTime = TimeControl.CurrentTime;
			if(LeagueControl.IsReward(currentTime) == true)
			{
				// The indicator is completed at the top of the response handler, before any popup
				// or further request starts.
				LoadingIndicator.Active();
				LeagueControl.GetReward((API_RESULT result, LeagueControl.Reward reward)=>
				{
					LoadingIndicator.Complete();
					
					// Results not listed here start no further step, so Complete is never called
					// on those paths.
					switch(result)
					{
					case API_RESULT.Ok:
						{
							OpenRankingPopup(reward);
						}
						break;
					case API_RESULT.NotRewardTiming:
						{
							OpenNotReardTimingPopup(()=>
							{
								RequestLeagueGetRank();
							});
						}
						break;
					// No notice is shown for this result; the rank is refreshed straight away.
					case API_RESULT.RewardPeriodOver:
						{
							RequestLeagueGetRank();
						}
						break;
					case API_RESULT.HaveReward:
						{
							OpenHaveRewardPopup(()=>
							{
								RequestLeagueGetRank();
							});
						}
						break;
					}
				});
			}
			else
			{
				Complete();
			}
		}
		
		/// <summary>
		/// Collects the thumbnail paths of all non-null rows and preloads them before the ranking
		/// popup is built and opened.
		/// </summary>
		void OpenRankingPopup(LeagueControl.Reward reward)
		{
			FastArray<LeagueControl.RewardRanking> rankingList = reward.RankingList;
			int rankingListCount = rankingList.Count;
			
			List<WWWFile.DownloadPath> thumbnailPathList = new List<WWWFile.DownloadPath>();
			// Null rows add no paths here and are skipped again below, but they still take up an
			// index i, which the promote and degrade bands count.
			for(int i = 0; i < rankingListCount; ++i)
			{
				LeagueControl.RewardRanking reward_ranking = rankingList[i];
				if(reward_ranking != null)
					reward_ranking.ExtractPath(thumbnailPathList);
			}
			
			LoadingIndicator.Active();
			AssetControl.PreloadTexture(thumbnailPathList, ()=>
			                            {
				LoadingIndicator.Complete();
				
				LeagueRankingPopup.Params popParam = new LeagueRankingPopup.Params();
				popParam.icon 	= LocaleControl.GetString(37101001);
				popParam.title 	= LocaleControl.GetString(37102001);
				popParam.btnOkText 	= LocaleControl.GetString(37104001);				
				popParam.useBtnX = true;
				popParam.trophyIndex = (int)LeagueControl.LeagueClass;
				popParam.className = LeagueControl.ClassName;
				popParam.myRank = LeagueControl.MyRanking.Rank;
				// The Promote and Degrade counts are read from LeagueControl, not from the reward
				// object, and they drive the row classification below.
				popParam.promote = LeagueControl.Promote;
				popParam.degrade = LeagueControl.Degrade;
				
				popParam.itemParams = new List<RankingItem.Params>();
				
				for(int i = 0; i < rankingListCount; ++i)
				{
					LeagueControl.RewardRanking reward_ranking = rankingList[i];
					if(reward_ranking != null)
					{
						RankingItem.Params rankingItemParam = new RankingItem.Params();
						// The player's own row is always tagged My, even inside a band. Otherwise
						// the first Promote indices get Promote and the last Degrade indices get
						// Degrade. For example, with 10 rows, Promote 3 and Degrade 2, indices 0–2
						// are Promote, 8–9 are Degrade and 3–7 are None. Promote is checked first,
						// so where the bands overlap a row gets Promote.
						if(reward_ranking.IsMe == true)
							rankingItemParam = ViewControl.GetRankingItemViewData(reward_ranking, RankingItem.TYPE.My, null, false);
						else if(i < LeagueControl.Promote)
							rankingItemParam = ViewControl.GetRankingItemViewData(reward_ranking, RankingItem.TYPE.Promote, null, false);
						else if(rankingListCount - LeagueControl.Degrade <= i)
							rankingItemParam = ViewControl.GetRankingItemViewData(reward_ranking, RankingItem.TYPE.Degrade, null, false);
						else
							rankingItemParam = ViewControl.GetRankingItemViewData(reward_ranking, RankingItem.TYPE.None, null, false);
						
						popParam.itemParams.Add(rankingItemParam);
					}
				}
				
				// Closing the ranking popup with any button moves on to the result step.
				ViewControl.OpenPopup("Custom/Popup_League_Ranking", popParam, (Popup pop, Popup.Result btn)=>
				                      {
					OpenResultPopup(reward);
				}, null);
			});
		}
		
		/// <summary>
		/// Preloads only the player's profile texture. It then shows the result popup only when the
		/// league class changed, and otherwise goes straight to the receipt.
		/// </summary>
		void OpenResultPopup(LeagueControl.Reward reward)
		{
			WWWFile.DownloadPath profilePath = ViewControl.ToProfilePath(reward.MyRanking.ProfileCode);
			List<WWWFile.DownloadPath> profilePathList = new List<WWWFile.DownloadPath>();
			profilePathList.Add(profilePath);
			
			LoadingIndicator.Active();
			AssetControl.PreloadTexture(profilePathList, ()=>
			{
				LoadingIndicator.Complete();
				
				if(reward.LeagueClass != reward.UpdateClass)
				{
					LeagueResultPopup.Params popParam 		= new LeagueResultPopup.Params();
					popParam.icon 							= LocaleControl.GetString(100301001);
					popParam.title 							= LocaleControl.GetString(30112001);
					popParam.btnOkText 						= LocaleControl.GetString(100304001);
					popParam.profilePath					= profilePath;
					popParam.nickname						= reward.MyRanking.Name;
					// The shown rank is one higher than the stored rank; for example, a stored 0
					// displays as 1.
					popParam.rank							= reward.MyRanking.Rank + 1;
					// A larger class value counts as promotion and a smaller one as relegation.
					popParam.isPromote						= (reward.LeagueClass < reward.UpdateClass);
					
					// If no weekly info row exists for a class, that side's trophy and name fields
					// keep their default values.
					LeagueWeeklyInfoData leagueCurInfo = Storage<short, LeagueWeeklyInfoData>.Find((short)reward.LeagueClass);
					if(leagueCurInfo != null)
					{
						popParam.leagueTrophyIndex			= (int)reward.LeagueClass;
						popParam.useLeagueTrophyLight		= 12 <= (int)reward.LeagueClass;					
						popParam.leagueClassName			= LocaleControl.GetString(leagueCurInfo.className);					
					}
					
					LeagueWeeklyInfoData leagueUpdateInfo = Storage<short, LeagueWeeklyInfoData>.Find((short)reward.UpdateClass);
					if(leagueUpdateInfo != null)
					{
						popParam.updateTrophyIndex			= (int)reward.UpdateClass;
						popParam.useUpdateTrophyLight		= 12 <= (int)reward.UpdateClass;
						popParam.updateClassName			= LocaleControl.GetString(leagueUpdateInfo.className);
					}
					
					
					ViewControl.OpenPopup("Custom/Popup_League_Result", popParam, (Popup pop, Popup.Result btn)=>
					                      {
						OpenRewardReceiptPopup(reward);
					}, null);
				}
				else
				{
					OpenRewardReceiptPopup(reward);
				}
			});
		}
		
		void OpenRewardReceiptPopup(LeagueControl.Reward reward)
		{
			// The provide list is cleared first, so this receipt starts empty and holds only the
			// league reward list.
			ProvideControl.Clear();
			
			ProvideControl.AddRewards(reward.ProvideList, string.Empty);
			
			string title 	= LocaleControl.GetString(121201001);
			string message	= LocaleControl.GetString(121202001);
			string btnText	= LocaleControl.GetString(121204001);
			
			ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.All, 
			                                                  title, 
			                                                  message, 
			                                                  btnText,
			                                                  null,
			                                                  false));
			// Closing the receipt refreshes the rank, which is the shared final step of every
			// handled path.
			ProvideControl.Open((use)=>
			{
				RequestLeagueGetRank();
			}, string.Empty);
		}
		
		void RequestLeagueGetRank()
		{
			// The leader card is cleared before the rank request is sent, whatever its result
			// turns out to be.
			UserControl.Me.leaderCard = null;
			LoadingIndicator.Active();
			LeagueControl.GetRank((result)=>
			{
				LoadingIndicator.Complete();
				
				// Only Ok completes; any other result leaves the caller's callback unfired.
				switch(result)
				{
				case API_RESULT.Ok:
					{
						Complete();
					}
					break;
				}
			});
		}
		
		/// <summary>
		/// Shows a one-button notice. The continuation runs on whichever button closes it, and a
		/// null continuation is allowed.
		/// </summary>
		void OpenNotReardTimingPopup(System.Action callback)
		{
			Popup.Params popParam = new Popup.Params();
			popParam.icon = LocaleControl.GetString(121211001);
			popParam.title = LocaleControl.GetString(121212001);
			popParam.message = LocaleControl.GetString(121213001);
			popParam.btnOkText = LocaleControl.GetString(121214001);
			
			ViewControl.OpenPopup("System/Popup_Notice_1Btn", popParam, (Popup pop, Popup.Result btn)=>
			                      {
				if(callback != null)
					callback();
			}, null);
		}
		
		void OpenHaveRewardPopup(System.Action callback)
		{
			Popup.Params popParam = new Popup.Params();
			popParam.icon = LocaleControl.GetString(121231001);
			popParam.title = LocaleControl.GetString(121232001);
			popParam.message = LocaleControl.GetString(121233001);
			popParam.btnOkText = LocaleControl.GetString(121234001);
			
			ViewControl.OpenPopup("System/Popup_Notice_1Btn", popParam, (Popup pop, Popup.Result btn)=>
			                      {
				if(callback != null)
					callback();
			}, null);
		}		
	}
}
