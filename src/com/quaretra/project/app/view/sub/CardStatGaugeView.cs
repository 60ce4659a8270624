/*
 * Shows one card stat as a GaugeFrame bar with a rise bar behind it. ApplyGauge sets both fills
 * from max, current and a gain, so the rise bar marks how far the new value passes the old one.
 * Other calls set colors, the tail and the decoration animation, and Clear resets them all.
 */
namespace com.quaretra.project.app.view.sub
{
    using UnityEngine;
    using UnityEngine.UI;

    public class CardStatGaugeView : View
    {
        [SerializeField]
        GaugeFrame                      gaugeFrame;
        [SerializeField]
        Image                           riseBar;


        public float                    Value {
            get { return gaugeFrame != null ? gaugeFrame.Value : (float)0; }
            set { if (gaugeFrame != null) { gaugeFrame.Value = value; } }
        }

        public Image RiseBar {
            get { return riseBar; }
        }


        /// <summary>
        /// With max 100, current 60 and delta 20, the rise bar fills to 0.6 and the frame to 0.4.
        /// When delta is at least current, the frame value is left unchanged. A max or current of
        /// zero or below changes nothing.
        /// </summary>
        public void ApplyGauge(int max, int current, int delta) {

            if((0<max) && (0 < current))
            {
                if(0 < delta) {
                    riseBar.fillAmount = (float)current / (float)max;
                    var rv = current - delta;
                    if (0 < rv) {
                        gaugeFrame.Value = (float)rv / (float)max;
                    }

                }
                else
                {
                    gaugeFrame.Value = (float)current / (float)max;
                }
            }
        }

        public void ApplyColor(Color32 backColor, Color32 riseColor, Color32 barColor) {
            gaugeFrame.Background.color = backColor;
            gaugeFrame.Bar.color = barColor;
            riseBar.color = riseColor;
        }

        public void ShowTail() {
            gaugeFrame.IsActiveTail = true;
        }

        public void HideTail() {
            gaugeFrame.IsActiveTail = false;
        }

        public void PlayDecoration(bool isRewind = true) {
            gaugeFrame.IsActiveDecoration = true;
            gaugeFrame.DecorationCache.AnimationPlayAndShow(true, isRewind);
        }

        public void StopDecoration() {
            gaugeFrame.IsActiveDecoration = false;
            gaugeFrame.DecorationCache.AnimationPlayAndShow(false, true);
        }

        /// <summary>
        /// Zeroes both fills, hides the tail and stops the decoration with rewind.
        /// </summary>
        public void Clear() {
            gaugeFrame.Value = (float)0;
            riseBar.fillAmount = (float)0;

            HideTail();
            StopDecoration();
        }
    }
}
