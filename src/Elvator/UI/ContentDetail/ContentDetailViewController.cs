/*
 * Shows one basket item's detail page from an IContentDetailData and runs the action its content
 * type asks for. PreFillData attaches the data and links it back to this controller, whose
 * OnDataChanged refreshes the view; OnPop unlinks and disposes the data. UpdateViewFromData can
 * mark the item read before the view exists, but it writes outlets only once the view is loaded.
 * Coupon delivery, account linking and sharing are asynchronous requests. A spinner covers them,
 * and their status callbacks hide it, continue the flow or show an error popup.
 */
using System;
using UnityEngine;

using JaldaTor.Control;
using MisaTro.Services;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;

using Elvator.Business.Com;
using Elvator.Business.Control.Flow;
using Elvator.UI.Coupon;
using Elvator.UI.Master;
using Elvator.UI.Social.CouponEntry;
using Elvator.UI.Social.Twitter;

namespace Elvator.UI.ContentDetail
{
    /// <summary>
    /// Detail page of an unlocked basket item: its image, title and text, and one action button
    /// doing what the content type asks (link, video, HTML game, competition, coupon, e-mail, movie
    /// page), with its share buttons (Facebook, Twitter, WeChat) and reminder button where the content
    /// allows them. Showing it marks the item read; each show fills it from the item's current state.
    /// </summary>
    public class ContentDetailViewController : UIViewControllerDynamic, INavBarStackable, IHeaderBar
    {
        /// <summary>
        /// Owned by this page from PreFillData until OnPop or until it is replaced; the data points
        /// back here through its Controller property.
        /// </summary>
        IContentDetailData _data;

        #region Outlets
        [UIOutlet("TitleLabel")]
        public UILabel TitleLabel { get; set; }
        [UIOutlet("BodyLabel")]
        public UILabel BodyLabel { get; set; }
        [UIOutlet("ContentImage")]
        public UITexture ContentImage { get; set; }
        [UIOutlet("ActionButton")]
        public UIButton ActionButton { get; set; }
        [UIOutlet("ActionButtonLabel")]
        public UILabel ActionButtonLabel { get; set; }
        [UIOutlet("FacebookButton")]
        public UIButton FacebookButton { get; set; }
        [UIOutlet("TwitterButton")]
        public UIButton TwitterButton { get; set; }
        [UIOutlet("WechatButton")]
        public UIButton WechatButton { get; set; }
        [UIOutlet("ReminderButton")]
        public UIButton ReminderButton { get; set; }
        #endregion

        #region INavBar Implementation
        /// <summary>
        /// Empty until data is attached.
        /// </summary>
        public string NavBarTitle { get { return _data != null ? _data.TitleText : string.Empty; } }
        public UINavStackController NavController { get; set; }
        public void OnPush() { }
        public void OnPop()
        {
            if (_data != null)
            {
                // The back-reference is cleared before Dispose, so the old data no longer points
                // at this page.
                _data.Controller = null;
                _data.Dispose();
                _data = null;
            }
        }
        public bool HideNavBarOnShow { get { return false; } }
        #endregion

        public void PreFillData(ContentDetailData data)
        {
            // Passing the same data again leaves it undisposed. A different object first unlinks
            // and disposes the old one.
            if (_data != null && _data != data)
            {
                _data.Controller = null;
                _data.Dispose();
            }
            _data = data;
            _data.Controller = this;
        }

        public void UpdateViewFromData(bool markRead)
        {
            // Without data nothing happens, not even the read marking.
            if (_data == null) return;
            // Marking read comes before the loaded check, so it happens even when the view is not
            // built yet. An item with no basket id is never marked.
            if (markRead && _data.BasketItemId != null) _data.bCom.SetRead(_data.BasketItemId);
            if (!IsViewLoaded) return;

            TitleLabel.text = _data.TitleText;
            BodyLabel.text = _data.BodyText;
            ContentImage.mainTexture = _data.ContentImage;
            ContentImage.gameObject.SetActive(_data.ContentImage != null);
            // For example, a VIDEO item gets no button once it is consumed or blocked, and a TEXT
            // item never gets one.
            bool hasAction = HasAction(_data.ContentType) && _data.Status != BasketItemStatus.BLOCKED && !_data.IsConsumed;
            ActionButton.gameObject.SetActive(hasAction);
            // The key is built from the enum name, e.g. #ContentDetail_Action_VIDEO.
            ActionButtonLabel.text = LocalizationCenter.Localize("#ContentDetail_Action_" + _data.ContentType);
            FacebookButton.gameObject.SetActive(_data.UseFacebook);
            TwitterButton.gameObject.SetActive(_data.UseTwitter);
            // This reads _data.Content directly, so the data must carry content whenever the view
            // updates.
            WechatButton.gameObject.SetActive(_data.Content.WechatSharable);
            ReminderButton.gameObject.SetActive(_data.UseReminder);
        }

