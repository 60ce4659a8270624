using UnityEngine;

public class AnimationEvent : MonoBehaviour
{
	//Use to invoke event(s) from an Animation Clip.

	[SerializeField] public AnimationEventListener listener = null;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void OnTrigger()
	{
		// With no listener assigned, the clip event is silently ignored.
		if (listener != null)
		{
			listener.OnAnimationEvent();
		}
	}
}
