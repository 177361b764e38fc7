/*
 * Signs a player in from the e-mail and password fields. The inputs are checked on the screen
 * first, then a sign-in request is sent while the spinner shows. The request's final status picks
 * a pair of popup texts. On success, this screen's nav pop is given to the popup as its action; on
 * failure the screen stays in place. The fields are cleared each time the screen is shown.
 */
using System;
using UnityEngine;

using JaldaTor.Control;
using MisaTro.Services;
using MisaTro.Utilities;
using TaldeVex.Backend.Com;
using TaldeVex.Domain.Request;
using Elvator.UI.Master;

namespace Elvator.UI.Registration
{
    /// <summary>
    /// Sign in with e-mail and password: checked on the screen as CreateAccount checks them, then
    /// sent with PlayerCom.RequestSignIn as a sign-in; its statuses are shown as CreateAccount shows them.
    /// </summary>
    public class SignInViewController : UIViewControllerDynamic, INavBarStackable
    {
        #region Outlets
        [UIOutlet("EmailInput")]
        public UIInput EmailInput { get; set; }
        [UIOutlet("PasswordInput")]
        public UIInput PasswordInput { get; set; }
        [UIOutlet("SubmitButton")]
        public UIButton SubmitButton { get; set; }
        [UIOutlet("ForgotPasswordButton")]
        public UIButton ForgotPasswordButton { get; set; }
        #endregion

        #region INavBar Implementation
        public string NavBarTitle { get { return LocalizationCenter.Localize("#SignInScreenTitle"); } }
        public UINavStackController NavController { get; set; }
        public void OnPush() { }
        public void OnPop() { }
        public bool HideNavBarOnShow { get { return false; } }
        #endregion

        protected override void ViewDidShow()
        {
            base.ViewDidShow();
            // Both fields are cleared on every show, so returning to this screen does not keep an
            // earlier password.
            EmailInput.value = String.Empty;
            PasswordInput.value = String.Empty;
        }

        [UIAction("SubmitButtonPressed")]
        public void SubmitButtonPressed()
        {
            string email = EmailInput.value;
            string password = PasswordInput.value;

            // A failed check shows a popup and sends nothing.
            if (!EmailValidationUtil.IsValidEmail(email))
            {
                UIMasterController.Instance.ShowPopup("#PopupCreateAccountInvalidInputEmailTitle", "#PopupCreateAccountInvalidInputEmailBody", null, "#PopupGenericOkButton");
                return;
            }
            // A password needs at least 5 characters: "abcd" is refused and "abcde" passes.
            if (string.IsNullOrEmpty(password) || password.Length < 5)
            {
                UIMasterController.Instance.ShowPopup("#PopupCreateAccountInvalidInputPasswordTitle", "#PopupCreateAccountInvalidInputPasswordBody", null, "#PopupGenericOkButton");
                return;
            }

            UIMasterController.Instance.ShowSpinner();
            // The spinner stays up until the request reports one of the statuses
            // SignInRequestComplete handles.
            ComRepository.GetPlayerComInstance().RequestSignIn(email, password, false, true, SignInRequestComplete);
        }

        [UIAction("ForgotPasswordButtonPressed")]
        public void ForgotPasswordButtonPressed()
        {
            // The forgotten-password screen is pushed on this screen's nav stack, so going back
            // returns here.
            NavController.Push((INavBarStackable)UIControllerLibrary.Instance.ForgottenPassword.Controller);
        }

        public void SignInRequestComplete(object sender, BaseRequest.RequestStatusChangedEventArgs e)
        {
            string key;
            // Each handled status maps to a key prefix, and "Title" and "Body" are appended to it
            // for the popup.
            switch (e.NewStatus)
            {
                case "INVALID_EMAIL_ADDRESS": key = "#PopupCreateAccountInvalidInputEmail"; break;
                case "INVALID_LOGIN_DETAILS":
                case "PLAYER_NOT_FOUND": key = "#PopupSignInInvalidLoginDetails"; break;
                case "NOT_INITIALIZED":
                case "LOGIC_FAILURE":
                case "REQUEST_ERROR":
                case "SERVER_ERROR": key = "#PopupCreateAccountGeneralError"; break;
                case "CONNECTION_FAILURE": key = "#PopupCreateAccountConnectionFailure"; break;
                case "SUCCESS": key = "#PopupSignInSuccess"; break;
                // Any other status is ignored, which leaves the spinner up.
                default: return;
            }
            // Analytics receives one page name for success and another for every handled failure.
            ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage(e.NewStatus == "SUCCESS" ? "SignInSuccess" : "SignInError");
            UIMasterController.Instance.HideSpinner();
            // Only a success passes NavController.Pop as the popup's action. After a failure the
            // screen stays for another try.
            UIMasterController.Instance.ShowPopup(key + "Title", key + "Body", e.NewStatus == "SUCCESS" ? (Action)NavController.Pop : null, "#PopupGenericOkButton");
        }
    }
}
