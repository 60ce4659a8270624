/*
 * Login form on top of InputPopup. It sets the email and password header texts from Params and,
 * from isKorean, activates exactly one of the Korean or English password objects. A
 * forgot-password click is passed to the caller's handler along with the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.popup {
    public class LoginPopup : InputPopup {
        [SerializeField] Text headerEmail = null;
        [SerializeField] Text headerPassword = null;
        [SerializeField] GameObject objPasswordKr = null;
        [SerializeField] GameObject objPasswordEn = null;

        public class Params : InputPopup.Params {
            public string headerEmail;
            public string headerPassword;
            public bool isKorean;
            public Action<LoginPopup> onClickedForgotPwHandler;
        }

        public Text HeaderEmail {
            get { return headerEmail; }
        }

        public Text HeaderPassword {
            get { return headerPassword; }
        }

        protected override void OnBuild() {
            base.OnBuild();

            Params args = (Params) paramBuffer;

            headerEmail.text = args.headerEmail;
            headerPassword.text = args.headerPassword;

            objPasswordKr.SetActive(args.isKorean);
            objPasswordEn.SetActive(!args.isKorean);
        }

        public void OnClickedForgotPw() {
            var args = (Params) paramBuffer;
            // With no handler set, the click does nothing.
            if (args.onClickedForgotPwHandler != null)
                args.onClickedForgotPwHandler(this);
        }
    }
}
