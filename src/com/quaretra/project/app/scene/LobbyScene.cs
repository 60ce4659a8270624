/*
 * Runs the lobby: opening the scene starts a chain of intro steps, and the lobby view is only
 * shown once that chain finishes. Most steps record a STATE and open an assist or popup, and that
 * popup's completion callback starts the next step. The order is headphone notice, tutorial,
 * message fetch, league and superstar rewards, attendance, update notice, special store, comeback
 * attendance and help, then leaderboard and news setup, then texture preloading. OnOpen binds view
 * events and four broadcast channels, and OnClose removes them. Once the view is visible, its
 * buttons play a select sound, log tracking, and either open popups or switch scenes through
 * SetStateOpenScene.
 */
using Ext.Unity3D.Cdn;
using Ext.String;
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.control.contents.model;
using com.quaretra.project.client;
using com.quaretra.project.client.command;
using com.quaretra.project.client.model;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.scene
{
	public class LobbyScene : Scene
	{
		//====================================================
		public enum STATE
		{
			/// <summary>
			/// SetState records the current intro step with these values. The flow reaches them as
			/// TakeHeadphone, Tutorial, Message, LeagueReward, Attendance, UpdateNotice,
			/// SpecialStore, ComebackUser, Help, LoadingData and Wait, so declaration order is not
			/// run order.
			/// </summary>
			TakeHeadphone,
			Tutorial,
			Message,
			LeagueReward,
			Attendance,
			SpecialStore,
			UpdateNotice,
			ComebackUser,
			Help,
			LoadingData,
			Wait,
			WaitDone,
		}

		//====================================================
		private LobbyView sceneView;
		/// <summary>
		/// True only while the league toggle is animating, and a missing toggle counts as unlocked;
		/// OnNewsItem uses this to ignore taps during the animation.
		/// </summary>
		protected override bool IsLocked { get { return sceneView.LeagueView.ToggleButton != null && sceneView.LeagueView.ToggleButton.IsMoving; } }

		//====================================================
		protected override void OnOpen()
		{
			Capabilities.Add("topView", null);
			BgmPlayer.PlaySingle(AssetControl.BGM_MAIN, true, 0.7f, true, true);
			// These four subscriptions are removed one for one in OnClose, so the handlers, which
			// all touch sceneView, stop firing once the scene is closed.
			Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.news.update", OnUpdateNews);
			Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.nickname", OnUpdateRanking);
			Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.profile", OnUpdateRanking);
			Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.league", OnUpdateLeague);

			//--------------------------------------------------
			sceneView = (LobbyView)SceneViewComponent;

			// Most handlers ignore evt and arg; only the ranking and news rows below use arg.
			sceneView.BindEvent<LobbyView.EVENT>(LobbyView.EVENT.Ready, (evt, arg) => { OnReady(); });
			sceneView.BindEvent<LobbyView.EVENT>(LobbyView.EVENT.Inventory, (evt, arg) => { OnInventory(); });
			sceneView.BindEvent<LobbyView.EVENT>(LobbyView.EVENT.CardBook, (evt, arg) => { OnCardBook(); });
			sceneView.BindEvent<LobbyView.EVENT>(LobbyView.EVENT.Store, (evt, arg) => { OnStore(); });
			sceneView.BindEvent<LobbyView.EVENT>(LobbyView.EVENT.Message, (evt, arg) => { OnMessage(); });
			sceneView.BindEvent<LobbyView.EVENT>(LobbyView.EVENT.StarLeagueInfo, (evt, arg) => { OnStarLeagueInfo(); });
			sceneView.BindEvent<LobbyView.EVENT>(LobbyView.EVENT.StarRewardInfo, (evt, arg) => { OnStarRewardInfo(); });

			// The row's GameObject is passed as arg, and OnRankingItem and OnNewsItem read its
			// name as a list index.
			sceneView.LeagueView.BindEvent<LobbyLeagueView.EVENT>(LobbyLeagueView.EVENT.Item, (evt, arg) => { OnRankingItem((GameObject)arg); });
			sceneView.NewsView.BindEvent<LobbyNewsView.EVENT>(LobbyNewsView.EVENT.Item, (evt, arg) => { OnNewsItem((GameObject)arg); });

			sceneView.MoreView.BindEvent<LobbyMoreView.EVENT>(LobbyMoreView.EVENT.More, (evt, arg) => { SoundFx.Play(AssetControl.SOUND_SELECT); });
			sceneView.MoreView.BindEvent<LobbyMoreView.EVENT>(LobbyMoreView.EVENT.Help, (evt, arg) => { OnHelp(); });
			sceneView.MoreView.BindEvent<LobbyMoreView.EVENT>(LobbyMoreView.EVENT.Attendance, (evt, arg) => { OnAttendance(); });
			sceneView.MoreView.BindEvent<LobbyMoreView.EVENT>(LobbyMoreView.EVENT.UpdateNotice, (evt, arg) => { OnUpdateNotice(); });

			// The new marks are set once here; after that OnUpdate only switches them on, and only
			// OnMessage switches the message mark off.
			sceneView.CardBookNewMark.gameObject.SetActive(CardBookControl.IsNewMark);
			sceneView.MessageNewMark.gameObject.SetActive(MessageControl.IsNewMark);

			sceneView.BtnReady.Text = LocaleControl.GetString(30103001);

			// The callback reads the league mode each time the view invokes it, so superstar mode
			// overrides every base color without the view knowing about leagues.
			sceneView.SetColorCallback((image, baseColor, index) =>
				{
					if (GameControl.IsSuperstarLeague)
					{
						image.color = ViewControl.SUPERSTAR_LEAGUE_COLOR;
					}
					else
					{
						image.color = baseColor;
					}
				});

			//--------------------------------------------------
			LoadingIndicator.Complete();
			Fade.Close();
			// The lobby stays hidden through the whole intro chain; SetStateWaitDone is what shows
			// it.
			sceneView.Hide();

			SetStateTakeHeadphone();
		}
		protected override void OnClose()
		{
			// Clearing the toggle callback keeps a late toggle change from calling ChangeMode, and
			// through it SetRank, on a closed scene.
			if (sceneView.LeagueView.ToggleButton != null) { sceneView.LeagueView.ToggleButton.onValueChanged = null; }

			SceneControl.IsUpdateGC = true;

			// These assists may still be open if the scene closes partway through the intro chain
			// or after a button press.
			TakeHeadphoneAssist.Close();
			TutorialAssist.Close();
			LeagueRewardAssist.Close();
			AttendanceAssist.Close();
			UpdateNoticeAssist.Close();
			ComebackAttendanceAssist.Close();
			HelpAssist.Close();
			MessageAssist.Close();

			sceneView.RemoveEvent<LobbyView.EVENT>(LobbyView.EVENT.Ready);
			sceneView.RemoveEvent<LobbyView.EVENT>(LobbyView.EVENT.Inventory);
			sceneView.RemoveEvent<LobbyView.EVENT>(LobbyView.EVENT.CardBook);
			sceneView.RemoveEvent<LobbyView.EVENT>(LobbyView.EVENT.Store);
			sceneView.RemoveEvent<LobbyView.EVENT>(LobbyView.EVENT.Message);
			sceneView.RemoveEvent<LobbyView.EVENT>(LobbyView.EVENT.StarLeagueInfo);
			sceneView.RemoveEvent<LobbyView.EVENT>(LobbyView.EVENT.StarRewardInfo);
			sceneView.LeagueView.RemoveEvent<LobbyLeagueView.EVENT>(LobbyLeagueView.EVENT.Item);
			sceneView.NewsView.RemoveEvent<LobbyNewsView.EVENT>(LobbyNewsView.EVENT.Item);
			sceneView.MoreView.RemoveEvent<LobbyMoreView.EVENT>(LobbyMoreView.EVENT.More);
			sceneView.MoreView.RemoveEvent<LobbyMoreView.EVENT>(LobbyMoreView.EVENT.Help);
			sceneView.MoreView.RemoveEvent<LobbyMoreView.EVENT>(LobbyMoreView.EVENT.Attendance);

			Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.news.update", OnUpdateNews);
			Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.nickname", OnUpdateRanking);
			Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.profile", OnUpdateRanking);
			Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.league", OnUpdateLeague);
		}
		protected override void OnBack()
		{
			// Back in the lobby asks about exiting instead of going to another scene.
			ViewControl.OpenExitPopup();
		}
		protected override void OnUpdate()
		{
			// Marks are only switched on here, never off, so a mark cleared elsewhere stays off
			// until its flag becomes true again.
			if (CardBookControl.IsNewMark && !sceneView.CardBookNewMark.gameObject.activeSelf)
			{
				sceneView.CardBookNewMark.gameObject.SetActive(true);
			}
			if (MessageControl.IsNewMark && !sceneView.MessageNewMark.gameObject.activeSelf)
			{
				sceneView.MessageNewMark.gameObject.SetActive(true);
			}

			DateTime currentTime = TimeControl.CurrentTime;
			// The countdown is only refreshed before EndTime, so after the league ends the last
			// value shown stays. For example, EndTime 10:00:00 and current time 09:58:30 pass a
			// span of 1 minute 30 seconds.
			if (currentTime < LeagueControl.EndTime)
			{
				TimeSpan timeSpan = LeagueControl.EndTime - currentTime;
				sceneView.LeagueView.UpdateRemainingTime(timeSpan);
			}
		}

		//====================================================
		// flow control

		//--------------------------------------------------
		private void SetStateTakeHeadphone()
		{
			SetState(STATE.TakeHeadphone);

			DateTime currentTime = TimeControl.CurrentTime;
			// The headphone notice shows when returning from a result, or from the title when no
			// league reward is due at this moment; otherwise the step is skipped.
			if (ViewControl.IsEscapeResult || (ViewControl.IsEscapeTitle && !LeagueControl.IsReward(currentTime)))
			{
				TakeHeadphoneAssist.Open(() =>
				{
					SetStateTutorial();
				});
			}
			else
			{
				SetStateTutorial();
			}
		}

		private void SetStateTutorial()
		{
			SetState(STATE.Tutorial);
			// A true isReset leaves the chain entirely and reopens the Title scene; only false
			// continues to messages.
			TutorialAssist.Open((bool isReset) =>
				{
					if (isReset)
					{
						SceneControl.OpenScene(SceneControl.SCENE_TYPE.Title);
					}
					else
					{
						SetStateMessage();
					}
				});
		}

		private void SetStateMessage()
		{
			SetState(STATE.Message);

			LoadingIndicator.Active();

			// The result is ignored: the indicator is completed and the flow moves on whether or
			// not the message list loaded.
			MessageControl.GetMessageList(true, (API_RESULT result) =>
				{
					LoadingIndicator.Complete();

					SetStateLeagueReward();
				});
		}

		private void SetStateLeagueReward()
		{
			SetState(STATE.LeagueReward);

			// On relogin every reward, attendance, notice and help step is skipped, and the flow
			// goes straight to building the lobby data.
			if (ViewControl.IsRelogin)
			{
				SetStateLoadingData();
			}
			else
			{
				LeagueRewardAssist.Open(() =>
					{
						// The superstar rank is refetched only when the cached one has expired. An
						// Ok fetch, or a still-valid cache, continues to the superstar reward
						// check, while any other result goes straight to attendance.
						if (SuperstarLeagueControl.Rank.IsExpired())
						{
							SuperstarLeagueControl.GetRank((API_RESULT result) =>
								{
									switch (result)
									{
										case API_RESULT.Ok:
											SetStateStarLeagueReward();
											break;

										case API_RESULT.Except:
										default:
											SetStateAttendance();
											break;
									}
								});
						}
						else
						{
							SetStateStarLeagueReward();
						}
					});
			}
		}


		private void SetStateStarLeagueReward()
		{
			// Neither this step nor SetStateStarReward calls SetState, so State still reads
			// LeagueReward while they run.
			if (SuperstarLeagueControl.Rank.IsReceivedReward)
			{
				SetStateStarReward();
			}
			else
			{
				SetStateAttendance();
			}
		}

		private void SetStateStarReward()
		{
			// An Ok result leads to the ranking popup, then the receipt popup, then attendance;
			// any other result skips both popups.
			SuperstarLeagueControl.GetReward((API_RESULT result, SuperstarLeagueControl.RewardData reward) =>
				{
					switch (result)
					{
						case API_RESULT.Ok:
							OpenStarLeagueWeeklyRanking(reward);
							break;

						case API_RESULT.Except:
						default:
							SetStateAttendance();
							break;
					}
				});
		}

		private void SetStateAttendance()
		{
			SetState(STATE.Attendance);

			AttendanceAssist.Open(false, () =>
				{
					SetStateUpdateNotice();
				});
		}

		private void SetOwnProfile()
		{
			//판매중인 프로필 사진 목록 요청
			Account.getBuyProfileImage((Client.NetworkHandler handle, List<int> list) => { });
		}

		private void SetStateUpdateNotice()
		{
			SetState(STATE.UpdateNotice);

			// ShowCount grows only when the notice callback reports isOk, but the flow continues
			// to the special store either way.
			UpdateNoticeAssist.Open(ViewControl.IsEscapeTitle, (bool isOk) =>
				{
					if (isOk)
					{
						UpdateNoticeControl.ShowCount++;
					}
					SetStateSpecialStore();
				});
		}

		private void SetStateSpecialStore()
		{
			SetState(STATE.SpecialStore);

			// Counts a lobby entry before the store assist opens.
			SpecialStoreControl.Increase(PrintSight.LOBBY, ActionType.ENTRY);

			SpecialStoreAssist.Open(() =>
				{
					SetStateComebackAttendance();
				},
				false);
		}

		private void SetStateComebackAttendance()
		{
			SetState(STATE.ComebackUser);

			ComebackAttendanceAssist.Open(() =>
				{
					SetStateHelp();
				});
		}

		private void SetStateHelp()
		{
			SetState(STATE.Help);

			TrackingControl.FirstTimeExperience("HelpLobby");

			// SetRank repeats this same choice of help state when it runs.
			HelpControl.STATE helpState = (GameControl.IsSuperstarLeague == true) ? HelpControl.STATE.LobbySuperstar : HelpControl.STATE.Lobby;

			HelpAssist.Open(helpState, () =>
				{
					SetStateLoadingData();
				});
		}

		private void SetStateLoadingData()
		{
			SetState(STATE.LoadingData);

			//--------------------------------------------------
			if (sceneView.LeagueView.ToggleButton != null)
			{
				// Toggle on means weekly and off means superstar. Assigning onValueChanged
				// replaces any earlier callback, so reaching this step again does not stack
				// handlers.
				bool onOff = (GameControl.LeagueMode == GameControl.LEAGUE_TYPE.Weekly);
				sceneView.LeagueView.ToggleButton.Setup(onOff, string.Empty, string.Empty);
				sceneView.LeagueView.ToggleButton.onValueChanged = (isOn) =>
					{
						if (isOn)
						{
							ChangeMode(GameControl.LEAGUE_TYPE.Weekly);
						}
						else
						{
							ChangeMode(GameControl.LEAGUE_TYPE.Superstar);
						}
					};
			}

			// Both calls must come before SetStateWait, which reads the scroller's visible index
			// range and the news display list that these calls fill.
			SetRank();

			OnUpdateNews(null);

			//--------------------------------------------------
			SetStateWait();
		}

		private void SetStateWait()
		{
			SetState(STATE.Wait);

			List<WWWFile.DownloadPath> preload = new List<WWWFile.DownloadPath>();
			// With an empty ranking list the scroller bounds are not read at all, and only news
			// images get preloaded.
			if (0 < LeagueControl.RankingList.Count)
			{
				int minBoundIndex = sceneView.LeagueView.Scroller.StartDataIndex;
				int maxBoundIndex = sceneView.LeagueView.Scroller.EndDataIndex;
				int numberOfCells = sceneView.LeagueView.Scroller.NumberOfCells;

				//--------------------------------------------------
				int i = minBoundIndex;
				// Walks the visible ranking rows from StartDataIndex, wrapping modulo
				// NumberOfCells and stopping before EndDataIndex. With start 8, end 2 and 10 cells
				// it visits 8, 9, 0 and 1. When start equals end, it visits every cell once.
				while (true)
				{
					LeagueControl.WeeklyRanking data = LeagueControl.RankingList[i];
					if (data != null)
					{
						data.ExtractPath(preload);
					}

					i++;
					i = (numberOfCells != 0) ? (i % numberOfCells) : 0;

					if (i == maxBoundIndex)
					{
						break;
					}
				}
			}
			for (int i = 0; i < NewsControl.DisplayList.Count; i++)
			{
				NewsControl.Data data = NewsControl.DisplayList[i];
				if (data != null)
				{
					AssetControl.AddPathSafe(preload, data.ImagePath);
				}
			}

			//--------------------------------------------------
			LoadingIndicator.Active();
			// The view is shown only after every collected texture has been preloaded, so the
			// first frame of the lobby already has its images.
			AssetControl.PreloadTexture(preload,
				() =>
				{
					LoadingIndicator.Complete();
					SetStateWaitDone();
				});
		}

		private void SetStateWaitDone()
		{
			// These flags are cleared only after the chain completes, so the headphone notice, the
			// relogin shortcut and the title flag passed to the update notice apply to this entry
			// alone.
			ViewControl.IsEscapeTitle = false;
			ViewControl.IsEscapeResult = false;
			ViewControl.IsRelogin = false;
			// Fills the league header before the view first appears.
			OnUpdateLeague(null);
			sceneView.Show();
		}

		private void OpenStarLeagueWeeklyRanking(SuperstarLeagueControl.RewardData reward)
		{
			List<WWWFile.DownloadPath> preload = new List<WWWFile.DownloadPath>();

			//--------------------------------------------------
			LoadingIndicator.Complete();

			StarLeagueRankingPopup.Params param = new StarLeagueRankingPopup.Params();
			param.icon = LocaleControl.GetString(21700047);
			param.title = LocaleControl.GetString(21700051);
			param.btnOkText = LocaleControl.GetString(21700052);
			param.itemParams = ViewControl.GetStarRankingItemData(reward);

			// The button result is ignored; whatever the player presses, the receipt popup
			// follows.
			ViewControl.OpenPopup("Custom/Popup_StarLeague_Ranking", param, (Popup pop, Popup.Result btn) =>
				{
					OpenStarRewardReceiptPopup(reward);
				});
		}

		private void OpenStarRewardReceiptPopup(SuperstarLeagueControl.RewardData reward)
		{
			// Clearing first keeps rewards queued by an earlier provide out of this receipt.
			// Rewards and params must be added before Open, and the callback continues to
			// attendance regardless of use.
			ProvideControl.Clear();
			string leagueIcon = LocaleControl.GetString(21700047);
			string message = LocaleControl.GetString(21700048);
			string btnOkText = LocaleControl.GetString(21700049);
			ProvideControl.AddRewards(reward.RewardList, string.Empty);
			ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.All, leagueIcon, message, btnOkText, null, false));
			ProvideControl.Open((bool use) =>
				{
					SetStateAttendance();
				}, string.Empty);
		}

		private void SetRank()
		{
			BackgroundVideo.Open((int)ViewControl.GetMovieType(SceneControl.SCENE_TYPE.Lobby), true);

			// This scene is subscribed to this channel, so the notify also runs OnUpdateLeague and
			// refreshes the league header whenever the leaderboard is rebuilt.
			Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.league", null);

			// 리더보드 튜토리얼 추가
			HelpControl.STATE helpState = GameControl.IsSuperstarLeague ? HelpControl.STATE.LobbySuperstar : HelpControl.STATE.Lobby;
			// Runs on every SetRank, including mode changes through ChangeMode, and it passes an
			// empty completion callback so nothing follows it.
			HelpAssist.Open(helpState, () => { });

			// Clearing before SetData keeps rows built for the other league mode from being
			// reused.
			sceneView.LeagueView.Scroller.ClearAll();

			if (GameControl.IsSuperstarLeague)
			{
				// Rank is zero based, and a negative value means unranked and is shown as "-". For
				// example, Rank 1233 with Rate 12.345 displays rank 1234 followed by "(12.3%)" in
				// the smaller size.
				if (0 <= SuperstarLeagueControl.Rank.Rank)
				{
					string rankStr = (SuperstarLeagueControl.Rank.Rank + 1).ToCommaSeparatedStringL(3);
					string text = string.Format("{0}<size=19> ({1:F1}%)</size>", rankStr, SuperstarLeagueControl.Rank.Rate);
					sceneView.LeagueView.LeagueStarClass.Ranking.text = text;
				}
				else
				{
					sceneView.LeagueView.LeagueStarClass.Ranking.text = "-";
				}

				sceneView.LeagueView.SetData(SuperstarLeagueControl.Rank.RankArray.Length,
					(view, index) =>
					{
						// GetRanking can return null, and the row then gets null view data. The
						// row at SlotMe is styled as the player.
						Ranking ranking = SuperstarLeagueControl.Rank.GetRanking(index);
						if (ranking != null)
						{
							RankingItem.TYPE rankingType = (index == SuperstarLeagueControl.Rank.SlotMe) ? RankingItem.TYPE.Player : RankingItem.TYPE.Normal;
							return ViewControl.GetRankingItemViewData(ranking, rankingType, view.GetParam(), true);
						}

						return null;
					});
			}
			else
			{
				sceneView.LeagueView.SetData(LeagueControl.RankingList.Count,
					(view, index) =>
					{
						// In weekly mode the player's row is found through each entry's IsMe flag
						// instead of a slot index.
						RankingItem.TYPE rankingType = (LeagueControl.RankingList[index].IsMe) ? RankingItem.TYPE.Player : RankingItem.TYPE.Normal;
						return ViewControl.GetRankingItemViewData(LeagueControl.RankingList[index], rankingType, view.GetParam(), true);
					});
			}

			sceneView.Refresh();
		}

		private void ChangeMode(GameControl.LEAGUE_TYPE leagueMode)
		{
			// The mode is stored on GameControl before SetRank rebuilds the leaderboard from it.
			GameControl.LeagueMode = leagueMode;
			SoundFx.Play(AssetControl.SOUND_SELECT);

			SetRank();
		}

		//====================================================
		//사용자 랭킹
		private void OnRankingItem(GameObject go)
		{
			// Any parse or lookup failure is caught and logged, so a bad row name cannot break the
			// lobby.
			try
			{
				if (go != null)
				{
					// In superstar mode ranking taps do nothing.
					if (GameControl.IsSuperstarLeague == true)
					{
						return;
					}

					// The row's GameObject name holds its index, so a row named "12" looks up
					// LeagueControl.Find(12).
					int index = int.Parse(go.name);

					Ranking param = null;
					if (GameControl.IsSuperstarLeague)
					{
						param = SuperstarLeagueControl.Rank.GetRanking(index);
					}
					else
					{
						param = LeagueControl.Find(index);
					}
					// Rows whose user ObjectID is -1 open nothing. The player's own row opens the
					// Player info type, and other rows open the LeagueRanking type.
					if (param != null && param.User.ObjectID != -1)
					{
						SoundFx.Play(AssetControl.SOUND_SELECT);

						TrackingControl.Retention("Lobby_WeeklyRanking");
						if (param.IsMe)
						{
							InfoAssist.Open(param, InfoPopup.TYPE.Player);
						}
						else
						{
							InfoAssist.Open(param, InfoPopup.TYPE.LeagueRanking);
						}
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}

		//공지
		private void OnNewsItem(GameObject go)
		{
			// News taps are ignored while the league toggle animates.
			if (IsLocked)
			{
				return;
			}

			try
			{
				if (go != null)
				{
					SoundFx.Play(AssetControl.SOUND_SELECT);

					// Indexes DisplayList directly; a name that is not a number or is out of range
					// lands in the catch.
					int index = int.Parse(go.name);
					NewsControl.Data news = NewsControl.DisplayList[index];
					if (news != null)
					{
						Uri uri = null;
						// A news item's ExtraUri takes precedence, and Uri is used only when it is
						// null.
						if (news.ExtraUri != null)
						{
							uri = news.ExtraUri;
						}
						else
						{
							uri = news.Uri;
						}

						TrackingControl.Retention("Lobby_News");
						UriExecuteControl.OpenUri(uri);
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}

		//인벤토리
		private void OnInventory()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			TrackingControl.Retention("Lobby_Inventory");

			// The indicator is activated before the scene switch starts; this handler does not
			// complete it.
			LoadingIndicator.Active();

			SetStateOpenScene(SceneControl.SCENE_TYPE.Inventory, null, null);
		}

		//카드북
		private void OnCardBook()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			// Pointing SharedInfo at MyInfo makes the card book open on the player's own
			// collection.
			CardBookControl.SharedInfo = CardBookControl.MyInfo;

			TrackingControl.TrackEvent("04_flow", "cardBook", "lobby", null, "quantity", 1, null, 0, null, 0);
			TrackingControl.Retention("Lobby_CardBook");

			LoadingIndicator.Active();

			SetStateOpenScene(SceneControl.SCENE_TYPE.CardBook, null, null);
		}

		//상점
		private void OnStore()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			// The display list is refreshed before the count check. A non-empty recommendation
			// list opens the Recommend tab, and an empty one falls back to the Diamond tab.
			RecommendStoreControl.UpdateDisplayList();
			if (0 < RecommendStoreControl.DisplayList.Count)
			{
				TrackingControl.TrackEvent("04_flow", "shopRecommend", "lobby", null, "quantity", 1, null, 0, null, 0);
				TrackingControl.Retention("Lobby_Shop");
				StoreAssist.Open(StorePopup.TYPE.Recommend);
			}
			else
			{
				TrackingControl.TrackEvent("04_flow", "shopDiamond", "lobby", null, "quantity", 1, null, 0, null, 0);
				TrackingControl.Retention("Lobby_Shop");
				StoreAssist.Open(StorePopup.TYPE.Diamond);
			}
		}

		//메시지
		private void OnMessage()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			TrackingControl.Retention("Lobby_Message");

			// Closing the message popup clears the new flag and hides the badge, whatever the
			// result.
			MessageAssist.Open((Popup pop, Popup.Result result) =>
				{
					MessageControl.IsNewMark = false;
					if (sceneView != null)
					{
						sceneView.MessageNewMark.gameObject.SetActive(false);
					}
				});
		}

		//도움말
		private void OnHelp()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			TrackingControl.Retention("Lobby_Help");

			LoadingIndicator.Active();

			SetStateOpenScene(SceneControl.SCENE_TYPE.Help, null, null);
		}

		//출석체크
		private void OnAttendance()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			TrackingControl.Retention("Lobby_Attendance");

			// The button passes true here, while the intro flow passes false to the same assist.
			AttendanceAssist.Open(true);
		}

		private void OnUpdateNotice()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			TrackingControl.Retention("Lobby_PopupNotice");

			// As with attendance, the button passes true while the intro flow passes
			// IsEscapeTitle.
			UpdateNoticeAssist.Open(true);
		}

		private void OnReady()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			TrackingControl.FirstTimeExperience("SelectMusic");
			TrackingControl.Retention("Lobby_Ready");

			LoadingIndicator.Active();

			// The league mode decides which music selection scene Ready leads to.
			if (GameControl.IsSuperstarLeague)
			{
				SetStateOpenScene(SceneControl.SCENE_TYPE.SelectMusicStar, null, null);
			}
			else
			{
				SetStateOpenScene(SceneControl.SCENE_TYPE.SelectMusic, null, null);
			}
		}

		private void OnUpdateNews(object[] args)
		{
			NewsControl.UpdateDisplayList();

			int count = NewsControl.DisplayList.Count;
			List<WWWFile.DownloadPath> pathList = new List<WWWFile.DownloadPath>();
			// Null entries are skipped, so the path list can be shorter than DisplayList.
			for (int i = 0; i < count; i++)
			{
				NewsControl.Data data = NewsControl.DisplayList[i];
				if (data != null)
				{
					pathList.Add(data.ImagePath);
				}
			}
			sceneView.NewsView.SetNews(pathList, NewsControl.RefreshTime);
			// Each call replaces the previous page callback instead of adding another.
			sceneView.NewsView.PageJumpComplete = (pageIndex) =>
				{
					SoundFx.Play(AssetControl.SOUND_SLIDEGROUPLIST);
				};
		}

		private void OnUpdateRanking(object[] args)
		{
			// Nickname and profile changes only need a redraw, with no data rebuild.
			sceneView.Refresh();
		}

		private void OnUpdateLeague(object[] args)
		{
			sceneView.LeagueView.LeagueClass.Index = (int)LeagueControl.LeagueClass;
			// UseLight compares enum order, so SuperMaster and every class declared after it get
			// the light.
			sceneView.LeagueView.LeagueClass.UseLight = (int)GameControl.LEAGUE_CLASS_TYPE.SuperMaster <= (int)LeagueControl.LeagueClass;
			sceneView.LeagueView.LeagueClass.ClassName = LeagueControl.ClassName;
			sceneView.LeagueView.Header = LocaleControl.GetString(30203002);
		}

		private void OnStarLeagueInfo()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			var param = new Popup.Params();
			param.icon = LocaleControl.GetString(21700034);
			param.title = LocaleControl.GetString(21700040);
			param.message = LocaleControl.GetString(21700041);
			param.btnOkText = LocaleControl.GetString(21700042);

			// The lobby is hidden while the notice is open and shown again in the callback,
			// whether or not it was confirmed.
			sceneView.Hide();
			ViewControl.OpenNoticePopup(param, (isOk) =>
				{
					sceneView.Show();
				});
		}

		private void OnStarRewardInfo()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			sceneView.Hide();
			// The same hide-then-show pattern as the info popup, with the answer ignored.
			StarLeagueRewardAssist.Open((isOk) =>
				{
					sceneView.Show();
				});
		}
	}
}
