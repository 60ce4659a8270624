/*
 * Shows one sprite, picked by index from a sprite set, on a pack image, plus an optional
 * reflection child that starts hidden and is shown or hidden again on each refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	//====================================
	/// <summary>
	/// 팩뷰
	/// </summary>
	//====================================
	public class CardPackView : View
	{
		#region field
		//====================================
		// inspector
		//====================================
		[SerializeField]
		private Image image;
		[SerializeField]
		private SpritesComponent sprites;
		[SerializeField]
		private UICache reflection;
		#endregion

		#region method
		#region property
		/// <summary>
		/// Image
		/// </summary>
		public Image Image
		{
			get
			{
				return this.image;
			}
		}
		#endregion

		#region monobehaviour
		/// <summary>
		/// 활성화 시
		/// </summary>
		private void Awake()
		{
			// The reflection is optional; when it is unassigned, both Awake and Refresh skip it.
			if(reflection && reflection.gameObject)
			{
				reflection.gameObject.SetActive(false);
			}
		}
		#endregion

		#region window
		/// <summary>
		/// 갱신
		/// </summary>
		/// <param name="index"></param>
		public void Refresh(int index, bool isReflection = false)
		{
			// The index goes straight to the sprite set, so the valid range comes from that set.
			this.image.sprite = this.sprites.GetSprite(index);
			if(reflection && reflection.gameObject)
			{
				reflection.gameObject.SetActive(isReflection);
			}
		}
		#endregion
		#endregion
	}
}
