/*
 * Runs a coupon-redemption screen for one basket item. A caller hands over the item with
 * FillWithData, and StartCouponEntry shows a confirmation popup whose action pushes the screen.
 * ViewDidShow then names the item's content in the delivery text and clears the code field.
 * Pressing the action button sends a deliver-and-redeem request with the typed code and shows a
 * spinner. OnDeliverAndRedeemCouponStatusChanged accepts events only from the stored request,
 * turns each final status into a popup and clears the stored request; on success, the popup's
 * action pops the screen.
 */
using TaldeVex.Backend.Com;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;
using System;
using System.Collections.Generic;
using UnityEngine;
using MisaTro.Services;
using JaldaTor.Control;
using Elvator.UI.Master;
using Elvator.UI.NavBar;
using Elvator.UI.Shared;
using Debug = MisaTro.Services.Debug;

namespace Elvator.UI.Social.CouponEntry
{
    public class CouponEntryViewController : UIViewControllerDynamic, INavBarStackable
    {
        /// <summary>
        /// Set by FillWithData. Its item id is read when showing, submitting, handling statuses and
        /// sending analytics, so it must be filled before any of those run.
        /// </summary>
        private ICouponEntryData _data;
        /// <summary>
        /// The redemption request currently awaited. Events from any other sender are ignored, and
        /// each handled final status sets this back to null.
        /// </summary>
        private DeliverAndRedeemCoupon _couponRedeemRequest;

        #region IStackable members

        public string NavBarTitle
        {
            // Returns the localization key itself rather than resolved text.
            get { return "#CouponVerify_Title"; }
        }

        public UINavStackController NavController
        {
            get
            {
                // The stack is always taken from the shared nav bar controller, and the setter
                // discards any assignment, so every push and pop here uses that one stack.
                NavBarViewController controller = (NavBarViewController)UIMasterController.Instance.Library.NavBar.Controller;
                return controller.Stack;
            }
            set
            {
            }
        }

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


        #endregion

        #region IUIController Members
        [UIOutlet("CouponEntryBG")]
        public UISprite CouponEntryBG { get; set; }

        [UIOutlet("CouponEntryText")]
        public UILabel CouponEntryText { get; set; }

        [UIOutlet("CouponEntryInput")]
        public UIInput CouponEntryInput { get; set; }

        [UIOutlet("TitleText")]
        public UILabel TitleText { get; set; }

        [UIOutlet("DeliveryText")]
        public UILabel DeliveryText { get; set; }

        [UIOutlet("EntryBoxTitleText")]
        public UILabel EntryBoxTitleText { get; set; }

        [UIOutlet("ActionButton")]
        public UIButton ActionButton { get; set; }

        [UIOutlet("ActionButtonLabel")]
        public UILabel ActionButtonLabel { get; set; }

        [UIOutlet("ActionButtonSprite")]
        public UISprite ActionButtonSprite { get; set; }

        [UIOutlet("MainBG")]
        public UISprite MainBG { get; set; }

        #endregion

        #region View Callbacks

        [UIAction("ActionButtonPressed")]
        public void ActionButtonPressed()
        {
            // Sends the code exactly as typed, with no local check. An empty or wrong code is
            // reported only through the request's status.
            SubmitCouponRedeemRequest(_data._itemId, CouponEntryInput.value);
        }

        #endregion

        #region View Optional

        protected override void OnAppReskin(UIPalette basePalette)
        {
            ElvatorPalette castedPalette = basePalette as ElvatorPalette;

            // The title is tinted with errorHue, while the body texts use primaryCopy.
            TitleText.color = castedPalette.errorHue;
            DeliveryText.color = castedPalette.primaryCopy;
            CouponEntryText.color = castedPalette.primaryCopy;
            CouponEntryBG.color = castedPalette.shallowBackground;
            EntryBoxTitleText.color = castedPalette.supportingCopy;
            MainBG.color = castedPalette.deepBackground;

            Shared.ElvatorColors.TintLabelledButton( ActionButton, castedPalette.keyHue, ActionButtonLabel, castedPalette.deepBackground, ActionButtonSprite, castedPalette.deepBackground );
        }

        #endregion

        #region View DidShow

        protected override void ViewDidShow()
        {
            base.ViewDidShow();
            // The content is looked up on each show so the delivery line names the current item.
            // The localized redeem text is a format string whose placeholder takes the content
            // title.
            Content content = ComRepository.GetBasketCOMInstance().GetContent( _data._itemId );

            DeliveryText.text = string.Format( LocalizationCenter.Localize( "#CouponVerify_Redeem" ), content.Title );
            CouponEntryInput.defaultText = LocalizationCenter.Localize( "#CouponVerify_DefaultCode" );
            // The field is emptied so it starts with only the localized default text set above,
            // not the last code entered.
            CouponEntryInput.value = string.Empty;
        }

        #endregion

        #region Object Usage