        /// <summary>
        /// Refreshes the view without marking the item read.
        /// </summary>
        public void OnDataChanged()
        {
            UpdateViewFromData(false);
        }

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();
            ComRepository.GetSocialComInstance();   // the social SDKs start (Facebook's Init takes a frame) before a share is tapped
        }

        protected override void ViewDidShow()
        {
            base.ViewDidShow();
            UpdateViewFromData(false);
        }

        static bool HasAction(ContentType type)
        {
            // Text, image, sound and unknown content are display-only.
            return type != ContentType.TEXT && type != ContentType.IMAGE && type != ContentType.SOUND && type != ContentType.UNKNOWN;
        }

        [UIAction("ActionButtonPressed")]
        public void ActionButtonPressed()
        {
            // Without data or content, the press is ignored.
            if (_data == null || _data.Content == null) return;
            BasketItemCacheId id = _data.BasketItemId;
            Content content = _data.Content;
            var master = UIMasterController.Instance;

            switch (_data.ContentType)
            {
                case ContentType.LINK:
                    master.GoToLink(id, content, "ContentDetail/OpenLink");
                    break;
                case ContentType.LINK_COMPETITION:
                    master.GoToLink(id, content, "ContentDetail/LinkCompetitionEntry");
                    break;
                case ContentType.VIDEO:
                    master.GoToVideo(id, content, "ContentDetail/PlayVideo");
                    break;
                case ContentType.HTML_GAME:
                    // HTML games also receive the item's entry timestamp from the basket.
                    master.GoToHTMLGamesWebView(id, content, "ContentDetail/HTMLGame", _data.bCom.GetEntryTimeStamp(id));
                    break;
                case ContentType.COMPETITION:
                    master.GoToCompetitionEntry(id);
                    break;
                case ContentType.COUPON:
                    // Scanned coupons skip the entry page. A delivered coupon shows at once;
                    // otherwise delivery is requested, and the coupon shows on SUCCESS or
                    // ALREADY_DELIVERED.
                    if (_data.RedemptionFlow == CouponRedemptionFlow.SCANNED)
                    {
                        // the server issues the code on delivery
                        if (ControllerRepository.GetBasketControllerInstance().GetBasketItemCoupon(id).RedeemStatus == RedeemStatus.DELIVERED)
                            ShowCoupon(id);
                        else
                        {
                            UIMasterController.Instance.ShowSpinner();
                            // The spinner stays up through WAITING_FOR_SERVER. Every other status
                            // hides it in OnDeliverCouponStatusChanged.
                            _data.bCom.RequestDeliverCoupon((s, e) => OnDeliverCouponStatusChanged(id, e.NewStatus), id);
                        }
                        break;
                    }
                    // Other redemption flows push the coupon-entry page for this item instead.
                    var couponEntry = (CouponEntryViewController)UIControllerLibrary.Instance.CouponEntry.Controller;
                    couponEntry.FillWithData(new CouponEntryData { _itemId = id });
                    NavController.Push(couponEntry);
                    break;
                case ContentType.EMAIL:
                    // The address comes from the content data's Name and the subject from the
                    // title. With no name, no composer opens.
                    if (content.ContentData != null && !string.IsNullOrEmpty(content.ContentData.Name))
                        ComRepository.GetUtilityCOMInstance().ShowEmailComposer(content.ContentData.Name, content.Title, string.Empty, false);
                    break;
                case ContentType.MOVIE_DETAIL:
                    master.GoToMoviePage(id, content, "ContentDetail/OpenMovie");
                    break;
            }
        }

