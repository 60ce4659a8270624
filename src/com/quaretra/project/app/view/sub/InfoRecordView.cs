/*
 * Record section: a header, a total score, and a fixed list of slots filled in the inspector, each
 * with an album image, a name and a score. SlotCount tells a caller how many Records to put in the
 * Params buffer from GetParam before calling Refresh. A slot whose Record has an album path gets
 * the CDN image, the record color and its score. Otherwise it gets the default album texture, a
 * grey name and a dash.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using static Ext.Unity3D.Cdn.WWWFile;
using Ext.String;

using EnhancedUI.EnhancedScroller;

using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.sub
{
	public class InfoRecordView : View
	{
		//=============================== Private

		private Params paramBuffer;

		//=============================== SerializeField
		
		[SerializeField]
		private Text header;
		[SerializeField]
		private List<Slot> slots;
		[SerializeField]
		private Texture2D albumTexture;
		[SerializeField]
		private Text totalScoreHeader;
		[SerializeField]
		private Text totalScore;

		//=============================== 

		[SerializeField]
		private float height = 588f;
		/// <summary>
		/// Grey, fully opaque color for slot names that have no record.
		/// </summary>
		[SerializeField]
		private Color32 noRecordColor = new Color32(130, 130, 130, 255);
		[SerializeField]
		private Color32 recordColor = Color.white;

		//=============================== MonoBehaviour
			
		//=============================== Implement View

		public Params GetParam()
		{
			if (paramBuffer == null)
				return paramBuffer = new Params();

			paramBuffer.Dispose();

			return paramBuffer;
		}

		public float Height
		{
			get { return height; }
		}

		public int SlotCount
		{
			// Callers need at least this many entries in slotParams, because Refresh indexes them
			// by slot position.
			get { return slots.Count; }
		}

		//=============================== NULLSTONE

		//=============================== Public

		public void Refresh(Params p)
		{
			if (p == null)
				return;

			header.text = p.header;

			totalScoreHeader.text = p.totalScoreHeader;
			totalScore.text = p.totalScore.ToCommaSeparatedStringI(3);

			// The loop runs over slots, so p.slotParams must hold at least SlotCount Records, or
			// the indexer throws ArgumentOutOfRangeException. A null Record throws on the
			// albumPath access. A null slot is skipped but still uses up its index.
			for(int i = 0; i < slots.Count; i++)
			{
				var slot = slots[i];
				if (slot != null)
				{
					var slotParam = p.slotParams[i];
					// A non-null album path marks a slot that has a record.
					if(slotParam.albumPath != null)
					{
						WWWManaged.SetCdnTexture(slot.album, slotParam.albumPath, albumTexture, null, false, true);
						slot.name.color = recordColor;
						slot.name.text = slotParam.name;
						slot.score.text = slotParam.score.ToCommaSeparatedStringI(3);
					}
					else
					{
						slot.album.texture = albumTexture;
						slot.album.SetNativeSize();
						slot.name.text = slotParam.name;
						slot.name.color = noRecordColor;
						// Without a record, the score value is ignored and a dash is shown.
						slot.score.text = "-";
					}
				}
			}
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

		[System.Serializable]
		private class Slot
		{
			public RawImage album;
			public Text name;
			public Text score;
		}

		/// <summary>
		/// Data for one slot; a null albumPath makes Refresh show the slot as having no record.
		/// </summary>
		public class Record
		{
			public DownloadPath albumPath;
			public string name;
			public int score;
		}

		public class Params : IDisposable
		{
			public string header;
			public List<Record> slotParams;
			public string totalScoreHeader;
			public int totalScore;

			public Params()
			{
				slotParams = new List<Record>();
			}

			public void Dispose()
			{
				header = null;
				// The list is emptied but kept, so the caller refills the same instance after
				// GetParam.
				slotParams.Clear();
				totalScoreHeader = null;
				totalScore = 0;
			}
		}

		//=============================== DEBUG

		//=============================== CONSTANT
	}
}
