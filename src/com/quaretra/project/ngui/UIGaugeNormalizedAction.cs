using UnityEngine;

namespace com.quaretra.project.ngui
{
	/// <summary> Moves a 0..1 gauge value to a new one over Duration seconds (Play, then Update_ with the time each frame). </summary>
	public class UIGaugeNormalizedAction : MonoBehaviour
	{
		public enum ACTION_STATE
		{
			STOP,
			PLAY,
		}
		
		public float Duration = 0.5f;
		
		private float from;
		private float to;
		private float startTime;
		
		public float Value{ get; private set; }
		public ACTION_STATE State{ get; private set; }
		
		// jumps to the value
		public void Set(float value)
		{
			this.Value = value;
			this.State = ACTION_STATE.STOP;
		}
		
		// starts moving to the value from the time given; false when there is nothing to move (the value is set at once)
		public bool Play(float value, float time)
		{
			if(this.Value == value || 0f >= this.Duration)
			{
				this.Set(value);
				return false;
			}
			this.from = this.Value;
			this.to = value;
			this.startTime = time;
			this.State = ACTION_STATE.PLAY;
			return true;
		}
		
		public void Update_(float time)
		{
			float t = (time - this.startTime) / this.Duration;
			if(1f <= t){ this.Set(this.to); }
			else{ this.Value = Mathf.Lerp(this.from, this.to, t); }
		}
	}
}
