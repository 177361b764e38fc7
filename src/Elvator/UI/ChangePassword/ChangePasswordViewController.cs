/*
 * Change-password screen with two password fields, a show/hide toggle, a forgot-password link and
 * a submit button. Submit first validates the input locally and shows an invalid-input popup if it
 * fails. Otherwise it shows a spinner and sends the request. The request's status callback hides
 * the spinner and shows a popup for the outcome; on success, the popup's action pops this screen.
 * passwordShown tracks the toggle, and every ViewDidShow resets it to masked and clears both
 * fields.
 */
using TaldeVex.Backend.Com;
using TaldeVex.Domain.Request;
using ServerResponseStatus = TaldeVex.Domain.Request.ChangePassword.RequestStatus;
using JaldaTor.Control;
using Elvator.UI.Master;
using Elvator.UI.Shared;
using MisaTro.Services;

namespace Elvator.UI.ChangePassword
{
    public class ChangePasswordViewController : UIViewControllerDynamic, INavBarStackable
	{
        /// <summary>
        /// New passwords shorter than this are rejected before any request is sent: "abcd" fails,
        /// "abcde" passes.
        /// </summary>
        private const int MIN_PASSWORD_LENGTH = 5;

        /// <summary>
        /// False means both fields are masked. The toggle flips it, and ResetScreen sets it back to
        /// false.
        /// </summary>
        private bool passwordShown;

        #region /* Nav Bar Stackable */

        public string NavBarTitle
        {
            get
            {
                return LocalizationCenter.Localize("#ChangePasswordScreenTitle");
            }
        }

        public UINavStackController NavController
        {
            get;
            set;
        }

        public void OnPush()
        {

        }

        public void OnPop()
        {

        }

        public bool HideNavBarOnShow
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region /* UI Outlets */


        [UIOutlet("CurrentPasswordLabel")]
        public UILabel CurrentPasswordLabel
        {
            get;
            set;
        }

        [UIOutlet("NewPasswordLabel")]
        public UILabel NewPasswordLabel
        {
            get;
            set;
        }

        [UIOutlet("SecureEntryToggleLabel")]
        public UILabel SecureEntryToggleLabel
        {
            get;
            set;
        }

        [UIOutlet("SecureEntryToggleButton")]
        public UIButton SecureEntryToggleButton
        {
            get;
            set;
        }

        [UIOutlet("ForgotPasswordButton")]
        public UIButton ForgotPasswordButton
        {
            get;
            set;
        }

        [UIOutlet("ForgotPasswordIcon")]
        public UISprite ForgotPasswordIcon
        {
            get;
            set;
        }

        [UIOutlet("ForgotPasswordLabel")]
        public UILabel ForgotPasswordLabel
        {
            get;
            set;
        }

        [UIOutlet("CurrentPasswordBG")]
        public UISprite CurrentPasswordBG
        {
            get;
            set;
        }

        [UIOutlet("CurrentPasswordText")]
        public UILabel CurrentPasswordText
        {
            get;
            set;
        }

        [UIOutlet("CurrentPasswordInput")]
        public UIInput CurrentPasswordInput
        {
            get;
            set;
        }

        [UIOutlet("NewPasswordBG")]
        public UISprite NewPasswordBG
        {
            get;
            set;
        }

        [UIOutlet("NewPasswordText")]
        public UILabel NewPasswordText
        {
            get;
            set;
        }

        [UIOutlet("NewPasswordInput")]
        public UIInput NewPasswordInput
        {
            get;
            set;
        }

        [UIOutlet("SubmitButton")]
        public UIButton SubmitButton
        {
            get;
            set;
        }

        [UIOutlet("SubmitLabel")]
        public UILabel SubmitLabel
        {
            get;
            set;
        }

        [UIOutlet("SubmitIcon")]
        public UISprite SubmitIcon
        {
            get;
            set;
        }

        [UIOutlet("MainBG")]
        public UISprite MainBG
        {
            get;
            set;
        }
        #endregion

