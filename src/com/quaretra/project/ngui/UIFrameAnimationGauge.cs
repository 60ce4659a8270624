using UnityEngine;

namespace com.quaretra.project.ngui
{
	/// <summary> A gauge sprite holding a 0..1 value, shown as that part of its full width, whose sprite may run through
	/// frames (FrameSpriteNames, at FramesPerSecond) while played. Animate applies both, once a frame. </summary>
	public class UIFrameAnimationGauge : MonoBehaviour
	{
		public UISprite Sprite;
		public string[] FrameSpriteNames = new string[0];
		public float FramesPerSecond = 30f;
		
		private float value;
		private bool playing;
		private int startFrame;
		private float startTime;
		private int shownFrame = -1;
		private float fullWidth = -1f;
		
		public float Value
		{
			get{ return this.value; }
			set{ this.value = Mathf.Clamp01(value); }
		}
		
		// runs the frames from the one given
		public void Play(int frame)
		{
			this.playing = true;
			this.startFrame = frame;
			this.startTime = Time.time;
		}
		public void Stop()
		{
			this.playing = false;
		}
		
		public void Animate()
		{
			Transform trans = this.Sprite.transform;
			Vector3 scale = trans.localScale;
			if(0f > this.fullWidth){ this.fullWidth = scale.x; }
			scale.x = this.fullWidth * this.value;
			trans.localScale = scale;
			
			if(this.playing && 0 != this.FrameSpriteNames.Length)
			{
				int frame = (this.startFrame + (int)((Time.time - this.startTime) * this.FramesPerSecond)) % this.FrameSpriteNames.Length;
				if(this.shownFrame != frame)
				{
					this.shownFrame = frame;
					this.Sprite.sprite = this.Sprite.atlas.GetSprite(this.FrameSpriteNames[frame]);
				}
			}
		}
	}
}
