using UnityEngine;

namespace com.quaretra.project.ngui
{
	/// <summary> An NGUI object with its sprite and legacy animation looked up once. </summary>
	public class UICache : MonoBehaviour
	{
		private GameObject target;
		private UISprite cachedSprite;
		private Animation cachedAnimation;
		private AnimationState cachedAnimState;
		
		public new GameObject gameObject
		{
			get{ return (this.target ? this.target : base.gameObject); }
		}
		public new Transform transform
		{
			get{ return this.gameObject.transform; }
		}
		
		// an object without a sprite or an animation gets a blank one, so they can always be asked
		public UISprite sprite
		{
			get
			{
				if(!this.cachedSprite)
				{
					this.cachedSprite = this.gameObject.GetComponent<UISprite>();
					if(!this.cachedSprite){ this.cachedSprite = this.gameObject.AddComponent<UISprite>(); }
				}
				return this.cachedSprite;
			}
		}
		public Animation animation
		{
			get
			{
				if(!this.cachedAnimation)
				{
					this.cachedAnimation = this.gameObject.GetComponent<Animation>();
					if(!this.cachedAnimation){ this.cachedAnimation = this.gameObject.AddComponent<Animation>(); }
				}
				return this.cachedAnimation;
			}
		}
		// the state of the default clip (of a clip without a name when there is none)
		public AnimationState defaultAnimState
		{
			get
			{
				if(null == this.cachedAnimState)
				{
					AnimationClip clip = this.animation.clip;
					this.cachedAnimState = this.animation[(null != clip) ? clip.name : string.Empty];
				}
				return this.cachedAnimState;
			}
		}
		
		public void Rebuild(GameObject go, bool visible)
		{
			this.target = go;
			this.Rebuild(visible);
		}
		public void Rebuild(bool visible)
		{
			this.cachedSprite = null;
			this.cachedAnimation = null;
			this.cachedAnimState = null;
			this.gameObject.SetActive(visible);
		}
		
		// show and play the default clip (from its start when rewind), or stop and hide
		public void AnimationPlayAndShow(bool show, bool rewind = true)
		{
			if(show)
			{
				this.gameObject.SetActive(true);
				this.Play(this.defaultAnimState, rewind);
			}else{
				this.animation.Stop();
				this.gameObject.SetActive(false);
			}
		}
		// hides the object once its animation has ended
		public void AnimationAutoHide()
		{
			if(this.gameObject.activeSelf && !this.animation.isPlaying)
			{ this.gameObject.SetActive(false); }
		}
		public void ChangeAnimByClipAndState(AnimationClip clip, AnimationState state)
		{
			this.animation.clip = clip;
			this.cachedAnimState = state;
		}
		// shows the object and plays the named clip from its start
		public void PlayAnimation(string name)
		{
			this.gameObject.SetActive(true);
			this.Play(this.animation[name], true);
		}
		
		private void Play(AnimationState state, bool rewind)
		{
			if(rewind){ state.time = 0f; }
			this.animation.Play(state.name);
		}
	}
}
