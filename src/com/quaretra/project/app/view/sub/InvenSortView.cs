//////////////////////////////////////////////////////////////////////////////////////////////////////
// UI 정렬설정
//////////////////////////////////////////////////////////////////////////////////////////////////////
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	/////////////////////////////////////////////////////////////////////////////
	// InvenSortView
	/////////////////////////////////////////////////////////////////////////////
	public class InvenSortView : View {
		/// <summary>
		/// EVENT.
		/// </summary>
		public enum EVENT
		{
			/// <summary>
			/// Open and Close come from OnSort. The other values come from the option buttons, and
			/// each is sent through DoEvent.
			/// </summary>
			Open,
			Close,
			LowGrade,		// 낮은 등급순
			HighGrade,		// 높은 등급순
			Newest,			// 최신순
			Switch,			// 장착상태
			Material,		// 재료순
		}

		/// <summary>
		/// TYPE.
		/// </summary>
		public enum TYPE
		{
			/// <summary>
			/// The ints passed to Init, Open and Close are cast to this enum: 0 LowGrade, 1
			/// HighGrade, 2 Newest. OnLowGrade, OnHighGrade and OnNewest pass these literals, so
			/// reordering the enum breaks them.
			/// </summary>
			LowGrade,
			HighGrade,
			Newest,
		}

		// Sprite switch id.
		private readonly int SPRITE_SWITCH_ON = 0;
		/// <summary>
		/// These are indices into the SpritesComponent for the on and off toggle icons.
		/// </summary>
		private readonly int SPRITE_SWITCH_OFF = 1;

		//////////////////////////////////////////////////////////
		// SerializeField.
		//////////////////////////////////////////////////////////
		[SerializeField] private Image	sortIcon;
		[SerializeField] private Text	sortText;
		[SerializeField] private GameObject	opened;
		[SerializeField] private Image lowGradeBox;
		[SerializeField] private Text lowGradeText;
		[SerializeField] private Image highGradeBox;
		[SerializeField] private Text highGradeText;
		[SerializeField] private Image newestBox;
		[SerializeField] private Text newestText;
		[SerializeField] private SpritesComponent switchSprites;
		[SerializeField] private Image switchIcon;
		[SerializeField] private Text switchText;
		[SerializeField] private SpritesComponent materialSprites;
		[SerializeField] private Image materialIcon;
		[SerializeField] private Text materialText;
		[SerializeField] private Color32 lowGradeColor = Color.white;
		[SerializeField] private Color32 highGradeColor = new Color32(0xF0, 0xF0, 0xF0, 0xFF);
		[SerializeField] private Color32 newestColor = new Color32(0xE1, 0xE1, 0xE1, 0xFF);
		[SerializeField] private Color32 selectedColor;
		private bool isOpened;

		/// <summary>
		/// Set SelectedColor.
		/// </summary>
		public Color32 SelectedColor {
			set { this.selectedColor = value; }
			get { return this.selectedColor; }
		}

		//////////////////////////////////////////////////////////
		// Initialize.
		//////////////////////////////////////////////////////////

		/// <summary>
		/// @brief 정렬 설정 View 초기화.
		/// </summary>
		/// <param name="lowGradeText">낮은 등급 텍스트</param>
		/// <param name="highGradeText">높은 등급 텍스트</param>
		/// <param name="newestText">최신순 텍스트</param>
		/// <param name="switchText">해제순 텍스트</param>
		/// <param name="type">정렬 타입</param>
		public void Init(int type, string lowGradeText, string highGradeText, string newestText, string switchText, string materialText) {
			// The labels must be set before Close, because Close copies the selected label into
			// sortText.
			this.lowGradeText.text = lowGradeText;
			this.newestText.text = newestText;
			this.highGradeText.text = highGradeText;
			this.switchText.text = switchText;
			this.materialText.text = materialText;

			// The view always starts closed, showing the current sort label.
			this.Close(type);
		}

		/// <summary>
		/// @brief 정렬 설정 View 열기.
		/// </summary>
		public void Open(bool isSwitch, int type, bool isMaterial) {
			this.isOpened = true;
			this.sortIcon.gameObject.SetActive(true);
			this.sortText.gameObject.SetActive(false);
			this.opened.SetActive(this.isOpened);
			
			// 배경이미지색 초기화.
			this.newestBox.color = this.newestColor;
			// Every box is reset to its unselected colour first. Without this, the previous
			// selection would stay highlighted next to the new one.
			this.newestText.color = Color.black;
			this.highGradeBox.color = this.highGradeColor;
			this.highGradeText.color = Color.black;
			this.lowGradeBox.color = this.lowGradeColor;
			this.lowGradeText.color = Color.black;

			// A type outside 0..2 matches no case. Then no box is highlighted and sortText keeps
			// its previous text.
			switch((TYPE)type) {
				case TYPE.LowGrade: this.sortText.text = this.lowGradeText.text; this.lowGradeBox.color = this.selectedColor; this.lowGradeText.color = Color.white; break;
				case TYPE.HighGrade: this.sortText.text = this.highGradeText.text; this.highGradeBox.color = this.selectedColor; this.highGradeText.color = Color.white; break;
				case TYPE.Newest: this.sortText.text = this.newestText.text; this.newestBox.color = this.selectedColor; this.newestText.color = Color.white; break;
			}

			// The material and switch icons are redrawn on every open from the caller's flags.
			this.SortMaterial(isMaterial);
			this.Refresh(isSwitch);
		}

		/// <summary>
		/// @brief 정렬 설정 View 갱신.
		/// </summary>
		public void Refresh(bool isSwitch) {
			this.switchIcon.sprite = this.switchSprites.GetSprite(isSwitch ? this.SPRITE_SWITCH_ON : this.SPRITE_SWITCH_OFF);
		}

		/// <summary>
		/// @brief 재료 정렬 여부.
		/// </summary>
		public void SortMaterial(bool isSortMaterial) {
			this.materialIcon.sprite = this.switchSprites.GetSprite(isSortMaterial ? this.SPRITE_SWITCH_ON : this.SPRITE_SWITCH_OFF);
		}

		/// <summary>
		/// @brief 정렬 설정 View 닫기.
		/// </summary>
		public void Close(int type) {
			this.isOpened = false;
			this.sortIcon.gameObject.SetActive(false);
			this.sortText.gameObject.SetActive(true);
			this.opened.SetActive(this.isOpened);
			
			// As in Open, an unknown type leaves sortText unchanged.
			switch((TYPE)type) {
				case TYPE.LowGrade: this.sortText.text = this.lowGradeText.text; break;
				case TYPE.HighGrade: this.sortText.text = this.highGradeText.text; break;
				case TYPE.Newest: this.sortText.text = this.newestText.text; break;
			}
		}

		/// <summary>
		/// 정렬 버튼 클릭.
		/// </summary>
		public void OnSort(GameObject go) {
			// 정렬 View 설정에 따른 이벤트 처리.
			if(this.isOpened)
				this.DoEvent(EVENT.Close, go);
			else
				this.DoEvent(EVENT.Open, go);
		}

		/// <summary>
		/// @brief 낮은 등급순 버튼 클릭.
		/// </summary>
		public void OnLowGrade(GameObject go) {
			// 낮은 등급순으로 정렬 후 정렬 View 닫기.
			this.Close(0);
			// The panel is closed before the event, so handlers already see isOpened as false.
			this.DoEvent(EVENT.LowGrade, go);
		}

		/// <summary>
		/// @brief 높은 등급순 버튼 클릭.
		/// </summary>
		public void OnHighGrade(GameObject go) {
			// 높은 등급순으로 정렬 후 정렬 View 닫기.
			this.Close(1);
			this.DoEvent(EVENT.HighGrade, go);
		}

		/// <summary>
		/// @brief 최신순 버튼 클릭.
		/// </summary>
		public void OnNewest(GameObject go) {
			// 최신 등급순으로 정렬 후 정렬 View 닫기.
			this.Close(2);
			this.DoEvent(EVENT.Newest, go);
		}

		/// <summary>
		/// @brief 재료 정렬 버튼 클릭.
		/// </summary>
		public void OnMaterial(GameObject go) {
			// Material and Switch leave the panel open. The caller updates their icons through
			// SortMaterial and Refresh.
			this.DoEvent(EVENT.Material, go);
		}

		/// <summary>
		/// @brief 장착해제 정렬 버튼 클릭.
		/// </summary>
		public void OnSwitch(GameObject go) {
			 this.DoEvent(EVENT.Switch, go);
		}
	}
}
