using System.Collections;
using System.Collections.Generic;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
    public class TipView : View {

        public delegate string OnMessageCallback();

        [SerializeField]
        protected UICache iconBase;

        [SerializeField]
        protected Image icon;

        [SerializeField]
        protected UICache messageBase;

        [SerializeField]
        protected Text message;

        private bool isSetup;

        private void Awake() {
            isSetup = false;
        }

        /// <summary>
        /// A null callback leaves the view untouched. Otherwise the first text is laid out now but
        /// stays hidden until delayTime has passed.
        /// </summary>
        public void Setup(float delayTime, float displayTerm, OnMessageCallback callback) {
            if (callback == null)
                return;

            isSetup = true;
            string text = callback();
            SetText(text);

            Inactive();

            CoroutineTaskManager.AddTask(

                OnLoop(
                    new CancellableSignal(() => this == null || !isSetup)
                    , delayTime, displayTerm, callback));
        }

        private IEnumerator OnLoop(CancellableSignal signal, float delayTime, float displayTerm, OnMessageCallback callback) {
            if (callback == null)
                yield break;

            if (0 < delayTime) {
                yield return new WaitForSeconds(delayTime);
            }

            WaitForSeconds wfs = new WaitForSeconds(displayTerm);
            Active();
            // With a displayTerm of zero or less the tip is shown once and its text is never
            // refreshed.
            if (0 < displayTerm) {
                while (true) {
                    string text = callback();
                    // Empty text keeps the previous message on screen.
                    if (!string.IsNullOrEmpty(text)) {
                        SetText(text);
                    }
                    yield return wfs;

                    if (CancellableSignal.IsCanceled(signal))
                        yield break;
                }
            }
        }

        private string SetText(string text) {
            if(string.IsNullOrEmpty(text))
            {
                return null;
            }

            message.text = text;

            // The layout is forced now so that preferredWidth and the line count reflect the new
            // text before positioning.
            ContentSizeFitter sizeFitter = message.GetComponent<ContentSizeFitter>();
            if(sizeFitter)
            {
                sizeFitter.SetLayoutHorizontal();
                sizeFitter.SetLayoutVertical();
            }

            // With a height of 60 and 3 lines, oneLineHeight is 30 and the icon is raised by 15 ×
            // 2 = 30.
            float oneLineHeight = message.rectTransform.GetHeight() * 0.5f;
            int lineCount = message.cachedTextGeneratorForLayout.lineCount;
            float otherLineHeight = oneLineHeight * 0.5f * (lineCount-1);

            float iconWidth = icon.rectTransform.GetWidth();
            float textWidth = message.preferredWidth;
            float totalWidth = iconWidth + textWidth;

            // Centres icon plus text: an icon of 40 and text of 200 give -120 + 40 = -80.
            float iconBaseX = -totalWidth * 0.5f + iconWidth;
            float textBaseX = -totalWidth * 0.5f + iconWidth;

            iconBase.transform.SetLocalPositionXY(iconBaseX, otherLineHeight);
            messageBase.transform.SetLocalPositionX(textBaseX);

            return text;
        }

        public void Stop() {
            isSetup = false;
            Inactive();
        }
    }
}
