/*
 * Drives the top bar and the background video of the game's outer screens. Start calls Open, which
 * binds the top bar buttons, subscribes to account-data and screen-lock broadcast events, hooks
 * popup show and hide, and opens the video texture. OnDestroy calls Close, which undoes those
 * subscriptions. Account-data events make the top bar re-read current values, and each of the five
 * screen-lock events sets or clears its own bit in ScreenLockFlags. UpdateScene decides per scene
 * whether the video and top bar are visible, and GetMovieType picks which video plays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Ext.Unity3D;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.scene;
using com.quaretra.project.client.model.type;
using com.quaretra.project.app.control.to;

namespace com.quaretra.project.app.control
{
	public class TopViewControl : MonoBehaviour
	{
		// ----------------------------------------------------------
		// Constants

		private static readonly string CLASSNAME = typeof(TopViewControl).Name;

		/// <summary>
		/// Each lock source owns a distinct bit, so sources can be set and cleared independently of
		/// each other; OnScreenLocked maps each TunnelEvent id to one of these bits.
		/// </summary>
		private const uint FLAG_SCREEN_LOCK_POPU = 1;
		private const uint FLAG_SCREEN_LOCK_FADE = 2;
		private const uint FLAG_SCREEN_LOCK_LOAD = 4;
		private const uint FLAG_SCREEN_LOCK_WAIT = 8;
		private const uint FLAG_SCREEN_LOCK_SCEN = 16;

		// ----------------------------------------------------------
		// Serialize

		[SerializeField] private TopView topView;

		// ----------------------------------------------------------
		// Property

		public bool IsOpened { get; private set; }

		/// <summary>
		/// Bitwise OR of the lock bits currently held; any nonzero value means the screen counts as
		/// locked.
		/// </summary>
		private uint ScreenLockFlags = 0u;

		// ----------------------------------------------------------
		// Unity-Life

		private void Awake()
		{
		}

		private void Start()
		{
			// Open runs once the component starts, so subscriptions exist only while the component
			// is alive.
			Open();
		}

		private void OnDestroy()
		{
			// Removes the broadcast and popup handlers so that events no longer reach this
			// component after it is destroyed.
			Close();
		}

		// ----------------------------------------------------------
		// Event

		private void OnShowPopupEvent(bool show)
		{
			// Showing a popup hides the current scene, and closing it shows the scene again.
			if (show)
			{
				SceneControl.HideScene();
			}
			else
			{
				SceneControl.ShowScene();
			}
		}

		public void UpdateScene(SceneControl.SCENE_TYPE sceneType)
		{
			// Both are hidden first, so a scene type not listed in the switch ends with neither
			// the top bar nor the video visible.
			topView.Hide();
			BackgroundVideo.Hide();

			ViewControl.MOVIE_TYPE movieType = ViewControl.GetMovieType(sceneType);
			switch (sceneType)
			{
			case SceneControl.SCENE_TYPE.Lobby:
			case SceneControl.SCENE_TYPE.Inventory:
			case SceneControl.SCENE_TYPE.CardBook:
			case SceneControl.SCENE_TYPE.SelectMusic:
			case SceneControl.SCENE_TYPE.SelectMusicStar:
			case SceneControl.SCENE_TYPE.Result:
				BackgroundVideo.Open((int)movieType, true);
				BackgroundVideo.Show();
				topView.Show();
				break;
			case SceneControl.SCENE_TYPE.Title:
			case SceneControl.SCENE_TYPE.Help:
			case SceneControl.SCENE_TYPE.IngameLoading:
				BackgroundVideo.Open((int)movieType, true);
				BackgroundVideo.Show();
				break;
			// Ingame closes the video rather than only hiding it.
			case SceneControl.SCENE_TYPE.Ingame:
				BackgroundVideo.Close();
				break;
			}
		}

		#region colosseum UI Layout Hide & Show

		/// <summary>
		/// Scene Layout 을 보여준다.
		/// </summary>
		public void ShowSceneLayout()
		{
			// While Open's subscriptions are active, this reaches ScreenLock_SceneControl and
			// clears the scene lock bit; HideSceneLayout sends true and sets that bit.
			Ext.Event.BroadcastTunnel<int, bool>.Notify((int)TunnelEvent.SCREEN_LOCK_SCEN, false);

			if (SceneControl.SceneInstance != null)
			{
				var sceneView = SceneControl.SceneInstance.SceneViewComponent;
				if (sceneView)
					sceneView.ShowCanvases();

			Dictionary<string, string> capabilities = SceneControl.SceneInstance.Capabilities;
			if (capabilities != null)
			{
				// The top bar is toggled only when the scene declares a "topView" capability; the
				// entry's value is not read.
				if (capabilities.ContainsKey("topView"))
					topView.Show();
			}
		}
		}

		/// <summary>
		/// Scene Layout 을 숨긴다.
		/// </summary>
		public void HideSceneLayout()
		{
			Ext.Event.BroadcastTunnel<int, bool>.Notify((int)TunnelEvent.SCREEN_LOCK_SCEN, true);

			if (SceneControl.SceneInstance != null)
			{
				var sceneView = SceneControl.SceneInstance.SceneViewComponent;
				if (sceneView)
					sceneView.HideCanvases();

			Dictionary<string, string> capabilities = SceneControl.SceneInstance.Capabilities;
			if (capabilities != null)
			{
				if (capabilities.ContainsKey("topView"))
					topView.Hide();
			}
		}
		}
		#endregion colosseum UI Layout Hide & Show


		// ----------------------------------------------------------
		// Method

		private void Open()
		{
			// Close runs first so that a second Open does not register every handler twice.
			Close();

			IsOpened = true;

			if (topView != null)
			{
				// 버튼 이벤트 연결
				topView.BindEvent(TopView.EVENT.Info, (evt, go) => {
					// Each button plays the select sound first. In the Result scene it then hands
					// over to that scene's menu and stops, so tracking and the store or info popup
					// happen only in other scenes.
					SoundFx.Play(AssetControl.SOUND_SELECT);
					if (QuitResuleScene()) return;
					TrackingControl.Retention("Top_MyInfo");
					InfoAssist.Open(LeagueControl.MyRanking, InfoPopup.TYPE.Player, null);
				});
				topView.BindEvent(TopView.EVENT.Headphone, (evt, go) => {
					SoundFx.Play(AssetControl.SOUND_SELECT);
					if (QuitResuleScene()) return;
					TrackingControl.TrackEvent("04_flow", "shopHeadphone", "topIcon");
					TrackingControl.Retention("Top_Headphone");
					StoreAssist.Open(StorePopup.TYPE.Headphone);
				});
				topView.BindEvent(TopView.EVENT.RhythmPoint, (evt, go) => {
					SoundFx.Play(AssetControl.SOUND_SELECT);
					if (QuitResuleScene()) return;
					TrackingControl.TrackEvent("04_flow", "shopRhythmPoint", "topIcon");
					TrackingControl.Retention("Top_RhythmPoint");
					StoreAssist.Open(StorePopup.TYPE.RhythmPoint);
				});
				topView.BindEvent(TopView.EVENT.Diamond, (evt, go) => {
					SoundFx.Play(AssetControl.SOUND_SELECT);
					if (QuitResuleScene()) return;
					TrackingControl.TrackEvent("04_flow", "shopDiamond", "topIcon");
					TrackingControl.Retention("Top_Diamond");
					StoreAssist.Open(StorePopup.TYPE.Diamond);
				});
				topView.BindEvent(TopView.EVENT.FenmevanCoin, (evt, go) => {
					SoundFx.Play(AssetControl.SOUND_SELECT);
					if (QuitResuleScene()) return;
					TrackingControl.TrackEvent("04_flow", "shopSpecial", "topIcon");
					TrackingControl.Retention("Top_Special");
					StoreAssist.Open(StorePopup.TYPE.FenmevanCoin);
				});

				// The colour callback indexes this array, so the indices the top view passes must
				// stay within its five entries.
				Color[] colors = new Color[]
				{
					ViewControl.SUPERSTAR_LEAGUE_COLOR,
					new Color32(0x05, 0x05, 0x05, 0xCC),
					new Color32(0x0F, 0x0F, 0x0F, 0xCC),
					new Color32(0x19, 0x19, 0x19, 0xCC),
					new Color32(0x23, 0x23, 0x23, 0xCC),
				};
				topView.SetColorCallback((image, baseColor, index) =>
				{
					// Outside the superstar league, each image keeps the base colour the top view
					// supplies.
					image.color = GameControl.IsSuperstarLeague ? colors[index] : baseColor;
				});
			}

			// 데이터 변경 감지
			Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.profile", OnRefreshProfile);
			// Each Add here is mirrored by a Remove in Close with the same key and handler; adding
			// one without the other leaves a handler registered after destruction.
			Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.nickname", OnRefreshNickname);
			Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.league", OnRefreshLeague);
			Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.emblem", OnRefreshEmblem);
			Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.diamond", OnRefreshDiamond);
			Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.rhythmpoint", OnRefreshRhythmPoint);
			Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.headphone", OnRefreshHeadphone);
			Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.dalcomcoin", OnRefreshFenmevanCoin);
			Ext.Event.BroadcastTunnel<string, object[]>.Add("com.quaretra.account.user.remainingtime", OnRefreshRemainingTime);

			// 터치 락
			Ext.Event.BroadcastTunnel<int, bool>.Add((int)TunnelEvent.SCREEN_LOCK_POPU, ScreenLock_Popup);
			// Lock handlers follow the same pairing with Close; each wrapper forwards its own
			// event id to OnScreenLocked.
			Ext.Event.BroadcastTunnel<int, bool>.Add((int)TunnelEvent.SCREEN_LOCK_FADE, ScreenLock_Fade);
			Ext.Event.BroadcastTunnel<int, bool>.Add((int)TunnelEvent.SCREEN_LOCK_LOAD, ScreenLock_LoadingIndicator);
			Ext.Event.BroadcastTunnel<int, bool>.Add((int)TunnelEvent.SCREEN_LOCK_WAIT, ScreenLock_Wait);
			Ext.Event.BroadcastTunnel<int, bool>.Add((int)TunnelEvent.SCREEN_LOCK_SCEN, ScreenLock_SceneControl);

			// 팝업이벤트 연결(scene 활성화/비활성화 와 mask UI 활성화/비활성화)
			Popup.OnPopupShowEvents += OnShowPopupEvent;
			// Popups play these static sounds from this point on.
			Popup.CloseSound = AssetControl.SOUND_CLOSE;
			Popup.CancelSound = AssetControl.SOUND_CANCEL;
			Popup.DecideSound = AssetControl.SOUND_DECIDE;
			Popup.SelectSound = AssetControl.SOUND_SELECT;
			StorePopup.BGM_SHOP = AssetControl.BGM_SHOP;

			Ext.Unity3D._2DSystem.Resize(0, 0);

			// A failed open is only logged, and the rest of the setup still runs.
			if (!Vdt.VideoTexture.Open(2))
			{
				Debug.LogError("VideoTexture.Open Error");
			}
			// Registers a URI for each movie type from Main through StarLeagueMusic and skips
			// Empty at 0; with End equal to 7, VIDEO_PATHS needs entries at indexes 1 to 6.
			for (int i = 1; i < (int)TopViewControl.MOVIE_TYPE.End; ++i)
				BackgroundVideo.AddUri(i, MakeFileUrl.Rebuild( AssetPathControl.VIDEO_PATHS[i] ));
			BackgroundVideo.SetDefaultUri(MakeFileUrl.Rebuild(AssetPathControl.VIDEO_BUILTIN));

			ViewControl.InnerOpen();
		}

		private void Close()
		{
			// The guard makes Close a no-op when not opened, such as the call Open makes on its
			// first run.
			if (IsOpened)
			{
				IsOpened = false;

				Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.profile", OnRefreshProfile);
				Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.nickname", OnRefreshNickname);
				Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.league", OnRefreshLeague);
				Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.emblem", OnRefreshEmblem);
				Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.diamond", OnRefreshDiamond);
				Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.rhythmpoint", OnRefreshRhythmPoint);
				Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.headphone", OnRefreshHeadphone);
				Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.dalcomcoin", OnRefreshFenmevanCoin);
				Ext.Event.BroadcastTunnel<string, object[]>.Remove("com.quaretra.account.user.remainingtime", OnRefreshRemainingTime);

				Ext.Event.BroadcastTunnel<int, bool>.Remove((int)TunnelEvent.SCREEN_LOCK_POPU, ScreenLock_Popup);
				Ext.Event.BroadcastTunnel<int, bool>.Remove((int)TunnelEvent.SCREEN_LOCK_FADE, ScreenLock_Fade);
				Ext.Event.BroadcastTunnel<int, bool>.Remove((int)TunnelEvent.SCREEN_LOCK_LOAD, ScreenLock_LoadingIndicator);
				Ext.Event.BroadcastTunnel<int, bool>.Remove((int)TunnelEvent.SCREEN_LOCK_WAIT, ScreenLock_Wait);
				Ext.Event.BroadcastTunnel<int, bool>.Remove((int)TunnelEvent.SCREEN_LOCK_SCEN, ScreenLock_SceneControl);

				Popup.OnPopupShowEvents -= OnShowPopupEvent;

				// Releases the video texture opened in Open and drops the URIs registered there.
				Vdt.VideoTexture.Close();
				BackgroundVideo.ClearUris();
			}
		}

		// ----------------------------------------------------------

		private static bool QuitResuleScene()
		{
			// Returns true for the Result scene even when the instance is not a ResultScene, so
			// button handlers still stop early.
			if (SceneControl.SceneId == SceneControl.SCENE_TYPE.Result)
			{
				ResultScene resultScene = SceneControl.SceneInstance as ResultScene;
				if (resultScene != null)
					resultScene.OnMenu();
				return true;
			}
			return false;
		}

		private void OnRefreshProfile(object[] args)
		{
			// The event arguments are ignored; every refresh handler re-reads the current value
			// from the controls.
			topView.RefreshProfile(ViewControl.ToProfilePath(UserControl.ProfileCode));
		}

		private void OnRefreshNickname(object[] args)
		{
			topView.RefreshNickname(UserControl.Nickname);
		}

		private void OnRefreshLeague(object[] args)
		{
			topView.RefreshLeague((int)LeagueControl.LeagueClass, LeagueControl.ClassName);
		}

		private void OnRefreshEmblem(object[] args)
		{
			LeagueControl.WeeklyRanking myRanking = LeagueControl.MyRanking;
			// If the ranking, its card or the card's group is missing, the emblem is left as it
			// was.
			InventoryControl.CardItem cardItem = myRanking == null ? null : myRanking.CardItem;
			if (cardItem != null)
			{
				InventoryControl.GroupItem groupItem = InventoryControl.FindToGroupItem(cardItem.Card.GroupCode);
				if (groupItem != null)
				{
					topView.RefreshEmblem(ViewControl.ToEmblemPath(groupItem.Group.Code));
				}
			}
		}

		private void OnRefreshDiamond(object[] args)
		{
			topView.RefreshDiamond(UserControl.Diamond, 9999999);
		}

		private void OnRefreshRhythmPoint(object[] args)
		{
			topView.RefreshRhythmPoint(UserControl.RhythmPoint, 9999999);
		}

		private void OnRefreshHeadphone(object[] args)
		{
			// The third argument is true while the count is below the rechargeable maximum; for
			// example, 3 with a maximum of 5 gives true, and 5 gives false.
			topView.RefreshHeadphone(UserControl.Headphone, 99999, UserControl.Headphone < UserControl.MaxRechagableHeadphone);
		}

		private void OnRefreshFenmevanCoin(object[] args)
		{
			topView.RefreshFenmevanCoin(UserControl.FenmevanCoin, 9999999);
		}

		private void OnRefreshRemainingTime(object[] args)
		{
			topView.RefreshRemainingTime(UserControl.HeadphoneRemainingTime);
		}

		// ----------------------------------------------------------
		// Event

		private void ScreenLock_Popup(bool on)
		{
			OnScreenLocked((int)TunnelEvent.SCREEN_LOCK_POPU, on);
		}

		private void ScreenLock_Fade(bool on)
		{
			OnScreenLocked((int)TunnelEvent.SCREEN_LOCK_FADE, on);
		}

		private void ScreenLock_LoadingIndicator(bool on)
		{
			OnScreenLocked((int)TunnelEvent.SCREEN_LOCK_LOAD, on);
		}

		private void ScreenLock_Wait(bool on)
		{
			OnScreenLocked((int)TunnelEvent.SCREEN_LOCK_WAIT, on);
		}

		private void ScreenLock_SceneControl(bool on)
		{
			OnScreenLocked((int)TunnelEvent.SCREEN_LOCK_SCEN, on);
		}

		// ----------------------------------------------------------
		// Instance Method

		public bool IsScreenLocked
		{
			// True while any lock source is active, whichever it is.
			get { return 0u != ScreenLockFlags; }
		}

		/// <summary>
		/// 터치 잠금/해제 요청(팝업 활성화/비활성화, 팝업 로딩)
		/// </summary>
		public void OnScreenLocked(int evt, bool on)
		{
			uint flags = 0u;

			// An unrecognised id leaves flags at 0, so neither setting nor clearing changes
			// ScreenLockFlags.
			switch (evt)
			{
			case (int)TunnelEvent.SCREEN_LOCK_POPU: flags = FLAG_SCREEN_LOCK_POPU; break;
			case (int)TunnelEvent.SCREEN_LOCK_FADE: flags = FLAG_SCREEN_LOCK_FADE; break;
			case (int)TunnelEvent.SCREEN_LOCK_LOAD: flags = FLAG_SCREEN_LOCK_LOAD; break;
			case (int)TunnelEvent.SCREEN_LOCK_WAIT: flags = FLAG_SCREEN_LOCK_WAIT; break;
			case (int)TunnelEvent.SCREEN_LOCK_SCEN: flags = FLAG_SCREEN_LOCK_SCEN; break;
			}

			// For example, popup on (1) then fade on (2) gives 3; popup off clears bit 1 and
			// leaves 2, which is still locked.
			if (on)
				ScreenLockFlags |= flags;
			else
				ScreenLockFlags &= ~flags;
		}

		public static TopViewControl Instance
		{
			get
			{
				TopViewControl topCtrl = null;

				// Searches for the object by name on every access, and returns null if no "Game"
				// object exists.
				GameObject gameRoot = GameObject.Find("Game");
				if (gameRoot != null)
				{
					topCtrl = gameRoot.transform.FindComponent<TopViewControl>();
					if (topCtrl == null)
					{
						// When missing, the component is added and its topView is wired from a
						// fixed child path; the new component's Start then calls Open.
						topCtrl = gameRoot.AddComponent<TopViewControl>();
						topCtrl.topView = gameRoot.FindComponent<TopView>("ForegroundSystemCanvas/Layout/TopView");
					}
				}

				return topCtrl;
			}
		}

		/// <summary>
		/// Values double as video indexes: Open registers URIs by these numbers, and UpdateScene
		/// passes them as ints to BackgroundVideo.Open.
		/// </summary>
		public enum MOVIE_TYPE
		{
			Empty,
			Main,
			Easy,
			Normal,
			Hard,
			StarLeagueLobby,
			StarLeagueMusic,
			End,
		}

		public static MOVIE_TYPE GetMovieType(SceneControl.SCENE_TYPE scene)
		{
			switch (scene)
			{
			case SceneControl.SCENE_TYPE.SelectMusic:
			case SceneControl.SCENE_TYPE.Entry:
				var scnInstance = SceneControl.SceneInstance as SelectMusicScene;
				// A difficulty other than the three listed falls back to Easy.
				switch(GameControl.SelectedDifficult)
				{
				case Difficult.EASY: return MOVIE_TYPE.Easy;
				case Difficult.NORMAL: return MOVIE_TYPE.Normal;
				case Difficult.HARD: return MOVIE_TYPE.Hard;
				}
				return MOVIE_TYPE.Easy;
			case SceneControl.SCENE_TYPE.SelectMusicStar:
				return MOVIE_TYPE.StarLeagueMusic;
			}
			// Every other scene uses the lobby video, and the star league decides which one.
			return GameControl.IsSuperstarLeague ? MOVIE_TYPE.StarLeagueLobby : MOVIE_TYPE.Main;
		}

		/// <summary>
		/// 헤드폰 차감에 대한 연출
		/// </summary>
		public void PlayConsumeTicket(int headphone, System.Action callback)
		{
			// Hands the headphone count and completion callback straight to the top view's
			// animation.
			topView.PlayConsumeTicket(headphone, callback);
		}

        public void TouchLockEnable(bool enable)
        {
            // Passes the flag straight to the top view; this does not touch ScreenLockFlags.
            topView.TouchLockEnable = enable;
        }
    }
}
