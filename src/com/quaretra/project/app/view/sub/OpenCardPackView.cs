/*
 * Shows a card pack that loops an idle animation until it is touched, then plays an opening
 * animation and hands control to a caller-supplied callback. Open sets up the pack art and text
 * and enters Loop. OnTouch plays the sound and runs a white fade out and back in, and the end of
 * that fade switches to Open. Update polls the animation and moves to Complete once it stops,
 * which fires the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using com.quaretra.project.app.control.contents;

namespace com.quaretra.project.app.view.sub
{
  public class OpenCardPackView : View
  {
    private const int ANIM_LOOP = 0;
    /// <summary>
    /// Indices into anim's clip list, selected through SelectedIndex before ForcePlay.
    /// </summary>
    private const int ANIM_OPEN = 1;

    [SerializeField]
    private TYPE type;

    private STATE state;
    [SerializeField]
    private ButtonCache button;
    [SerializeField]
    private AnimationClips anim;
    [SerializeField]
    private Image packCutting;
    [SerializeField]
    private CardPackView pack;
    [SerializeField]
    private Text touch;

    private Action nextCallback;
    private string openSound;

    public STATE State { get { return state; } }

    enum TYPE { Normal, Premium };
    public enum STATE { Loop, Open, Complete };

    public OpenCardPackView()
    { }

    public void Open(Action nextCallback, int packSpriteIndex, string touchText, string openSound)
    {
      this.nextCallback = nextCallback;
      gameObject.SetActive(true);
      if (!button.Interactable)
      {
        button.Interactable = true;    // 터치 준비
      }
      if (type == TYPE.Normal)
      {
        pack.Refresh(packSpriteIndex, false);
        // Normal packs copy the freshly refreshed pack sprite onto packCutting, so Refresh has to
        // run first.
        packCutting.sprite = pack.Image.sprite;
      }
      else
      {
        pack.Refresh(packSpriteIndex, true);
      }
      touch.text = touchText;
      this.openSound = openSound;

      SetState(STATE.Loop);
    }
    
    public void Close()
    {
      nextCallback = null;
      gameObject.SetActive(false);
    }

    private void SetState(STATE state)
    {
      this.state = state;
      switch (this.state)
      {
        case STATE.Loop:
          anim.SelectedIndex = ANIM_LOOP;
          anim.Ani.ForcePlay(true);
          button.Interactable = true;
          break;
        case STATE.Open:
          anim.SelectedIndex = ANIM_OPEN;
          anim.Ani.ForcePlay(true);
          // The button stays off during Open so a second touch can't restart the fade and
          // animation sequence.
          button.Interactable = false;
          break;
        case STATE.Complete:
          if (nextCallback != null) nextCallback();
          // Cleared right after the call so the callback fires at most once per Open; Close also
          // clears it.
          nextCallback = null;
          break;
      }
    }

    private void Update()
    {
      switch (state)
      {
        case STATE.Open:
          if (!anim.Ani.isPlaying)
          {
            SetState(STATE.Complete);
          }
          break;
      }
    }

    public void OnTouch()
    {
      SoundFx.Play(openSound);
      button.Interactable = false;      // 버튼 터치방지
      Fade.Out(Color.white, 0.1f, () =>
      {
        Fade.In(Color.white, 0.1f, () =>
        {
          SetState(STATE.Open);
        });
      });
    }
  }
}
