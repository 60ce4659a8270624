/*
 * Clicking fades the overlay image's alpha up to alphaValue over fadeInTime. After fadeOutTime it
 * snaps the alpha back to zero. OnEnable starts the image fully transparent. The delay runs as a
 * coroutine handed to CoroutineTaskManager rather than being started on this component.
 */
using Ext.Unity3D;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using com.quaretra.project;

public class ButtonClickEffect: ManagedComponent, IPointerClickHandler {
	[SerializeField] Image effectImage = null;
  [SerializeField] float alphaValue = 0.0f;
	[SerializeField] float fadeInTime = 0.0f;
	[SerializeField] float fadeOutTime = 0.0f;

  float fadeTime = 0.0f;

	void OnEnable() {
		effectImage.canvasRenderer.SetAlpha (0.0f);
	}

	public void OnPointerClick(PointerEventData eventData) {
		effectImage.CrossFadeAlpha (alphaValue , fadeInTime , true);
		CoroutineTaskManager.AddTask (Fade (fadeOutTime , () => {
			effectImage.CrossFadeAlpha (0.0f , 0.0f , true);
		}));
	}

	IEnumerator Fade (float time , System.Action resultCallback) {
		WaitForEndOfFrame wfef = new WaitForEndOfFrame ();
		if (time != 0) {
			fadeTime = 0;
			while( fadeTime < time ) {
				// Unscaled time is used, so the delay still elapses while Time.timeScale is 0.
				fadeTime += Time.unscaledDeltaTime;
				yield return wfef;
			}
		}
    if( resultCallback != null ) {
      resultCallback();
    }
  }
}
