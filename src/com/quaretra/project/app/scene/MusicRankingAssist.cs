/*
 * Shows the ranking popup for the currently selected music. Open reuses one static instance and
 * calls Start, which loads the full rank data. When the load returns within the same scene
 * generation, Start refreshes the world-record and personal-record panels of the select-music
 * view. It then preloads every ranker's profile texture and opens the ranking popup. The loaded
 * rank data stays in a field so the row click handler can map a clicked row back to its ranking
 * entry. The callback given to Open runs when the ranking popup closes.
 */
using Ext.Unity3D.Cdn;
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.control.contents.model;
using com.quaretra.project.client;
using com.quaretra.project.client.command;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.asset.custom;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.scene
{
	public class MusicRankingAssist
	{
		public delegate void CompleteCallback();
		CompleteCallback completeCallback;
		MusicRankingControl.Data rankData;
		/// <summary>
		/// Shared instance: Open creates it on first use and Close clears it, so an Open after
		/// Close builds a fresh object.
		/// </summary>
		static MusicRankingAssist Instance = null;
		
		/// <summary>
		/// An Open before Close reuses the existing instance, replacing its stored callback and,
		/// once loaded, its rank data.
		/// </summary>
		public static void Open(CompleteCallback callback=null)
		{
			if (Instance==null) Instance = new MusicRankingAssist();
			Instance.Start(callback);
		}
		
		public static void Close()
		{
			Instance = null;
		}
		
		/// <summary>
		/// Invokes the stored callback at most once, because it clears the callback after calling
		/// it.
		/// </summary>
		void Complete()
		{
			if (completeCallback!=null) completeCallback();
			completeCallback = null;
		}


		/// <summary>
		/// If no music is selected, nothing is loaded, no popup opens and the callback is not
		/// called.
		/// </summary>
		void Start(CompleteCallback callback)
		{
			completeCallback = callback;
			MusicControl.Data musicData = GameControl.SelectedMusic;
			if (musicData!=null)
			{
				// The scene generation is captured so that a result arriving after a scene change
				// is dropped; in that case neither the panels nor the popup are touched.
				int gen = SceneControl.Generation;
				LoadingIndicator.Active();
				MusicRankingControl.LoadRankData(musicData.Code, true, MusicRank.Type.Full, (MusicRankingControl.Data rankData)=>
				{
					LoadingIndicator.Complete();
					if (gen!=SceneControl.Generation) return;

					this.rankData = rankData;
					Record myRecord = GameControl.GetRecord(musicData.Code);
					// A null load result gives a null world ranker, which GetWorldRecordViewData
					// turns into the no-player placeholder with score 0.
					MusicRankingControl.MusicRanking worldRanker = rankData!=null ? rankData.CalcWorldRanker(UserControl.Me, myRecord) : null;
					
					// The panels are refreshed only when the active scene is a SelectMusicScene
					// with a live SelectMusicView. The popup flow continues either way.
					SelectMusicScene scene = SceneControl.SceneInstance as SelectMusicScene;
					if (scene!=null)
					{
						SelectMusicView view = scene.SceneViewComponent as SelectMusicView;
						if (view)
						{
							view.WorldRecordView.Refresh(GetWorldRecordViewData(worldRanker));
							view.MyRecordView.Refresh(GetMyRecordViewData(myRecord));
						}
					}
					
					// Without rank data the panels are still refreshed, but no popup opens and the
					// callback is never called.
					if (rankData==null) return;
					List<WWWFile.DownloadPath> preloadPathArray = new List<WWWFile.DownloadPath>();
					// Collects each ranker's profile image path so avatars are already loaded when
					// the popup shows them.
					foreach (MusicRankingControl.MusicRanking ranking in rankData.List) AssetControl.AddPathSafe(preloadPathArray, ViewControl.ToProfilePath(ranking.ProfileCode));
					
					// 아바타 사진 미리 Preload 하기	
					AssetControl.PreloadTexture(preloadPathArray, ()=>
					{
						LoadingIndicator.Complete();
						MusicRankingPopup.Params p = new MusicRankingPopup.Params();
						p.icon = LocaleControl.GetString(80401001);
						p.title = LocaleControl.GetString(80402001);  // [음악] 랭킹
						p.btnOkText = LocaleControl.GetString(80404001);  //닫기
						p.useBtnX = true;
						p.musicParam = ViewControl.GetAlbumItemViewData(musicData, null);
						List<MusicRankingControl.MusicRanking> rankingList = rankData.List;		
						// The array has one slot per list entry. A null entry leaves a null slot
						// at the same index, so popup rows keep the list's indices, which
						// OnMusicRankingItemClick relies on.
						p.itemParams = new RankingItem.Params[rankingList.Count];
						for (int i=0; i<rankingList.Count; ++i)
						{
							MusicRankingControl.MusicRanking ranking = rankingList[i];
							if (ranking!=null)
							{
								RankingItem.TYPE type = ranking.IsMe ? RankingItem.TYPE.Player : RankingItem.TYPE.Ranker;
								p.itemParams[i] = GetRankingItemData(ranking, type);
							}
						}
						p.itemClickedCallback = OnMusicRankingItemClick;
						// The callback from Open runs for any button result, including the X
						// button.
						ViewControl.OpenPopup("Custom/Popup_Music_Ranking", p, delegate(Popup pop, Popup.Result btn) 
						{
							if (callback!=null) callback();
						});						
					});					
				});
			}
		}


		/// <summary>
		/// The clicked row's GameObject name is parsed as its index into rankData.List; a row named
		/// "3" maps to the fourth entry, and non-numeric names are ignored. The player's own entry
		/// and entries whose user ObjectID is -1 are skipped. While the info popup is open the
		/// ranking popup is hidden. It is shown again afterwards, and closed if the info flow
		/// reports a scene change.
		/// </summary>
		void OnMusicRankingItemClick(MusicRankingPopup musicRankingPopup, GameObject go)
		{
			if (go != null)
			{
				int index = 0;
				if (int.TryParse(go.name, out index))
				{
					MusicRankingControl.MusicRanking ranking = rankData.List[index];
					if (ranking!=null && ranking.IsMe==false && ranking.User.ObjectID!=-1)
					{
						SoundFx.Play(AssetControl.SOUND_SELECT);
						musicRankingPopup.Hide();
						if (ranking.IsMe)
						{
							InfoAssist.Open(ranking, InfoPopup.TYPE.Player, delegate(bool isChangeScene)
							{
								musicRankingPopup.Show();
								if (isChangeScene) musicRankingPopup.Close();
							});
						}
						else
						{
							InfoAssist.Open(ranking, InfoPopup.TYPE.MusicRanking, delegate(bool isChangeScene)
							{
								musicRankingPopup.Show();
								if (isChangeScene) musicRankingPopup.Close();
							});
						}
					}
				}
			}
		}
	
		
 		// --- Data for View ---
		RankingItem.Params GetRankingItemData(Ranking ranking, RankingItem.TYPE type=RankingItem.TYPE.None)
		{
			// Copies rank, emblem, profile image, name, score and small card view data from one
			// ranking into a row parameter set.
			RankingItem.Params p = new RankingItem.Params();
			p.type = type;
			p.rank = ranking.Rank;
			p.emblemPath = ViewControl.ToEmblemPath(ranking.EmblemGroupCode);
			p.profilePath = ViewControl.ToProfilePath(ranking.ProfileCode);
			p.nickname = ranking.Name;
			p.score = ranking.Score;
			p.cardParams = ViewControl.GetSmallCardViewData(ranking.CardItem);			
			return p;
		}

		/// <summary>
		/// A null ranking gives no profile image, the no-player placeholder name and score 0. The
		/// no-record text is set in both cases.
		/// </summary>
		SelectMusicRecordView.Params GetWorldRecordViewData(MusicRankingControl.MusicRanking ranking)
		{
			SelectMusicRecordView.Params p = new SelectMusicRecordView.Params();
			p.isWorldRecord = true;
			string noRecord = LocaleControl.GetString(80303002); // 기록 없음
			if (ranking!=null)
			{
				p.profilePath = ViewControl.ToProfilePath(ranking.ProfileCode);
				p.nickname = ranking.Name;
				p.score = ranking.Score;
				p.noRecord = noRecord;
			}
			else
			{
				p.profilePath = null;
				p.nickname = LocaleControl.GetString(80303001); // 그 누구... (플레이어 없음)
				p.score = 0;
				p.noRecord = noRecord;
			}				
			return p;
		}

		SelectMusicRecordView.Params GetMyRecordViewData(Record record)
		{
			SelectMusicRecordView.Params p = new SelectMusicRecordView.Params();
			p.isWorldRecord = false;
			// Profile and nickname come from the current user only when UserControl.IsOpened.
			// Otherwise the same placeholder name as an empty world record is shown.
			if (UserControl.IsOpened)
			{
				p.profilePath = ViewControl.ToProfilePath(UserControl.ProfileCode);
				p.nickname = UserControl.Nickname;
			}
			else
			{
				p.profilePath = null;
				p.nickname = LocaleControl.GetString(80303001); // 그 누구... (플레이어 없음)
			}							
			
			string noRecord = LocaleControl.GetString(80303002); // 기록 없음
			// Without a saved record for this music, the score shows 0.
			if (record!=null)
			{
				p.score = record.highscore;
				p.noRecord = noRecord;
			}
			else
			{
				p.score = 0;
				p.noRecord = noRecord;
			}
			return p;
		}
	}
}
