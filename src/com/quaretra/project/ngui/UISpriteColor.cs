using UnityEngine;

namespace com.quaretra.project.ngui
{
	/// <summary> Drives the colour of the widgets of its object and children: the colour, times a fade alpha (ForceAlpha). </summary>
	public class UISpriteColor : MonoBehaviour
	{
		private UIWidget[] widgets;
		private Color color = Color.white;
		private float forceAlpha = 1f;
		
		public bool IsInited{ get; private set; }
		
		public Color Color
		{
			get{ return this.color; }
			set{ if(this.color != value){ this.ForceUpdate(value); } }
		}
		public float Alpha
		{
			set{ this.color.a = value; this.Apply(); }
		}
		public float ForceAlpha
		{
			get{ return this.forceAlpha; }
			set{ this.forceAlpha = value; this.Apply(); }
		}
		
		public void Init()
		{
			this.widgets = this.GetComponentsInChildren<UIWidget>(true);
			this.IsInited = true;
			this.Apply();
		}
		
		// sets the colour and applies it even when unchanged
		public void ForceUpdate(Color color)
		{
			this.color = color;
			this.Apply();
		}
		
		private void Apply()
		{
			if(!this.IsInited){ return; }
			Color c = this.color;
			c.a *= this.forceAlpha;
			for(int i = 0; this.widgets.Length != i; ++i)
			{
				this.widgets[i].color = c;
				this.widgets[i].isChanged = true;
			}
		}
	}
}
