using UnityEngine;

/// <summary> Receives the events an AnimationEvent component forwards from its animation clip. </summary>
public abstract class AnimationEventListener : MonoBehaviour
{
	public abstract void OnAnimationEvent();
}
