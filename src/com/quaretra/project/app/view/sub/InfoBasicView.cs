/*
 * Profile section: face image, nickname, edit button visibility and a league class badge. It
 * follows the same pattern as the other info sections: GetParam returns a reset shared buffer, and
 * Refresh copies it into the widgets. When the league part is shown, the badge is activated and
 * given its index, light flag and class name before ResetLeaguePosition is called; otherwise it is
 * deactivated. OnEdit raises the Edit event.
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
	public class InfoBasicView : View
	{
		//=============================== Private

		private Params paramBuffer;

		//=============================== SerializeField

		[SerializeField]
		private Profile profile;
		[SerializeField]
		private Text nickname;
		[SerializeField]
		private Button btnEdit;
		[SerializeField]
		private LeagueClassView leagueClass;
		[SerializeField]
		private float height = 138f;

		//=============================== MonoBehaviour
			
		//=============================== Implement View

		public Params GetParam()
		{
			// Returns the same instance on every call after the first, cleared by Dispose.
			if (paramBuffer == null)
				return paramBuffer = new Params();

			paramBuffer.Dispose();

			return paramBuffer;
		}

		public float Height
		{
			get { return height; }
		}

		//=============================== NULLSTONE

		//=============================== Public

		public bool EditVisible
		{
			// This reads activeSelf, so it reports the button's own flag even when a parent is
			// inactive. A missing button reads as false.
			get { return btnEdit == null ? false : btnEdit.gameObject.activeSelf; }
			set { if (btnEdit != null) btnEdit.gameObject.SetActive(value); }
		}

		public void Refresh(Params p)
		{
			if (p == null)
				return;

			profile.UpdateFace(p.profilePath);
			nickname.text = p.nickname;
			// This goes through the property, so a missing edit button is tolerated here, unlike
			// the other serialized fields.
			EditVisible = p.isEditVisible;

			if(p.isLeagueVisible)
			{
				leagueClass.Active();
				leagueClass.Index = p.trophyIndex;
				leagueClass.UseLight = p.useTrophyLight;
				leagueClass.ClassName = p.className;
				// ResetLeaguePosition is called after the index, light flag and class name have
				// been assigned.
				leagueClass.ResetLeaguePosition();
			}
			else
			{
				leagueClass.Inactive();
			}
		}
		
		public void SetPositionY(float y)
		{
			transform.SetLocalPositionY(y);
		}

		public void OnEdit()
		{
			DoEvent(EVENT.Edit, null);
		}

		//=============================== Protected

		//=============================== Private

		//=============================== Getter & Setter

		//=============================== Override

		//=============================== Event

		//=============================== InnerClass

		public class Params : IDisposable
		{
			public DownloadPath profilePath;
			public string nickname;
			public bool isEditVisible;
			public bool isLeagueVisible;
			public int trophyIndex;
			public bool useTrophyLight;
			public string className;

			/// <summary>
			/// Clears the path, nickname, edit flag and trophy fields so that a reused buffer does
			/// not carry them over.
			/// </summary>
			public void Dispose()
			{
				profilePath = null;
				nickname = null;
				isEditVisible = false;
				trophyIndex = 0;
				useTrophyLight = false;
				className = null;
			}
		}

		//=============================== DEBUG

		//=============================== CONSTANT

		public enum EVENT
		{
			Edit
		}
	}
}
