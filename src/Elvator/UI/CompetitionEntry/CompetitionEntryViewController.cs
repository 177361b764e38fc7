/*
 * Runs a screen that collects an email address to enter a competition tied to one basket item.
 * FillWithData has to run before the view shows, because showing the view, the terms button and
 * analytics all look the item up by the stored id. Showing the view prefills the stored player
 * email and shows the terms button only when the item has terms text. Submitting checks the
 * address locally, then shows a spinner and sends the entry request.
 * CompetitionEntryRequestCompleted maps each returned status to a popup and hides the spinner.
 * OnAppReskin tints the screen's controls from the app palette.
 */
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;
using Elvator.UI.Master;
using Elvator.UI.Shared;
using MisaTro.Unity;
using JaldaTor.Control;

namespace Elvator.UI.CompetitionEntry
{
    public class CompetitionEntryViewController : UIViewControllerDynamic, INavBarStackable
    {
        /// <summary>
        /// Set only by FillWithData. Every basket lookup, entry request and analytics call on this
        /// screen is keyed by it.
        /// </summary>
        private BasketItemCacheId basketItemId;

        public CompetitionEntryViewController()
        {
        }

        #region INavBarStackable implementation

        public string NavBarTitle
        {
            get
            {
                // Resolved through the localization center on each read, not cached.
                return MisaTro.Services.LocalizationCenter.Localize("#CompetitionEntryScreenTitle");
            }
        }

        public UINavStackController NavController { get; set; }

        public void OnPush()
        {
        }

        public void OnPop()
        {
        }



        public bool HideNavBarOnShow
        {
            // False keeps the navigation bar, with its title and back control, visible on this
            // screen.
            get { return false; }
        }

        #endregion

        #region IUIViewController implementation

        [UIOutlet("EmailLabel")]
        public UILabel EmailLabel { get; set; }

        [UIOutlet("EmailInputText")]
        public UILabel EmailInputText { get; set; }

        [UIOutlet("EmailInput")]
        public UIInput EmailInput { get; set; }

        [UIOutlet("SubmitButton")]
        public UIButton SubmitButton { get; set; }

        [UIOutlet("TAndCLabel")]
        public UILabel TAndCLabel { get; set; }

        [UIOutlet("TAndCButton")]
        public UIButton TAndCButton { get; set; }

        [UIOutlet("MainBG")]
        public UISprite MainBG { get; set; }

        [UIOutlet("SubmitButtonIcon")]
        public UISprite SubmitButtonIcon { get; set; }

        [UIOutlet("SubmitButtonLabel")]
        public UILabel SubmitButtonLabel { get; set; }

        [UIOutlet("EmailInputBG")]
        public UISprite EmailInputBG { get; set; }
             
        protected override void ViewDidShow()
        {
            base.ViewDidShow();

            //first clear extra spaces
            EmailInput.value = string.Empty;
            // The field stays empty when the player has no stored email, whether it is null or
            // empty.
            if (!string.IsNullOrEmpty(ComRepository.GetPlayerComInstance().GetPlayerEmail()))
            {
                EmailInput.value = ComRepository.GetPlayerComInstance().GetPlayerEmail();
            }

            BasketController bc = ControllerRepository.GetBasketControllerInstance();
            BasketItem currentItem = bc.GetBasketItemById(basketItemId);
            // The terms button is active only for non-empty terms text. An empty string has length
            // 0, so the button is hidden.
            TAndCButton.gameObject.SetActive(currentItem.Content.TermsAndConditions.Length > 0);

        }

        #endregion

