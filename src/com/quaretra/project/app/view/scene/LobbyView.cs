/*
 * Drives the lobby scene: the league and news panels, five menu buttons, two new-item marks and a
 * "more" panel. Each button or info tap becomes a DoEvent call carrying one EVENT value. Show and
 * Hide switch every element together; child views are switched through their own Show and Hide,
 * while the buttons and more panel are switched by their GameObjects. Refresh re-applies the ready
 * button's color through colorCallback using the color saved in Start, then refreshes the league
 * badge.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.control.based;

namespace com.quaretra.project.app.view.scene
{
	public class LobbyView : SceneView
	{
		public enum EVENT
		{
			// Show
			Ready,
			/// <summary>
			/// Inventory through Message each map to one button handler below; StarLeagueInfo and
			/// StarRewardInfo come from the OnClick handlers.
			/// </summary>
			Inventory,
			CardBook,
			Store,
			Message,
			StarLeagueInfo,
			StarRewardInfo,
		}

		#region InspectorVariables

		[SerializeField]
		private UICache				blank = null;						// 상하단 프레임 전체의 블랭크

		[SerializeField]
		private LobbyLeagueView		leagueView = null;

		[SerializeField]
		private LobbyNewsView		newsView = null;

		[SerializeField]
		private ButtonCache			btnReady = null;					// 출격 대기

		[SerializeField]
		private ButtonCache			btnInventory = null;

		[SerializeField]
		private ButtonCache			btnCardBook = null;

		[SerializeField]
		private ButtonCache			btnStore = null;

		[SerializeField]
		private ButtonCache			btnMessage = null;

		/// <summary>
		/// Exposed so outside code can show or hide the new marks; nothing in this class changes
		/// them.
		/// </summary>
		[SerializeField]
		private Image				cardBookNewMark = null;

		[SerializeField]
		private Image				messageNewMark = null;

		[SerializeField]
		private LobbyMoreView		moreView = null;

		#endregion InspectorVariables

		/// <summary>
		/// The ready button's color as it was at Start, so Refresh restores that original color
		/// rather than passing whatever the box shows at the moment.
		/// </summary>
		private Color readyColor;

		#region PublishVariables

		public LobbyLeagueView LeagueView
		{
			get { return leagueView; }
		}

		public LobbyNewsView NewsView
		{
			get { return newsView; }
		}

		public ButtonCache BtnReady
		{
			get { return btnReady; }
		}

		public Image CardBookNewMark
		{
			get { return cardBookNewMark; }
		}

		public Image MessageNewMark
		{
			get { return messageNewMark; }
		}

		public LobbyMoreView MoreView
		{
			get { return moreView; }
		}

		#endregion PublishVariables

		#region PublishMethods
		
		/// <summary>
		/// Until Start has run, readyColor keeps its default (0,0,0,0), so a Refresh called earlier
		/// would pass that transparent black.
		/// </summary>
		private void Start()
		{
			readyColor = btnReady.Box.color;
		}

		/// <summary>
		/// Every link in the chain is null-checked before the color callback, but
		/// leagueView.Refresh runs regardless and needs leagueView assigned.
		/// </summary>
		public override void Refresh()
		{
			if(BtnReady != null &&
				BtnReady.Box != null &&
				colorCallback != null)
			{
				colorCallback(BtnReady.Box, readyColor, 0);
			}
		
			// 리그 배지 갱신
			leagueView.Refresh();
		}

		public override void Hide()
		{
			base.Hide();

			blank.gameObject.SetActive(false);
			leagueView.Hide();
			newsView.Hide();
			btnReady.gameObject.SetActive(false);
			btnInventory.gameObject.SetActive(false);
			btnCardBook.gameObject.SetActive(false);
			btnStore.gameObject.SetActive(false);
			btnMessage.gameObject.SetActive(false);
			// The more panel is switched by its GameObject, not through a Hide method like the
			// league and news views.
			moreView.gameObject.SetActive(false);
		}

		public override void Show()
		{
			base.Show();

			blank.gameObject.SetActive(true);
			leagueView.Show();
			newsView.Show();
			btnReady.gameObject.SetActive(true);
			btnInventory.gameObject.SetActive(true);
			btnCardBook.gameObject.SetActive(true);
			btnStore.gameObject.SetActive(true);
			btnMessage.gameObject.SetActive(true);
			moreView.gameObject.SetActive(true);
		}

		#endregion PublishMethods

		#region EventMethods

		public void OnReady(GameObject go)
		{
			DoEvent(EVENT.Ready, go);
		}

		public void OnInventory(GameObject go)
		{
			DoEvent(EVENT.Inventory, go);
		}

		public void OnCardBook(GameObject go)
		{
			DoEvent(EVENT.CardBook, go);
		}

		public void OnStore(GameObject go)
		{
			DoEvent(EVENT.Store, go);
		}

		public void OnMessage(GameObject go)
		{
			DoEvent(EVENT.Message, go);
		}

		public void OnClickStarLeagueInfo(GameObject go)
		{
			DoEvent(EVENT.StarLeagueInfo, go);
		}

		public void OnClickStarRewardInfo(GameObject go)
		{
			DoEvent(EVENT.StarRewardInfo, go);
		}

		#endregion EventMethods
	}

}
