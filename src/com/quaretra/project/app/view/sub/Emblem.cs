/*
 * Shows an emblem on a RawImage and positions it by one of nine directions. UpdateEmblem either
 * passes a CDN path to SetCdnTexture together with the serialized emblemTexture, or shows
 * emblemTexture at its native size when there is no path. In both cases it then calls
 * SetPivotAndAnchors. SetPivotAndAnchors stores the direction in the serialized field and turns it
 * into a normalized rect point, which goes to the rect transform's SetPivotAndAnchors extension.
 */
using UnityEngine;

using UnityEngine.UI;

using com.quaretra.project.app.view.sub;

using Ext.Unity3D;

using Ext.Unity3D.Cdn;
using static Ext.Unity3D.Cdn.WWWFile;

namespace com.quaretra.project.app.view.sub
{
	public class Emblem : View
	{
		//=============================== SerializeField

		[SerializeField]
		private Texture2D emblemTexture;

		[SerializeField]
		private RawImage emblem;

		[SerializeField]
		private DIRECTION direction;

		//=============================== MonoBehaviour
			
		//=============================== Implement View

		//=============================== NULLSTONE

		//=============================== Public

		public void UpdateEmblem(DownloadPath path, DIRECTION direction = DIRECTION.Center)
		{
			if (path != null)
			{
				WWWManaged.SetCdnTexture(emblem, path, emblemTexture, null, true, true);
			}
			else
			{
				// With no path, the serialized default texture is shown at its own pixel size.
				emblem.texture = emblemTexture;
				emblem.SetNativeSize();
			}

			SetPivotAndAnchors(direction);
		}

		public void SetPivotAndAnchors(DIRECTION direction)
		{
			// A cast integer outside the nine named values matches no case, so pos stays at zero,
			// which is the same point as LeftBottom.
			Vector2 pos = Vector2.zero;
			// This overwrites the inspector-set direction, so the last call decides the stored
			// value.
			this.direction = direction;
			switch(this.direction)
			{
			// Points are normalized rect coordinates. x runs from 0 (left) to 1 (right) and y from
			// 0 (bottom) to 1 (top), so Right gives (1, 0.5).
			case DIRECTION.Center: pos = new Vector2(0.5f, 0.5f); break;
			case DIRECTION.LeftTop: pos = new Vector2(0.0f, 1.0f); break;
			case DIRECTION.Left: pos = new Vector2(0.0f, 0.5f); break;
			case DIRECTION.LeftBottom: pos = new Vector2(0.0f, 0.0f); break;
			case DIRECTION.Bottom: pos = new Vector2(0.5f, 0.0f); break;
			case DIRECTION.RightBottom: pos = new Vector2(1.0f, 0.0f); break;
			case DIRECTION.Right: pos = new Vector2(1.0f, 0.5f); break;
			case DIRECTION.RightTop: pos = new Vector2(1.0f, 1.0f); break;
			case DIRECTION.Top: pos = new Vector2(0.5f, 1.0f); break;
			}

			emblem.rectTransform.SetPivotAndAnchors(pos);
		}

		//=============================== Protected

		//=============================== Private

		//=============================== Getter & Setter

		//=============================== Override

		//=============================== Event

		//=============================== InnerClass

		//=============================== DEBUG

		//=============================== CONSTANT

		public enum DIRECTION
		{
			/// <summary>
			/// Unity serializes enum fields as their integer values, so renumbering these would
			/// change the direction stored in existing inspector data.
			/// </summary>
			Center = 0,
			LeftTop = 1,
			Left = 2,
			LeftBottom = 3,
			Bottom = 4,
			RightBottom = 5,
			Right = 6,
			RightTop = 7,
			Top = 8
		}
	}
}
