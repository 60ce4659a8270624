/*
 * Plays a frame animation on its object's UISprite. Init looks up each name in SpriteNames in the
 * sprite's atlas once and starts the clock. After that, each Update works out the frame from the
 * time elapsed. Until Init has run, or when there are no frames, Update does nothing.
 */
using UnityEngine;

namespace com.quaretra.project.ngui
{
	/// <summary> Shows the atlas sprites named by SpriteNames one after another on the sprite of its object, at FramesPerSecond. </summary>
	public class UISpriteFrame : MonoBehaviour
	{
		public string[] SpriteNames = new string[0];
		public float FramesPerSecond = 30f;
		public bool Loop = true;
		
		private UISprite target;
		private UIAtlas.Sprite[] frames;
		private float startTime;
		
		public bool IsInited{ get; private set; }
		
		public void Init()
		{
			this.target = this.GetComponent<UISprite>();
			this.frames = new UIAtlas.Sprite[this.SpriteNames.Length];
			for(int i = 0; this.frames.Length != i; ++i)
			{ this.frames[i] = this.target.atlas.GetSprite(this.SpriteNames[i]); }
			this.startTime = Time.time;
			this.IsInited = true;
		}
		
		#region [MonoBehaviour]
		private void Update()
		{
			if(!this.IsInited || 0 == this.frames.Length){ return; }
			int frame = (int)((Time.time - this.startTime) * this.FramesPerSecond);
			// At 30 frames per second with 4 frames, 0.2 s gives frame 6. With Loop this shows
			// frame 6 % 4 = 2; without it the sprite stays on the last frame, 3.
			frame = (this.Loop ? (frame % this.frames.Length) : Mathf.Min(frame, this.frames.Length - 1));
			if(this.target.sprite != this.frames[frame]){ this.target.sprite = this.frames[frame]; }
		}
		#endregion
	}
}
