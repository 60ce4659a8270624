/*
 * Drives a two-state slide switch. Each of the two Items, on and off, has its own button, slide
 * target, label and background color. Setup puts the follower at the side for the requested state
 * and shows that side's button. OnClick starts a coroutine through CoroutineTaskManager that
 * slides the follower and the starting side's target across, swaps the labels partway, then sets
 * the final state. IsMoving stays true from OnClick until the final callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using com.quaretra.project;

namespace Ext.Unity3D.UI {
  public class ButtonToggle : com.quaretra.project.app.view.View {
    public delegate void OnChangeEvent(bool isOn);

    [System.Serializable]
    public class Item {
      public UnityEngine.Color backgroundColor;
      public Button button;
      public Transform target;
      public Graphic text;
      public Sprite textSprite;
      public string textString;
    }

    [SerializeField]
    private Image background;
    [SerializeField]
    private Item onItem;
    [SerializeField]
    private Item offItem;
    [SerializeField]
    private Transform follower;
    [SerializeField]
    private float totalTime;
    [SerializeField]
    private float switchTime;

    [SerializeField]
    private bool isOn = false;

    public OnChangeEvent onValueChanged;

    public Color32 OnColor {
      get { return onItem.backgroundColor; }
      set { onItem.backgroundColor = value; }
    }

    public Color32 BackgroundColor {
      get { return onItem.backgroundColor; }
      set { onItem.backgroundColor = value; }
    }

    public bool IsOn {
      get { return isOn; }
    }

    public bool IsMoving { get; private set; }

    /// <summary>
    /// An empty string keeps the text already stored; stored strings only reach the labels through
    /// the callbacks OnClick passes to the tween.
    /// </summary>
    public void Setup(bool isOn, string onText = "", string offText = "") {
      if (0 < onText.Length) {
        onItem.textString = onText;
      }

      if (0 < offText.Length) {
        offItem.textString = offText;
      }

      if (isOn) {
        follower.SetLocalPositionX(onItem.target.localPosition.x);
      }
      else {
        follower.SetLocalPositionX(offItem.target.localPosition.x);
      }
      SetSwitch(isOn);
    }

    private void SetText(string onTextString, string offTextString) {
      Text onText = (onItem.text as Text);
      if (onText != null) {
        onText.text = onTextString;
      }

      Text offText = (offItem.text as Text);
      if (offText != null) {
        offText.text = offTextString;
      }
    }

    private void SetText(Sprite onTextSprite, Sprite offTextSprite) {
      Image onImage = (onItem.text as Image);
      if (onImage != null) {
        onImage.sprite = onTextSprite;
        onImage.SetNativeSize();
      }

      Image offImage = (offItem.text as Image);
      if (offImage != null) {
        offImage.sprite = offTextSprite;
        offImage.SetNativeSize();
      }
    }

    /// <summary>
    /// Only the current side's button is active, so just one of the two can be clicked at a time.
    /// </summary>
    private void SetSwitch(bool isOn) {
      this.isOn = isOn;
      onItem.button.gameObject.SetActive(this.isOn);
      offItem.button.gameObject.SetActive(!this.isOn);
      background.color = this.isOn ? onItem.backgroundColor : offItem.backgroundColor;
    }

    /// <summary>
    /// isOn is the state being switched to, so the tween starts from the opposite side; for
    /// example, true slides from offItem's target x to onItem's target x.
    /// </summary>
    public void OnClick(bool isOn) {
      Item startItem;
      Item endItem;
      if (isOn) {
        startItem = offItem;
        endItem = onItem;
      }
      else {
        startItem = onItem;
        endItem = offItem;
      }

      IsMoving = true;
      // The first callback runs once and puts each side's text and sprite on the other side's
      // label, then reports isOn to onValueChanged. The second restores the labels, commits the
      // state and clears IsMoving after the move ends.
      CoroutineTaskManager.AddTask(TweenPosition(startItem, endItem, totalTime, () => {
        SetText(offItem.textString, onItem.textString);
        SetText(offItem.textSprite, onItem.textSprite);
        if (onValueChanged != null) {
          onValueChanged(isOn);
        }
      }, () => {
        SetText(onItem.textString, offItem.textString);
        SetText(onItem.textSprite, offItem.textSprite);
        SetSwitch(isOn);
        IsMoving = false;
      }));
    }

    private IEnumerator TweenPosition(Item startItem, Item endItem, float time, Action switchCallback, Action resultCallback) {
      WaitForEndOfFrame wfef = new WaitForEndOfFrame();
      float start = startItem.target.localPosition.x;
      float end = endItem.target.localPosition.x;
      follower.SetLocalPositionX(start);
      startItem.button.interactable = false;
      isSwitch = false;
      // A zero duration skips the loop, so the follower jumps to the end and the switch callback
      // runs below.
      if (time != 0f) {
        _tweenTime = 0f;
        var newPosition = 0f;
        while (_tweenTime < time) {
          newPosition = easeOutQuad(start, end, _tweenTime / time);
          follower.SetLocalPositionX(newPosition);
          startItem.target.SetLocalPositionX(newPosition);
          // Unscaled time keeps the slide running while Time.timeScale is zero or slowed.
          _tweenTime += Time.unscaledDeltaTime;
          // If switchTime exceeds the total time, this never fires inside the loop and the check
          // after it runs the callback.
          if (!isSwitch && switchTime <= _tweenTime) {
            isSwitch = true;
            if (switchCallback != null) {
              switchCallback();
            }
          }
          yield return wfef;
        }
      }

      follower.SetLocalPositionX(end);
      // The start side's target rode along with the follower and is put back at its own x here.
      startItem.target.SetLocalPositionX(start);
      startItem.button.interactable = true;
      if (!isSwitch) {
        isSwitch = false;
        if (switchCallback != null) {
          switchCallback();
        }
      }

      if (resultCallback != null) {
        resultCallback();
      }
    }

    private bool isSwitch;

    /// <summary>
    /// Quadratic ease-out from start to end for val in 0..1; for example, start 0, end 100 and val
    /// 0.5 give -100 * 0.5 * -1.5 = 75.
    /// </summary>
    private float easeOutQuad(float start, float end, float val) {
      end -= start;
      return -end * val * (val - 2) + start;
    }

    private float _tweenTime;
  }
}
