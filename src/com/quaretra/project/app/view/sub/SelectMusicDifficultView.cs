/*
 * Shows one difficulty choice as a toggle whose label image is tinted with one of two serialized
 * colors.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
  public class SelectMusicDifficultView : View {
    [SerializeField]
    private Toggle toggle;
    [SerializeField]
    private Image text;
    [SerializeField]
    private Color32 onTextColor;
    [SerializeField]
    private Color32 offTextColor;

    public Color32 OnTextColor {
      get { return onTextColor; }
      set { onTextColor = value; }
    }

    public Color32 OffTextColor {
      get { return offTextColor; }
      set { offTextColor = value; }
    }

    /// <summary>
    /// Sets the toggle and the tint together so they always match the same state.
    /// </summary>
    public void Refresh(bool isOn) {
      toggle.isOn = isOn;
      text.color = (isOn ? onTextColor : offTextColor);
    }
  }
}
