//////////////////////////////////////////////////////////////////////////////////////////////////////
// 리그 클래스 View
//////////////////////////////////////////////////////////////////////////////////////////////////////
using System;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	/////////////////////////////////////////////////////////////////////////////
	// LeagueClassView
	/////////////////////////////////////////////////////////////////////////////
	public class LeagueClassView : View {
		/// <summary>
		/// Sprite list used by the Index property; the trophy image takes the sprite at the given
		/// position.
		/// </summary>
		[SerializeField] private SpritesComponent trophySprits;
		[SerializeField] private Image trophy;
		[SerializeField] private GameObject	light;
		[SerializeField] private Text className;
		/// <summary>
		/// Starts at -1 and changes only when the Index setter runs with a sprite list assigned.
		/// </summary>
		[SerializeField] private int index = -1;
		/// <summary>
		/// Gap passed to the layout calculation in ResetLeaguePosition, between the trophy and the
		/// class name.
		/// </summary>
		[SerializeField] private int paddingWidth = 10;

		/// <summary>
		/// @brief 인덱스.
		/// </summary>
		public int Index {
			get { return this.index; }
			set {
				// Without a sprite list the setter does nothing at all, so Index keeps its old
				// value.
				if(this.trophySprits != null) {
					this.trophy.sprite = this.trophySprits.GetSprite(value);
					// Resizes the trophy rect to the new sprite, and ResetLeaguePosition later
					// reads that rect.
					this.trophy.SetNativeSize();
					this.index = value;
				}
			}
		}

		/// <summary>
		/// @brief 라이트 사용 설정.
		/// </summary>
		/// <value><c>true</c> if use light; otherwise, <c>false</c>.</value>
		public bool UseLight {
			get {
				// Reports false when no light object is assigned, matching the setter, which then
				// ignores the value.
				if(this.light != null)
					return this.light.activeSelf;
				return false;
			}
			set {
				if(this.light != null) {
					this.light.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// @brief 클래스 이름.
		/// </summary>
		/// <value>The name of the class.</value>
		public string ClassName {
			get { return this.className.text; }
			set { this.className.text = value; }
		}

		void Awake() {
			this.UseLight = false;
		}

		/// <summary>
		/// @brief 리그 포지션 리셋.
		/// </summary>
		public void ResetLeaguePosition() {
			if(this.trophy && this.className) {
				// Forcing the fitter's layout first makes the name's rect match its current text
				// before positions are computed from it.
				var fitter = this.className.GetComponent<ContentSizeFitter>();
				if(fitter) {
					fitter.SetLayoutHorizontal();
					fitter.SetLayoutVertical();
				}
				// The two returned X values go to the trophy (posA) and the class name (posB) as
				// local positions.
				var result = UIExtension.CalculateCenterLeftRight(this.trophy.rectTransform, this.className.rectTransform, this.paddingWidth);
				this.trophy.rectTransform.SetLocalPositionX(result.posA);
				this.className.rectTransform.SetLocalPositionX(result.posB);
			}
		}
	}
}
