/*
 * Shows a two-choice language picker, Korean and English, whose highlight follows the value last
 * passed to Refresh. OnBuild stores the opening language in both prevLanguage and nextLanguage,
 * treats -1 as nothing chosen yet, and draws once. A button press in OnSelect marks a choice and
 * hands the chosen code, with the popup itself, to the caller's updateCallback; the highlight only
 * changes when Refresh is called again. On an OK result, OnClickOverride writes the final language
 * and whether it differs from the opening one into the Result.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.popup {
    public class LanguagePopup : Popup {

        [SerializeField] Language english = null;
        [SerializeField] Language korean = null;

        /// <summary>
        /// prevLanguage holds the language at open time and nextLanguage the one currently drawn;
        /// comparing them gives Result.isChanged.
        /// </summary>
        short prevLanguage = 0;
        short nextLanguage = 0;

        /// <summary>
        /// Stays false only while no language is known: OnBuild sets it from a param other than -1,
        /// and any OnSelect call sets it.
        /// </summary>
        bool isSelected = false;

        /// <summary>
        /// The values are the short codes used in Params.language, Result.language and
        /// updateCallback: 0 for Korean, 1 for English.
        /// </summary>
        private enum STATE {
            koKR = 0,
            enUS = 1
        }

        [System.Serializable]
        class Language {
            public Ext.Unity3D.UI.ButtonCache button = null;
            public Image selectedBox = null;
        }

        public class Params : Popup.Params {
            public System.Action<LanguagePopup, short> updateCallback = null;
            public short language = 0;
        }

        public class Result : Popup.Result {
            public bool isChanged = false;
            public short language;

            public override void Clear() {
                base.Clear();
                isChanged = false;
                // -1 is the same no-language value that OnBuild treats as nothing selected.
                language = -1;
            }
        }

        protected override void OnBuild() {
            base.OnBuild();

            Params args = (Params)paramBuffer;

            prevLanguage = args.language;
            nextLanguage = args.language;

            // For example, opening with -1 makes Refresh disable OK and hide the X button, so a
            // language must be picked first.
            isSelected = args.language == -1 ? false : true;

            Refresh(nextLanguage);
        }

        protected override bool OnClickOverride(GameObject go) {
            if (retBuffer.isOk) {
                Result ret = (Result)retBuffer;

                // Filled only when the result is OK; for example, opened with 0 and left at 1
                // gives isChanged true and language 1. Every click returns true.
                ret.isChanged = !nextLanguage.Equals(prevLanguage);
                ret.language = nextLanguage;
            }

            return true;
        }

        protected override Popup.Result AllocResultType() {
            return new Result();
        }

        public void Refresh(short language, string message = "") {
            Params args = (Params)paramBuffer;

            nextLanguage = language;

            // Both options are reset to grey before one is lit, so repeated Refresh calls never
            // leave two highlighted.
            english.selectedBox.gameObject.SetActive(false);
            english.button.Label.color = new Color32(120, 120, 120, 255);
            korean.selectedBox.gameObject.SetActive(false);
            korean.button.Label.color = new Color32(120, 120, 120, 255);

            if (isSelected == false) {
                BtnOkEnable = false;

                BtnXVisible = false;
            }
            else {
                // A code other than 0 or 1 matches no case, so both stay grey while OK is still
                // enabled.
                switch ((STATE)language) {
                    case STATE.koKR:
                        korean.selectedBox.gameObject.SetActive(true);
                        korean.button.Label.color = Color.white;
                        break;
                    case STATE.enUS:
                        english.selectedBox.gameObject.SetActive(true);
                        english.button.Label.color = Color.white;
                        break;
                }

                // An empty or null message keeps the current MessageString.
                if (string.IsNullOrEmpty(message) == false)
                    MessageString = message;

                BtnOkEnable = true;
            }
        }

        public void OnSelect(GameObject go) {
            Params args = (Params)paramBuffer;

            // Set before the callback runs, so a Refresh called from inside the callback lights
            // the choice and enables OK.
            isSelected = true;

            if (go == english.button.gameObject) {
                if (args.updateCallback != null)
                    args.updateCallback(this, (short)STATE.enUS);
            }
            else if (go == korean.button.gameObject) {
                if (args.updateCallback != null)
                    args.updateCallback(this, (short)STATE.koKR);
            }
        }
    }
}