        public void StartCouponEntry()
        {
            // The screen is pushed only through this popup's action, ShowCouponEntryScreen, which
            // runs once the user confirms.
            UIMasterController.Instance.ShowPopup( "#CouponVerify_StartTitle", "#CouponVerify_StartBody", ShowCouponEntryScreen, "#CouponVerify_ConfirmButton" );
        }

        public void ShowCouponEntryScreen()
        {
            // Pushes the coupon-entry controller held by the library rather than this instance, so
            // that controller's data must be filled through FillWithData.
            NavController.Push( (INavBarStackable)UIControllerLibrary.Instance.CouponEntry.Controller );
        }

        public void FillWithData( ICouponEntryData data )
        {
            _data = data;
        }

        private void SubmitCouponRedeemRequest( BasketItemCacheId basketId, string keycode )
        {
            Debug.LogDebug( "SubmitCouponRedeemRequest: " + basketId + "    keyed code: " + keycode );

            // The returned request is kept so the status handler can tell its events apart from
            // those of any other request.
            _couponRedeemRequest = ComRepository.GetBasketCOMInstance().RequestDeliverAndRedeemCoupon( OnDeliverAndRedeemCouponStatusChanged, basketId, keycode );
            UIMasterController.Instance.ShowSpinner();
        }

        private void CouponRedeemFinished()
        {
            // Runs as the success popup's action and removes the screen from the shared stack.
            NavController.Pop();
        }

        private void OnDeliverAndRedeemCouponStatusChanged( object sender, BaseRequest.RequestStatusChangedEventArgs e )
        {
            // This is a reference comparison with the stored request. Once a final status nulls
            // the field, any later event from the same request is also dropped here.
            if ( _couponRedeemRequest != sender )
            {
                Debug.LogWarning( "Received event OnDeliverAndRedeemCouponStatusChanged from an unexpected sender. Could indicate object lifecycle problems." );
                return;
            }

            Debug.LogWarning( "OnDeliverAndRedeemCouponStatusChanged: " + e.NewStatus );

            switch ( e.NewStatus )
            {
                case "SUCCESS" :
                    // On success, analytics is sent first, then the item's content is looked up so
                    // the popup body can name its title.
                    ComRepository.GetAnalyticsCOMInstance().SendContentActionsPage( "TillCodeEntrySuccess", _data._itemId );

                    Content couponContent = ComRepository.GetBasketCOMInstance().GetContent( _data._itemId );
                    string popupMessageBody = string.Format( LocalizationCenter.Localize( "#CouponVerify_SubmitSuccessBody" ), couponContent.Title );

                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup( "#CouponVerify_SubmitSuccessTitle", popupMessageBody, CouponRedeemFinished, "#CouponVerify_ConfirmButton" );
                    // Cleared after the popup is shown, so any further event from this request
                    // fails the sender check.
                    _couponRedeemRequest = null;

                    break;

                case "ALREADY_REDEEMED" :
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup( "#CouponVerify_ErrorTitle", "#CouponVerify_SubmitErrorAlreadyUsed", null, "#CouponVerify_ConfirmButton" );
                    _couponRedeemRequest = null;
                    break;

                case "CONNECTION_FAILURE" :
                    // Of the failure statuses, only CONNECTION_FAILURE is reported to analytics.
                    ComRepository.GetAnalyticsCOMInstance().SendContentActionsPage( "TillCodeEntryError", _data._itemId );

                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup( "#CouponVerify_ErrorTitle", "#CouponVerify_SubmitErrorNoConnection", null, "#CouponVerify_ConfirmButton" );
                    _couponRedeemRequest = null;
                    break;

                case "BAD_CODE" :
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup( "#CouponVerify_ErrorTitle", "#CouponVerify_SubmitErrorBadCode", null, "#CouponVerify_ConfirmButton" );
                    _couponRedeemRequest = null;
                    break;

                case "COUPONS_EXHAUSTED" :
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup( "#CouponVerify_ErrorTitle", "#CouponVerify_SubmitErrorExhausted", null, "#CouponVerify_ConfirmButton" );
                    _couponRedeemRequest = null;
                    break;

                case "BASKET_ITEM_EXPIRED" :
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup( "#CouponVerify_ErrorTitle", "#CouponVerify_SubmitErrorBasketItemExpired", null, "#CouponVerify_ConfirmButton" );
                    _couponRedeemRequest = null;
                    break;

                case "LOGIC_FAILURE" :
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup( "#CouponVerify_ErrorTitle", "#CouponVerify_SubmitErrorGeneral", null, "#CouponVerify_ConfirmButton" );
                    _couponRedeemRequest = null;
                    break;

                case "WAITING_FOR_SERVER" :
                    // Wait for response and dont retry
                    break;
                                   
                // Statuses not listed above change nothing: the spinner stays up and the stored
                // request is kept.
                default:
                    break;
            }
        }
        #endregion

        #region Analytics

        protected override void SendAnalyticsEvent()
        {
            // Reports the screen with its item id, so _data must already be filled when this runs.
            ComRepository.GetAnalyticsCOMInstance().SendContentActionsPage( "TillCodeEntry", _data._itemId );
        }

        #endregion
    }
}
