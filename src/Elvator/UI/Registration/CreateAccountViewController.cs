/*
 * Drives an account-creation screen that sits on a navigation stack. Each time the screen shows,
 * it clears the email and password fields. The user can toggle password visibility and a
 * partner-offers tick box, and on submit the inputs are checked locally before a request goes to
 * the player backend. Status updates come back through CreateAccountRequestComplete, which hides
 * the spinner shown at submit and opens a popup chosen by the status; on success, that popup's
 * action pops this screen. Two private flags carry state between callbacks: passwordShown drives
 * the visibility toggle, and partnerOffersCheck is sent with the request.
 */
using System;
using UnityEngine;
using JaldaTor.Control;
using MisaTro.Utilities;
using TaldeVex.Backend.Com;
using TaldeVex.Domain.Request;
using MisaTro.Services;
using Elvator.UI.Master;
using Elvator.UI.Shared;

namespace Elvator.UI.Registration
{
    public class CreateAccountViewController : UIViewControllerDynamic, INavBarStackable
    {
        /// <summary>
        /// True while the password is displayed as plain text. It starts false, so the first press
        /// of the toggle reveals the password.
        /// </summary>
        private bool passwordShown;
        /// <summary>
        /// Kept in step with TickBox's active state and sent as the partner-offers argument of the
        /// request. ViewDidShow does not reset it, so the choice carries over when the screen is
        /// shown again.
        /// </summary>
        private bool partnerOffersCheck;
        public string NavBarTitle
        {
            // Localized on every read, so the title follows the language that is active when the
            // nav bar asks for it.
            get { return LocalizationCenter.Localize("#CreateAccountScreenTitle"); }
        }

        /// <summary>
        /// Assigned from outside this class. It must be set before the sign-in link is pressed or a
        /// SUCCESS status arrives, because both of those use it.
        /// </summary>
        public UINavStackController NavController { get; set; }

        public void OnPush()
        {
        }

        public void OnPop()
        {
        }

        public bool HideNavBarOnShow
        {
            get { return false; }
        }

        protected override void ViewDidShow()
        {
            base.ViewDidShow();
            // Both fields are emptied on every show so an earlier entry, including a password, is
            // not left behind. passwordShown is not reset here, so the password field keeps
            // whichever input type the toggle last set.
            EmailInput.value = String.Empty;
            PasswordInput.value = String.Empty;
        }

        #region IUIController Members

        [UIOutlet("EmailText")]
        public UILabel EmailText { get; set; }

        [UIOutlet("PasswordText")]
        public UILabel PasswordText { get; set; }

        [UIOutlet("SecureEntryToggleLabel")]
        public UILabel SecureEntryToggleLabel { get; set; }

        [UIOutlet("SecureEntryToggleButton")]
        public UIButton SecureEntryToggleButton { get; set; }

        [UIOutlet("TickBox")]
        public UISprite TickBox { get; set; }

        [UIOutlet("AlreadyHaveAnAccountButton")]
        public UIButton AlreadyHaveAnAccountButton { get; set; }

        [UIOutlet("SubmitButton")]
        public UIButton SubmitButton { get; set; }

        [UIOutlet("AlreadyHaveAnAccountIcon")]
        public UISprite AlreadyHaveAnAccountIcon { get; set; }

        [UIOutlet("AlreadyHaveAnAccountLabel")]
        public UILabel AlreadyHaveAnAccountLabel { get; set; }

        [UIOutlet("EmailInput")]
        public UIInput EmailInput { get; set; }

        [UIOutlet("PasswordInput")]
        public UIInput PasswordInput { get; set; }

        [UIOutlet("PartnerOffersCheckBox")]
        public UIButton PartnerOffersCheckBox { get; set; }

        [UIOutlet("PartnerOffersCheckBoxLabel")]
        public UILabel PartnerOffersCheckBoxLabel { get; set; }

        [UIOutlet("MainBG")]
        public UISprite MainBG { get; set; }

        [UIOutlet("TickBoxBG")]
        public UISprite TickBoxBG { get; set; }

        [UIOutlet("EMailLabel")]
        public UILabel EMailLabel { get; set; }

        [UIOutlet("TickBoxSprite")]
        public UISprite TickBoxSprite { get; set; }

        [UIOutlet("PasswordLabel")]
        public UILabel PasswordLabel { get; set; }

        [UIOutlet("PasswordBG")]
        public UISprite PasswordBG { get; set; }

        [UIOutlet("SubmitLabel")]
        public UILabel SubmitLabel { get; set; }

        [UIOutlet("EmailInputBG")]
        public UISprite EmailInputBG { get; set; }

        [UIOutlet("PasswordInputBG")]
        public UISprite PasswordInputBG { get; set; }