        #region Magic Methods
        [UIAction("SubmitButtonPressed")]
        public void SubmitButtonPressed()
        {
            string email = EmailInput.value;
            // Checked on the device before any network call. An invalid address gets the same
            // popup as the server's INVALID_EMAIL_ADDRESS status, and no spinner is shown, so
            // there is nothing to hide.
            if (MisaTro.Utilities.EmailValidationUtil.IsValidEmail(email))
            {
                // Each status the callback names hides this spinner. Statuses that fall to default
                // leave it showing until a named status arrives.
                UIMasterController.Instance.ShowSpinner();
                ComRepository.GetBasketCOMInstance().RequestCompetitionEntry(basketItemId, email, CompetitionEntryRequestCompleted);
            }
            else
            {
                UIMasterController.Instance.ShowPopup("#PopupCompetitionEntryInvalidEmailAddressTitle", "#PopupCompetitionEntryInvalidEmailAddressBody", null, "#PopupGenericOkButton");
            }
        }

      
        /// <summary>
        /// Callback for status changes of the entry request. The new status arrives as a string and
        /// is matched against fixed values.
        /// </summary>
        public void CompetitionEntryRequestCompleted(object sender, BaseRequest.RequestStatusChangedEventArgs e)
        {
            switch (e.NewStatus)
            {
                case "INVALID_EMAIL_ADDRESS":
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup("#PopupCompetitionEntryInvalidEmailAddressTitle", "#PopupCompetitionEntryInvalidEmailAddressBody", null, "#PopupGenericOkButton");
                    break;

                case "BASKET_ITEM_CONSUMED":
                    UIMasterController.Instance.HideSpinner();
                    // NavController.Pop is passed as the popup's action, so this popup can take
                    // the user back from a screen whose item is already used.
                    UIMasterController.Instance.ShowPopup("#PopupCompetitionAlreadyEnteredTitle", "#PopupCompetitionAlreadyEnteredBody", NavController.Pop, "#PopupGenericOkButton");
                    break;

                // Take care of Faillure
                case "NOT_INITIALIZED":
                // All three failure statuses share one path: log an error page event, hide the
                // spinner, and show a failure popup. The screen stays open so the user can submit
                // again.
                case "LOGIC_FAILURE":
                case "CONNECTION_FAILURE":
                    ComRepository.GetAnalyticsCOMInstance().SendActionResponsePage("CompetitionEntryError", basketItemId);
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup("#PopupCompetitionEntryConnectionFailureTitle", "#PopupCompetitionEntryConnectionFailureBody", null, "#PopupGenericOkButton");
                    break;
                    
                // Only success and the already-entered case pass NavController.Pop to their popup.
                case "SUCCESS":
                    ComRepository.GetAnalyticsCOMInstance().SendActionResponsePage("CompetitionEntrySuccess", basketItemId);
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup("#PopupCompetitionEntrySucccessTitle", "#PopupCompetitionEntrySucccessBody", NavController.Pop, "#PopupGenericOkButton");  
                    break;
                    
                // Any other status is ignored.
                default:
                    break;
            }
        }
        #endregion

        #region IUIControlViewController(Skinning)

        /// <summary>
        /// Change the skin of the game: Same as ControlViewController
        /// </summary>
        protected override void OnAppReskin(UIPalette basePalette)
        {
            // The cast assumes the app palette is an ElvatorPalette. Any other palette type throws
            // InvalidCastException.
            ElvatorPalette palette = (ElvatorPalette)basePalette;
            // The submit button gets a keyHue background with its label and icon in
            // navigationBackground. The terms button is styled the other way round: a
            // deepBackground fill with a keyHue label.
            ElvatorColors.TintLabelledButton(SubmitButton, palette.keyHue, SubmitButtonLabel, palette.navigationBackground, SubmitButtonIcon, palette.navigationBackground);
            ElvatorColors.TintLabelledButton(TAndCButton, palette.deepBackground, TAndCLabel, palette.keyHue);
            EmailLabel.color = palette.supportingCopy;
            EmailInputText.color = palette.primaryCopy;
            EmailInputBG.color = palette.shallowBackground;
            MainBG.color = palette.deepBackground;
        }

        #endregion

        /// <summary>
        /// Now will be filling with basket id to enable the request to send an email with participation
        /// </summary>
        /// <param name="basketItemId"> the basket id</param>
        public void FillWithData(BasketItemCacheId basketItemId)
        {
            // Only stores the id and does not refresh the UI. ViewDidShow reads the id when the
            // screen appears.
            this.basketItemId = basketItemId;
        }

        [UIAction("TermsAndConditionPressed")]
        public void TermsAndConditionPressed()
        {
            BasketController bc = ControllerRepository.GetBasketControllerInstance();
            BasketItem basketItem = bc.GetBasketItemById(basketItemId);
            // Hands the item id, a tracking label and the item's terms text to the shared terms
            // screen.
            UIMasterController.Instance.GoToTermsAndConditions(basketItemId, "CompetitionEntry/T&C", basketItem.Content.TermsAndConditions);
        }

        protected override void SendAnalyticsEvent()
        {
            // Records a content-actions page event for this item.
            ComRepository.GetAnalyticsCOMInstance().SendContentActionsPage("CompetitionEntry", basketItemId);
        }   
    }
}
