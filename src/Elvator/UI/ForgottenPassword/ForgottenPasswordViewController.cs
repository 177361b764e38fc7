/*
 * Lets a user request password retrieval by email on a nav-stack screen. Submitting first checks
 * the address locally: an invalid one only shows a popup, while a valid one shows the spinner and
 * sends the request. The request's status callback hides the spinner, reports an analytics page
 * for known outcomes, and shows a matching popup. Only the success popup is given
 * NavController.Pop, so closing it leads back from this screen.
 */
namespace Elvator.UI.ForgottenPassword
{
    using JaldaTor.Control;
    using TaldeVex.Backend.Com;
    using TaldeVex.Domain.Request;
    using MisaTro.Services;
    using Elvator.UI.Master;
    using Elvator.UI.Shared;
    using MisaTro.Utilities;

    /// <summary>
    /// Forgotten password view controller
    /// </summary>
    public class ForgottenPasswordViewController : UIViewControllerDynamic, INavBarStackable
    {
        //plain constructor for designer-specified instantiation
        public ForgottenPasswordViewController()
        {
        }
        
        public string NavBarTitle {
            get {
                return LocalizationCenter.Localize("#ForgotPasswordScreenTitle");
            }
        }
        
        public UINavStackController NavController { get; set; }
        
        public void OnPush() {
        }
        
        
        public void OnPop() {
        }
        
        
        public bool HideNavBarOnShow {
            get { return false; }
        }

        /// <summary>
        /// Email adress label
        /// </summary>
        [UIOutlet("EmailLabel")]
        public UILabel EmailLabel { get; set; }

        /// <summary>
        /// Email adress input area
        /// </summary>
        [UIOutlet("EmailInputText")]
        public UILabel EmailInputText { get; set; }

        [UIOutlet("EmailInput")]
        public UIInput EmailInput { get; set; }

        /// <summary>
        /// Submit button
        /// </summary>
        [UIOutlet("SubmitButton")]
        public UIButton SubmitButton { get; set; }

        /// <summary>
        /// Submit button text
        /// </summary>
        [UIOutlet("SubmitButtonText")]
        public UILabel SubmitButtonText { get; set; }

        /// <summary>
        /// Submit button icon
        /// </summary>
        [UIOutlet("SubmitButtonIcon")]
        public UISprite SubmitButtonIcon { get; set; }

        [UIOutlet("EMailBG")]
        public UISprite EMailBG { get; set; }
        [UIOutlet("MainBG")]
        public UISprite MainBG { get; set; }

		/// <summary>
		/// Shows the view.
		/// </summary>
        protected override void ViewDidShow()
        {
            base.ViewDidShow();

            // The field is emptied on every show, so an address from an earlier visit never
            // reappears.
            EmailInput.value = string.Empty;
        }

		/// <summary>
		/// Submits the button pressed.
		/// </summary>
        [UIAction("SubmitButtonPressed")]
        public void SubmitButtonPressed()
        {
            string email = EmailInput.value;
            // No request is sent unless this local check passes.
            bool bIsValidEmail = EmailValidationUtil.IsValidEmail(email);

            if (bIsValidEmail)
            {
                // The spinner stays up until RequestRetrievePasswordComleted hides it, which every
                // branch of its switch does.
                UIMasterController.Instance.ShowSpinner();
                
                // The method is passed as the status-changed handler, so it may run once per
                // status change the request reports.
                ComRepository.GetPlayerComInstance().RequestRetrievePassword(email, RequestRetrievePasswordComleted);
            }
            else
            {
                UIMasterController.Instance.ShowPopup("#PopupForgotPasswordInvalidInputTitle", "#PopupForgotPasswordInvalidInputBody", null, "#PopupGenericOkButton");
            }
        }

		/// <summary>
		/// Requests the retrieve password comleted.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments</param>
        public void RequestRetrievePasswordComleted(object sender, BaseRequest.RequestStatusChangedEventArgs e)
        {

            MisaTro.Services.Debug.LogWarning ("RequestRetrievePasswordComleted status: " + e.NewStatus, MisaTro.Services.Debug.LogTag.Untagged);

            // Statuses are compared as exact strings; any value not listed falls to default.
            switch (e.NewStatus)
            {
                // Connection and logic failures share one analytics page and one popup.
                case "CONNECTION_FAILURE":
                case "LOGIC_FAILURE":
	                ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("ForgotPasswordError");
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup("#PopupForgotPasswordConnectionFailureTitle", "#PopupForgotPasswordConnectionFailureBody", null, "#PopupGenericOkButton");
                    break;

                // An address the backend does not recognise gets its own popup but the same error
                // analytics page.
                case "INVALID_LOGIN_DETAILS":
	                ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("ForgotPasswordError");
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup("#PopupForgotPasswordInvalidEmailAddressTitle", "#PopupForgotPasswordInvalidEmailAddressBody", null, "#PopupGenericOkButton");
                    break;

                case "SUCCESS":
	                ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("ForgotPasswordSuccess");
                    UIMasterController.Instance.HideSpinner();
                    // NavController.Pop is passed where the failure popups pass null.
                    UIMasterController.Instance.ShowPopup("#PopupForgotPasswordEntrySucccessTitle", "#PopupForgotPasswordSucccessBody", NavController.Pop, "#PopupGenericOkButton");
                    break;

                // Any other status only removes the spinner, with no popup or analytics event.
                default:
                    UIMasterController.Instance.HideSpinner();
                    break;
            }
        }

        protected override void OnAppReskin(UIPalette basePalette)
        {
            ElvatorPalette palette = (ElvatorPalette)basePalette;



            // Tints the button's background with keyHue, and its text and icon with
            // navigationBackground.
            ElvatorColors.TintLabelledButton(
                SubmitButton, palette.keyHue, SubmitButtonText,
                palette.navigationBackground, SubmitButtonIcon, palette.navigationBackground
                );


            EmailInput.activeTextColor = palette.primaryCopy;
            EmailInput.selectionColor =  palette.supportingCopy;
            // The colour is copied first, then its alpha is lowered to 0.4 so the selection
            // highlight is translucent.
            EmailInput.selectionColor.a = 0.4f;



            EmailInputText.color = palette.primaryCopy;
            EmailLabel.color = palette.primaryCopy;

            // The outer background uses the deep shade and the email field the shallow one.
            MainBG.color = palette.deepBackground;
            EMailBG.color = palette.shallowBackground;
        }
    }
}