        #endregion

        #region View Callbacks

        [UIAction("SecureEntryToggleButtonPressed")]
        public void SecureEntryToggleButtonPressed()
        {
            // Both toggle captions are resolved up front from the same pair of keys. loc1 is the
            // "show" caption, placed on the toggle after the password is masked again. loc2 is the
            // "hide" caption, placed after the password is revealed.
            string loc1 = LocalizationCenter.LocalizeNormalized("#ChangePasswordScreenShow", new string[]
            {
                "#ChangePasswordScreenShow",
                "#ChangePasswordScreenHide"
            });
            string loc2 = LocalizationCenter.LocalizeNormalized("#ChangePasswordScreenHide", new string[]
            {
                "#ChangePasswordScreenShow",
                "#ChangePasswordScreenHide"
            });

            // The toggle caption always names the action the next press will take, so hiding the
            // password puts the "show" text on the button and revealing it puts the "hide" text.
            if (passwordShown)
            {
                passwordShown = false;
                string showPasword = loc1;
                SecureEntryToggleLabel.text = showPasword;
                PasswordInput.inputType = UIInput.InputType.Password;

                //unmasked text is masked and displayed 
                if (!String.IsNullOrEmpty(PasswordInput.value))
                {
                    // The displayed label is rewritten directly, with one asterisk per character,
                    // alongside the change of input type. For example, a five-character password
                    // shows as five asterisks.
                    PasswordInput.label.text = GetMaskedText(PasswordInput.value);
                }
            }
            else
            {
                passwordShown = true;
                string hidePassword = loc2;
                SecureEntryToggleLabel.text = hidePassword;
                PasswordInput.inputType = UIInput.InputType.Standard;

                if (!String.IsNullOrEmpty(PasswordInput.value))
                {
                    // The label gets the stored value back, so the plain password replaces the
                    // asterisks written when it was masked.
                    PasswordInput.label.text = PasswordInput.value;
                }
            }
        }

        [UIAction("PartnerOffersChecked")]
        public void PartnerOffersChecked()
        {
            //CheckBox flow
            if (partnerOffersCheck)
            {
                // The tick sprite's visibility is the only visual sign of the check state, so the
                // sprite and the flag are always flipped together.
                TickBox.gameObject.SetActive(false);
                partnerOffersCheck = false;
            }
            else
            {
                TickBox.gameObject.SetActive(true);
                partnerOffersCheck = true;
            }
        }

        [UIAction("SubmitButtonPressed")]
        public void SubmitButtonPressed()
        {
            string emailInput = EmailInput.value;
            string passwordInput = PasswordInput.value;

            // The email is checked first, and the password check runs only when the email passes.
            // If both inputs are invalid, only the email popup appears.
            if (EmailValidationUtil.IsValidEmail(emailInput))
            {
                // Passwords shorter than five characters are rejected locally. For example, "abcd"
                // (length 4) shows this popup and returns, while "abcde" (length 5) goes on to the
                // request.
                if (string.IsNullOrEmpty(passwordInput) || passwordInput.Length < 5)
                {
                    UIMasterController.Instance.ShowPopup("#PopupCreateAccountInvalidInputPasswordTitle",
                                                      "#PopupCreateAccountInvalidInputPasswordBody",
                                                      null,
                                                      "#PopupGenericOkButton");
                    return;
                }

                // Each status case in CreateAccountRequestComplete hides this spinner. A status
                // string that matches no case leaves it up until a listed status arrives.
                UIMasterController.Instance.ShowSpinner();
                // Sends the raw inputs, the partner-offers flag and false as the fourth argument.
                // Every status change of the request is delivered to CreateAccountRequestComplete.
                ComRepository.GetPlayerComInstance().RequestSignIn(emailInput, passwordInput, partnerOffersCheck, false, CreateAccountRequestComplete);
            }
            else
            {
                UIMasterController.Instance.ShowPopup("#PopupCreateAccountInvalidInputEmailTitle",
                                                      "#PopupCreateAccountInvalidInputEmailBody",
                                                      null,
                                                      "#PopupGenericOkButton");
            }
        }

        [UIAction("AlreadyHaveAnAccountButtonPressed")]
        public void AlreadyHaveAnAccountButtonPressed()
        {
            // Pushes the sign-in controller held by the shared library onto this screen's own
            // stack. The cast requires that controller to implement INavBarStackable.
            NavController.Push((INavBarStackable)UIControllerLibrary.Instance.SignIn.Controller);
        }

