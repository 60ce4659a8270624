/*
 * Official group section: group header and name, an emblem, the leader card header, artist and
 * theme names, and a small card view. Refresh copies the buffer from GetParam into these widgets.
 * The group, artist and theme labels are hidden when their string is null or empty. The emblem is
 * always anchored to the right. The card view is exposed through Card so callers can reach it
 * directly.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D;
using static Ext.Unity3D.Cdn.WWWFile;

using EnhancedUI.EnhancedScroller;

using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.sub
{
	public class InfoOfficialView : View
	{
		//=============================== Private

		private Params paramBuffer;

		//=============================== SerializeField

		[SerializeField]
		private Text groupHeader;
		[SerializeField]
		private Text groupName;
		[SerializeField]
		private Emblem emblem;
		[SerializeField]
		private Text leaderCardHeader;
		[SerializeField]
		private Text artistName;
		[SerializeField]
		private Text themeName;
		[SerializeField]
		private CardSmallView card;
		[SerializeField]
		private float height = 138f;

		//=============================== MonoBehaviour
			
		//=============================== Implement View

		public Params GetParam()
		{
			// Returns the shared buffer, created on the first call and cleared on later ones.
			if (paramBuffer == null)
				return paramBuffer = new Params();

			paramBuffer.Dispose();

			return paramBuffer;
		}

		public float Height
		{
			get { return height; }
		}

		/// <summary>
		/// Exposes the inner small card view, for example for callers that act on the card outside
		/// Refresh.
		/// </summary>
		public CardSmallView Card
		{
			get { return card; }
		}

		//=============================== NULLSTONE

		//=============================== Public

		public void Refresh(Params p)
		{
			if (p == null)
				return;

			groupHeader.text = p.groupHeader;
			// A null or empty name hides the whole label. The previous text is left in place but
			// is not visible.
			if(!string.IsNullOrEmpty(p.groupName))
			{
				this.groupName.gameObject.SetActive(true);
				this.groupName.text = p.groupName;
			}
			else 
			{
				this.groupName.gameObject.SetActive(false);
			}
			// With a null emblemPath, Emblem shows its serialized default texture. The direction
			// is fixed to Right here whatever the inspector setting.
			emblem.UpdateEmblem(p.emblemPath, Emblem.DIRECTION.Right);
			leaderCardHeader.text = p.leaderCardHeader;
			if (!string.IsNullOrEmpty(p.artistName))
			{
				this.artistName.gameObject.SetActive(true);
				artistName.text = p.artistName;
			}
			else 
			{
				this.artistName.gameObject.SetActive(false);
			}
			if(!string.IsNullOrEmpty(p.themeName))
			{
				this.themeName.gameObject.SetActive(true);
				themeName.text = p.themeName;
			}
			else
			{
				this.themeName.gameObject.SetActive(false);
			}
			// cardParams is passed on even when it is null after a Dispose, and the card view's
			// Refresh decides what to do with it.
			card.Refresh(p.cardParams);
		}
		
		public void SetPositionY(float y)
		{
			transform.SetLocalPositionY(y);
		}

		//=============================== Protected

		//=============================== Private

		//=============================== Getter & Setter

		//=============================== Override

		//=============================== Event

		//=============================== InnerClass

		public class Params : IDisposable
		{
			public string groupHeader;
			public string groupName;
			public DownloadPath emblemPath;
			public string leaderCardHeader;
			public string artistName;
			public string themeName;
			public CardSmallView.Params cardParams;

			public void Dispose()
			{
				groupHeader = null;
				groupName = null;
				emblemPath = null;
				leaderCardHeader = null;
				artistName = null;
				themeName = null;
				cardParams = null;
			}
		}

		//=============================== DEBUG

		//=============================== CONSTANT
	}
}
