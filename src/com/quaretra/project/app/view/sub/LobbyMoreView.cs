//////////////////////////////////////////////////////////////////////////////////////////////////////
// 로비 더보기 버튼 View
//////////////////////////////////////////////////////////////////////////////////////////////////////
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
	/////////////////////////////////////////////////////////////////////////////
	// LobbyMoreView
	/////////////////////////////////////////////////////////////////////////////
	public class LobbyMoreView : View {
		/// <summary>
		/// EVENT.
		/// </summary>
		public enum EVENT
		{
			More,
			Help,
			Attendance,
			UpdateNotice,
		}

		//////////////////////////////////////////////////////////
		// SerializeField.
		//////////////////////////////////////////////////////////
		[SerializeField] private Image moreIcon;		// 더보기 아이콘.
		/// <summary>
		/// Shown only while isOpened is true.
		/// </summary>
		[SerializeField] private GameObject	opened;		// 메뉴 열림 아이콘.
		private bool isOpened;

		//////////////////////////////////////////////////////////
		// Initialize.
		//////////////////////////////////////////////////////////
		void Awake() {
			// 초기화.
			this.Refresh(false);
		}

		//////////////////////////////////////////////////////////
		// Public.
		//////////////////////////////////////////////////////////

		/// <summary>
		/// @brief 뷰 갱신.
		/// </summary>
		/// <param name="isOpened">If set to <c>true</c> is opened.</param>
		private void Refresh(bool isOpened) {
			// Keeps isOpened and the visibility of opened in step.
			this.isOpened = isOpened;
			this.opened.gameObject.SetActive(this.isOpened);
		}

		/// <summary>
		/// @brief 더보기 선택 처리.
		/// </summary>
		public void OnMore(GameObject go) {
			// More toggles the menu. Every other button closes it before sending its event.
			this.Refresh(!this.isOpened);
			this.DoEvent(EVENT.More, go); 
		}

		/// <summary>
		/// @brief 도움말 선택 처리.
		/// </summary>
		public void OnHelp(GameObject go) {
			// The menu is closed before the event, so whatever the handler opens appears with the
			// menu shut.
			this.Refresh(false);
			this.DoEvent(EVENT.Help, go); 
		}

		/// <summary>
		/// @brief 출석 요청 선택 처리.
		/// </summary>
		public void OnAttendance(GameObject go) {
			this.Refresh(false);
			this.DoEvent(EVENT.Attendance, go); 
		}

		/// <summary>
		/// @brief 패치 노트 선택 처리.
		/// </summary>
		public void OnUpdateNotice(GameObject go) {
			this.Refresh(false);
			this.DoEvent(EVENT.UpdateNotice, go); 
		}
	}
}
