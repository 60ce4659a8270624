/*
 * Runs a two-step leave dialog on top of InputPopup. OnBuild fills the warning, input prompt,
 * email and header texts from Params and opens on step 1, the warning. In step 1, an OK click
 * switches to step 2, which hides the warning and shows InputPopup's input and verify areas. In
 * step 2, clicks go to InputPopup's own handling.
 */
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.popup
{
    public class LeaveRegularPopup : InputPopup
    {
        [SerializeField] UICache warringBase = null;
        [SerializeField] Text warringText = null;
        [SerializeField] Text inputText = null;
        [SerializeField] Text headerEmail = null;
        [SerializeField] Text email = null;
        [SerializeField] Text headerPassword = null;
        [SerializeField] Text headerRetypePassword = null;

        /// <summary>
        /// Holds 1 or 2, matching the Step enum values; it decides how OnClickOverride routes
        /// clicks.
        /// </summary>
        int step = 0;

        public Text HeaderPassword
        {
            get { return headerPassword; }
        }

        public Text HeaderRetypePassword
        {
            get { return headerRetypePassword; }
        }

        public class Params : InputPopup.Params
        {
            public string warringMsg;
            public string inputMsg;
            public string email;
            public string headerEmail;
            public string headerPassword;
            public string headerRetypePassword;
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            Params args = (Params)paramBuffer;

            warringText.text = args.warringMsg;
            inputText.text = args.inputMsg;
            email.text = args.email;
            headerEmail.text = args.headerEmail;
            headerPassword.text = args.headerPassword;
            headerRetypePassword.text = args.headerRetypePassword;

            ShowStep(1);
        }

        protected override bool OnClickOverride(GameObject go) {
            // In step 1, an OK result moves to step 2 and returns false; any other click in step 1
            // returns true.
            if (step == 1) {
                if (retBuffer.isOk) {
                    ShowStep(2);
                    return false;
                }
                return true;
            }
            else
                return base.OnClickOverride(go);
        }

        /// <summary>
        /// These values match the ints passed to ShowStep, which takes a plain int.
        /// </summary>
        public enum Step { Warning = 1, UserAuth = 2 }

        public void ShowStep(int step) {
            this.step = step;
            // OK is enabled only in step 1; ShowStep leaves it disabled in step 2.
            BtnOkEnable = 1 == this.step;

            warringBase.gameObject.SetActive(1 == this.step);

            inputBase.gameObject.SetActive(2 == this.step);
            verifyBase.gameObject.SetActive(2 == this.step);
        }
    }
}