        #region /* UI Actions */

        [UIAction("SecureEntryToggleButtonPressed")]
        public void SecureEntryToggleButtonPressed()
        {
            if (passwordShown)
            {
                passwordShown = false;
                // While the fields are masked, the label carries the show text, naming the action
                // the next press will take.
                SecureEntryToggleLabel.text = LocalizationCenter.LocalizeNormalized("#ChangePasswordScreenShow",
                                                                                    "#ChangePasswordScreenShow",
                                                                                    "#ChangePasswordScreenHide");
                CurrentPasswordInput.inputType = UIInput.InputType.Password;
                NewPasswordInput.inputType = UIInput.InputType.Password;

                // Besides switching inputType, the label text is rewritten by hand to its masked
                // or plain form. Empty values are skipped, so their label is left as it is.
                if (!string.IsNullOrEmpty(CurrentPasswordInput.value))
                {
                    CurrentPasswordInput.label.text = GetMaskedText(CurrentPasswordInput.value);
                }

                if (!string.IsNullOrEmpty(NewPasswordInput.value))
                {
                    NewPasswordInput.label.text = GetMaskedText(NewPasswordInput.value);
                }
            }
            else
            {
                passwordShown = true;
                SecureEntryToggleLabel.text = LocalizationCenter.LocalizeNormalized("#ChangePasswordScreenHide",
                                                                                    "#ChangePasswordScreenShow",
                                                                                    "#ChangePasswordScreenHide");
                CurrentPasswordInput.inputType = UIInput.InputType.Standard;
                NewPasswordInput.inputType = UIInput.InputType.Standard;

                if (!string.IsNullOrEmpty(CurrentPasswordInput.value))
                {
                    CurrentPasswordInput.label.text = CurrentPasswordInput.value;
                }

                if (!string.IsNullOrEmpty(NewPasswordInput.value))
                {
                    NewPasswordInput.label.text = NewPasswordInput.value;
                }
            }
        }

        /// <summary>
        /// Builds one asterisk per character, so "abc" becomes "***". Null or empty input is
        /// returned unchanged.
        /// </summary>
        private string GetMaskedText(string password)
        {
            if (string.IsNullOrEmpty(password))
                return password;

            string maskedText = string.Empty;
            for (int i = 0; i < password.Length; i++)
            {
                maskedText += "*";
            }

            return maskedText;
        }

        [UIAction("SubmitButtonPressed")]
        public void SubmitButtonPressed()
        {
            string newPassword = NewPasswordInput.value;
            string currentPassword = CurrentPasswordInput.value;

            // All four checks lead to the same popup. For example, new "abc" is too short, and
            // current "hello1" with new "hello1" is equal. Equals is case-sensitive, so "Hello1"
            // versus "hello1" is accepted.
            if (string.IsNullOrEmpty(newPassword) || newPassword.Length < MIN_PASSWORD_LENGTH ||                 
                string.IsNullOrEmpty(currentPassword) || newPassword.Equals(currentPassword))
            {
				UIMasterController.Instance.ShowPopup("#PopupChangePasswordInvalidInputTitle", "#PopupChangePasswordInvalidInputBody");
            }
            else
            {
				// The spinner stays up until ChangePasswordRequestCompleted hides it.
				UIMasterController.Instance.ShowSpinner();
				ComRepository.GetPlayerComInstance().RequestChangePassword(currentPassword, newPassword, ChangePasswordRequestCompleted);
            }
		}



        [UIAction("ForgotPasswordButtonPressed")]
        public void ForgotPasswordButtonPressed()
        {
            NavController.Push((INavBarStackable)UIControllerLibrary.Instance.ForgottenPassword.Controller);
        }