        public void CreateAccountRequestComplete(object sender, BaseRequest.RequestStatusChangedEventArgs e)
        {
            // Only the listed status strings act, and any other value falls through without
            // effect. Each listed case hides the spinner before showing its popup.
            switch (e.NewStatus)
            {
                case "INVALID_EMAIL_ADDRESS":
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup("#PopupCreateAccountInvalidInputEmailTitle",
                                                      "#PopupCreateAccountInvalidInputEmailBody",
                                                      null,
                                                      "#PopupGenericOkButton");
                    break;
                case "INVALID_LOGIN_DETAILS":
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup("#PopupCreateAccountInvalidLoginDetailsTitle",
                                                      "#PopupCreateAccountInvalidLoginDetailsBody",
                                                      null,
                                                      "#PopupGenericOkButton");
                    break;
                case "NOT_INITIALIZED":
                case "LOGIC_FAILURE":
                    // NOT_INITIALIZED and LOGIC_FAILURE share this branch: both are reported to
                    // analytics as a registration error and then shown the same general-error
                    // popup.
                    ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("RegistrationError");

                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup("#PopupCreateAccountGeneralErrorTitle",
                                                      "#PopupCreateAccountGeneralErrorBody",
                                                      null,
                                                      "#PopupGenericOkButton");
                    break;
                case "CONNECTION_FAILURE":
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup("#PopupCreateAccountConnectionFailureTitle",
                                                      "#PopupCreateAccountConnectionFailureBody",
                                                      null,
                                                      "#PopupGenericOkButton");
                    break;
                case "SUCCESS":
                    // Only this branch and the error branch above send analytics; invalid email,
                    // invalid login details and connection failure do not.
                    ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("RegistrationSuccess");

                    UIMasterController.Instance.HideSpinner();
                    // NavController.Pop is passed as the popup's action, so the screen leaves the
                    // stack only when that action runs, not as soon as the status arrives.
                    UIMasterController.Instance.ShowPopup("#PopupCreateAccountSucccessTitle",
                                                      "#PopupCreateAccountSucccessBody",
                                                      NavController.Pop,
                                                      "#PopupGenericOkButton");
                    break;
            }
        }

        #endregion

        #region View Optional

        protected override void OnAppReskin(UIPalette basePalette)
        {
            // The as-cast yields null for any palette that is not an ElvatorPalette, and every
            // tint below reads from castedPalette.
            ElvatorPalette castedPalette = basePalette as ElvatorPalette;

            Shared.ElvatorColors.TintLabelledButton(SecureEntryToggleButton, castedPalette.shallowBackground, SecureEntryToggleLabel, castedPalette.primaryCopy);
            Shared.ElvatorColors.TintLabelledButton(AlreadyHaveAnAccountButton, castedPalette.shallowBackground, AlreadyHaveAnAccountLabel, castedPalette.primaryCopy, AlreadyHaveAnAccountIcon, castedPalette.primaryCopy);
            Shared.ElvatorColors.TintLabelledButton(SubmitButton, castedPalette.keyHue, SubmitLabel, castedPalette.navigationBackground);
            Shared.ElvatorColors.TintLabelledButton(PartnerOffersCheckBox, castedPalette.shallowBackground, PartnerOffersCheckBoxLabel, castedPalette.primaryCopy, TickBox, castedPalette.shallowBackground);
            EmailText.color = castedPalette.primaryCopy;
            PasswordText.color = castedPalette.primaryCopy;
            PasswordInput.selectionColor = castedPalette.supportingCopy;
            // The alpha is lowered after the whole colour is copied from the palette, because the
            // assignment above replaces alpha as well. The selection highlight ends up as
            // supportingCopy at 0.4 opacity.
            PasswordInput.selectionColor.a = 0.4f;

            PasswordInput.activeTextColor = castedPalette.primaryCopy;
            MainBG.color = castedPalette.deepBackground;
            TickBoxBG.color = castedPalette.deepBackground;
            EmailInput.selectionColor = castedPalette.supportingCopy;
            // Uses the same two-step order as the password field: copy the colour first, then set
            // the alpha to 0.4.
            EmailInput.selectionColor.a = 0.4f;

            EmailInput.activeTextColor = castedPalette.primaryCopy;
            EMailLabel.color = castedPalette.primaryCopy;
            PasswordLabel.color = castedPalette.primaryCopy;
            EmailInputBG.color = castedPalette.shallowBackground;
            PasswordInputBG.color = castedPalette.shallowBackground;
        }

        #endregion

        #region Utilty methods

        /// <summary>
        /// Returns a string of asterisks as long as the input; null or empty input is returned
        /// unchanged. For example, "secret" (6 characters) becomes "******".
        /// </summary>
        private string GetMaskedText(string password)
        {
            if (String.IsNullOrEmpty(password))
            {
                return password;
            }

            string result = String.Empty;

            for (int i = 0; i < password.Length; i++)
            {
                result += "*";
            }

            return result;
        }
        #endregion
    }
}