        void ShowCoupon(BasketItemCacheId id)
        {
            var couponView = (CouponViewController)UIControllerLibrary.Instance.Coupon.Controller;
            // The coupon is fetched from the basket when shown, so after a delivery it reflects
            // the delivered state.
            couponView.FillWithData(new CouponData { _coupon = ControllerRepository.GetBasketControllerInstance().GetBasketItemCoupon(id) });
            NavController.Push(couponView);
        }

        void OnDeliverCouponStatusChanged(BasketItemCacheId id, string status)
        {
            string error;
            switch (status)
            {
                // Interim status: the spinner stays and nothing else happens.
                case DeliverCoupon.RequestStatus.WAITING_FOR_SERVER:
                    return;
                case DeliverCoupon.RequestStatus.SUCCESS:
                case DeliverCoupon.RequestStatus.ALREADY_DELIVERED:
                    UIMasterController.Instance.HideSpinner();
                    ShowCoupon(id);
                    return;
                case DeliverCoupon.RequestStatus.CONNECTION_FAILURE: error = "#CouponVerify_SubmitErrorNoConnection"; break;
                case DeliverCoupon.RequestStatus.COUPONS_EXHAUSTED: error = "#CouponVerify_SubmitErrorExhausted"; break;
                case DeliverCoupon.RequestStatus.BASKET_ITEM_EXPIRED: error = "#CouponVerify_SubmitErrorBasketItemExpired"; break;
                // Any status not listed falls back to the general error. For example,
                // COUPONS_EXHAUSTED shows #CouponVerify_SubmitErrorExhausted instead.
                default: error = "#CouponVerify_SubmitErrorGeneral"; break;
            }
            UIMasterController.Instance.HideSpinner();
            UIMasterController.Instance.ShowPopup("#CouponVerify_ErrorTitle", error, null, "#CouponVerify_ConfirmButton");
        }

        #region Share and reminder actions
        /// <summary>
        /// Passed as the scene argument of every share from this page.
        /// </summary>
        const int WECHAT_SCENE_TIMELINE = 1;

        [UIAction("FacebookPressed")]
        public void FacebookPressed()
        {
            if (_data == null) return;
            SocialCom social = ComRepository.GetSocialComInstance();
            // The post is built at the tap, before any linking.
            SocialCom.FacebookPrefillData post = social.GetFacebookPrefillDataForBasketItem(_data.BasketItemId);
            UIMasterController.Instance.ShowSpinner();
            // When an account link is needed, the share starts only after BINDING_SUCCEEDED;
            // otherwise it starts at once.
            if (social.ShouldLinkFacebook())
                social.RequestLinkToFacebook((s, e) => OnLinkStatusChanged(e.NewStatus, () => social.RequestShareToFacebook(post, OnShareStatusChanged)), true);
            else
                social.RequestShareToFacebook(post, OnShareStatusChanged);
        }

        [UIAction("TwitterPressed")]
        public void TwitterPressed()
        {
            if (_data == null) return;
            SocialCom social = ComRepository.GetSocialComInstance();
            BasketItemCacheId id = _data.BasketItemId;
            // Building the compose page is deferred, so the profile is read after any linking. The
            // spinner is shown only on the linking path.
            Action compose = () =>
            {
                UIMasterController.Instance.HideSpinner();
                TwitterViewController twitter = ((SocialFlowController)UIControllerLibrary.Instance.SocialControl.Controller).twitterVC;
                twitter.FillWithData(new TwitterData
                {
                    _userIconURL = social.GetTwitterProfileImageUrl() ?? string.Empty, _userFullName = social.GetTwitterName(),
                    _userTwitterName = "@" + social.GetTwitterScreenName(), _tweetBaseText = social.GetTwitterPrefillDataForBasketItem(id)
                }, id);
                NavController.Push(twitter);
            };
            if (social.ShouldLinkTwitter())
            {
                UIMasterController.Instance.ShowSpinner();
                social.RequestLinkToTwitter((s, e) => OnLinkStatusChanged(e.NewStatus, compose), true);
            }
            else
                compose();
        }

        [UIAction("WechatPressed")]
        public void WechatPressed()
        {
            if (_data == null) return;
            Content content = _data.Content;
            // The spinner stays until a status listed in OnShareStatusChanged arrives.
            UIMasterController.Instance.ShowSpinner();
            ComRepository.GetSocialComInstance().RequestShareToWechat(content.WechatTitle, content.WechatText, content.WechatImage, content.WechatLink, WECHAT_SCENE_TIMELINE, OnShareStatusChanged);
        }