        public void ChangePasswordRequestCompleted(object sender, BaseRequest.RequestStatusChangedEventArgs e)
		{
			// The spinner is hidden for every status. Statuses not listed in the switch then show
			// no popup at all.
			UIMasterController.Instance.HideSpinner ();

			switch (e.NewStatus) 
			{
			// Invalid login, not initialized and logic failure all share the same error popup and
			// analytics event.
			case ServerResponseStatus.INVALID_LOGIN_DETAILS:
			case ServerResponseStatus.NOT_INITIALIZED:
			case ServerResponseStatus.LOGIC_FAILURE:
                ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("ChangePasswordError");
                UIMasterController.Instance.ShowPopup("#PopupChangePasswordInvalidLoginDetailsTitle", "#PopupChangePasswordInvalidLoginDetailsBody");
				break;
			case ServerResponseStatus.CONNECTION_FAILURE:
				UIMasterController.Instance.ShowPopup("#PopupChangePasswordConnectionFailureTitle", "#PopupChangePasswordConnectionFailureBody");
				break;
			case ServerResponseStatus.SUCCESS:
                ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("ChangePasswordSuccess");
                // Pop is passed as the popup's action, so the screen leaves only when that action
                // runs, not as soon as the request succeeds.
                UIMasterController.Instance.ShowPopup("#PopupChangePasswordSucccessTitle", "#PopupChangePasswordSucccessBody", NavController.Pop);
				break;
			}
		}
        #endregion

        void ResetScreen()
        {
            passwordShown = false;
            SecureEntryToggleLabel.text = LocalizationCenter.LocalizeNormalized("#ChangePasswordScreenShow",
                                                                                "#ChangePasswordScreenShow",
                                                                                "#ChangePasswordScreenHide");
            CurrentPasswordInput.inputType = UIInput.InputType.Password;
            NewPasswordInput.inputType = UIInput.InputType.Password;
            // Both label and value are cleared, so neither the plain nor the masked form of an
            // earlier entry survives a revisit.
            CurrentPasswordInput.label.text = string.Empty;
            NewPasswordInput.label.text = string.Empty;
            CurrentPasswordInput.value = string.Empty;
            NewPasswordInput.value = string.Empty;
        }

        protected override void ViewDidShow()
        {
            base.ViewDidShow();
            // Runs on every show, after the base class has shown the view.
            ResetScreen();
        }

        #region /* Appearance */

        protected override void OnAppReskin(UIPalette basePalette)
        {
            ElvatorPalette palette = (ElvatorPalette)basePalette;
			MainBG.color = palette.deepBackground;
          
			ElvatorColors.TintLabelledButton (SecureEntryToggleButton, palette.shallowBackground, SecureEntryToggleLabel, palette.primaryCopy);
            ElvatorColors.TintLabelledButton (ForgotPasswordButton, palette.shallowBackground, ForgotPasswordLabel, palette.primaryCopy);
            // The submit button uses keyHue with a navigationBackground label, unlike the other
            // two buttons.
            ElvatorColors.TintLabelledButton (SubmitButton, palette.keyHue, SubmitLabel, palette.navigationBackground);
			SecureEntryToggleLabel.color = palette.primaryCopy;
			ForgotPasswordIcon.color = palette.primaryCopy;
			ForgotPasswordLabel.color = palette.primaryCopy;
			NewPasswordInput.activeTextColor = palette.primaryCopy;
			NewPasswordInput.selectionColor = palette.supportingCopy;
            // After the colour is copied in, its alpha is lowered, so the selection highlight is
            // supportingCopy at 40% opacity. The same is done for the other field below.
            NewPasswordInput.selectionColor.a = 0.4f;
			NewPasswordText.color = palette.primaryCopy;
			CurrentPasswordInput.activeTextColor = palette.primaryCopy;
			CurrentPasswordInput.selectionColor = palette.supportingCopy;
            CurrentPasswordInput.selectionColor.a = 0.4f;
			CurrentPasswordText.color = palette.primaryCopy;
			CurrentPasswordBG.color = palette.shallowBackground;
			NewPasswordBG.color = palette.shallowBackground;	          
        }
        #endregion

    }
}
