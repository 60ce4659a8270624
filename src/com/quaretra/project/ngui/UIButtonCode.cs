using UnityEngine;

namespace com.quaretra.project.ngui
{
	/// <summary> A button pressed from code: its touch area, in the local coordinates of its parent, centred on the button. </summary>
	public class UIButtonCode : MonoBehaviour
	{
		public Vector2 size;
		
		public Rect rect
		{
			get
			{
				Vector3 pos = this.transform.localPosition;
				return new Rect(pos.x - this.size.x * 0.5f, pos.y - this.size.y * 0.5f, this.size.x, this.size.y);
			}
		}
	}
}