        /// <summary>The home cell's calendar path for the item: "already set", or a confirmation that sets it.</summary>
        [UIAction("ReminderPressed")]
        public void ReminderPressed()
        {
            if (_data == null) return;
            BasketCom basket = _data.bCom;
            BasketItemCacheId id = _data.BasketItemId;
            string reminderId;
            // An existing reminder id means the item already has one, so only a notice is shown.
            if (basket.TryGetReminderIdForBasketItem(id, out reminderId))
            {
                UIMasterController.Instance.ShowPopup("#ContentDetail_AlreadyReminderTitle", "#ContentDetail_AlreadyReminderBody", null, "#ContentDetail_ConfirmButton");
                return;
            }
            UIMasterController.Instance.ShowPopup(_data.TitleText, "#PopupConfirmToAddToCalendar", () =>
            {
                // A failure while setting the reminder is logged and not shown to the user.
                try
                {
                    basket.SetReminderForBasketItem(id);
                }
                catch (Exception e)
                {
                    MisaTro.Services.Debug.LogError("Failed with exception = " + e, MisaTro.Services.Debug.LogTag.Untagged);
                }
            }, "#PopupGenericOkButton", null, "#PopupGenericCancelButton");
        }

        // The link step of a share: once bound, the share goes on; a failed link says so.
        void OnLinkStatusChanged(string status, Action linked)
        {
            // Statuses not listed are ignored and leave the spinner showing.
            switch (status)
            {
                case BaseRequest.SocialNetworkLinkStatus.BINDING_SUCCEEDED:
                    linked();
                    break;
                case BaseRequest.SocialNetworkLinkStatus.LOGIN_CANCELLED:
                    UIMasterController.Instance.HideSpinner();
                    break;
                case BaseRequest.SocialNetworkLinkStatus.LOGIN_FAILED:
                case BaseRequest.SocialNetworkLinkStatus.FETCH_DETAILS_FAILED:
                case BaseRequest.SocialNetworkLinkStatus.BINDING_FAILED:
                case BaseRequest.SocialNetworkLinkStatus.CONNECTION_FAILURE:
                case BaseRequest.SocialNetworkLinkStatus.LOGIC_FAILURE:
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup("#SettingsLinkFailedTitle", "#SettingsLinkFailedBody");
                    break;
            }
        }

        void OnShareStatusChanged(object sender, BaseRequest.RequestStatusChangedEventArgs e)
        {
            // Serves both share request types. Statuses not listed here leave the spinner up.
            switch (e.NewStatus)
            {
                case ShareToWechat.RequestStatus.SHARE_SUCCEEDED:
                case ShareToWechat.RequestStatus.SHARE_CANCELLED:
                case ShareToWechat.RequestStatus.LOGIN_CANCELLED:
                case ShareToFacebook.RequestStatus.AUTHORIZE_PUBLISH_CANCELLED:
                    UIMasterController.Instance.HideSpinner();
                    break;
                case ShareToWechat.RequestStatus.SHARE_FAILED:
                case ShareToWechat.RequestStatus.LOGIN_FAILED:
                case ShareToWechat.RequestStatus.APP_NOT_INSTALLED:
                case ShareToWechat.RequestStatus.LOGIC_FAILURE:
                case ShareToFacebook.RequestStatus.AUTHORIZE_PUBLISH_FAILED:
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup("#Share_FailedTitle", "#Share_FailedBody", null, "#Share_GeneralButton");
                    break;
            }
        }
        #endregion

        /// <summary>
        /// The data carriers for the pages this one pushes. Their Dispose does nothing.
        /// </summary>
        class TwitterData : ITwitterData
        {
            public TwitterViewController Controller { get; set; }
            public string _userIconURL { get; set; }
            public string _userFullName { get; set; }
            public string _userTwitterName { get; set; }
            public string _tweetBaseText { get; set; }
            public void Dispose() { }
        }

        class CouponData : ICouponData
        {
            public TaldeVex.Domain.Model.Coupon _coupon { get; set; }
            public void Dispose() { }
        }

        class CouponEntryData : ICouponEntryData
        {
            public CouponEntryViewController Controller { get; set; }
            public BasketItemCacheId _itemId { get; set; }
            public void Dispose() { }
        }
    }
}
