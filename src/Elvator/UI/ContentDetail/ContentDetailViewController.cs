using System;
using UnityEngine;

using JaldaTor.Control;
using MisaTro.Services;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

using Elvator.UI.Coupon;
using Elvator.UI.Master;
using Elvator.UI.Social.CouponEntry;

namespace Elvator.UI.ContentDetail
{
    /// <summary>
    /// Detail page of an unlocked basket item: its image, title and text, and one action button
    /// doing what the content type asks (link, video, HTML game, competition, coupon, e-mail, movie
    /// page). Showing it marks the item read.
    /// </summary>
    public class ContentDetailViewController : UIViewControllerDynamic, INavBarStackable, IHeaderBar
    {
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
        #endregion

        #region INavBar Implementation
        public string NavBarTitle { get { return _data != null ? _data.TitleText : string.Empty; } }
        public UINavStackController NavController { get; set; }
        public void OnPush() { }
        public void OnPop()
        {
            if (_data != null)
            {
                _data.Controller = null;
                _data.Dispose();
                _data = null;
            }
        }
        public bool HideNavBarOnShow { get { return false; } }
        #endregion

        public void PreFillData(ContentDetailData data)
        {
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
            if (_data == null) return;
            if (markRead && _data.BasketItemId != null) _data.bCom.SetRead(_data.BasketItemId);
            if (!IsViewLoaded) return;

            TitleLabel.text = _data.TitleText;
            BodyLabel.text = _data.BodyText;
            ContentImage.mainTexture = _data.ContentImage;
            ContentImage.gameObject.SetActive(_data.ContentImage != null);
            bool hasAction = HasAction(_data.ContentType) && _data.Status != BasketItemStatus.BLOCKED && !_data.IsConsumed;
            ActionButton.gameObject.SetActive(hasAction);
            ActionButtonLabel.text = LocalizationCenter.Localize("#ContentDetail_Action_" + _data.ContentType);
        }

        public void OnDataChanged()
        {
            UpdateViewFromData(false);
        }

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();
            UpdateViewFromData(false);
        }

        static bool HasAction(ContentType type)
        {
            return type != ContentType.TEXT && type != ContentType.IMAGE && type != ContentType.SOUND && type != ContentType.UNKNOWN;
        }

        [UIAction("ActionButtonPressed")]
        public void ActionButtonPressed()
        {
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
                    master.GoToHTMLGamesWebView(id, content, "ContentDetail/HTMLGame", _data.bCom.GetEntryTimeStamp(id));
                    break;
                case ContentType.COMPETITION:
                    master.GoToCompetitionEntry(id);
                    break;
                case ContentType.COUPON:
                    if (_data.RedemptionFlow == CouponRedemptionFlow.SCANNED)
                    {
                        var couponView = (CouponViewController)UIControllerLibrary.Instance.Coupon.Controller;
                        couponView.FillWithData(new CouponData { _coupon = ControllerRepository.GetBasketControllerInstance().GetBasketItemCoupon(id) });
                        NavController.Push(couponView);
                        break;
                    }
                    var couponEntry = (CouponEntryViewController)UIControllerLibrary.Instance.CouponEntry.Controller;
                    couponEntry.FillWithData(new CouponEntryData { _itemId = id });
                    NavController.Push(couponEntry);
                    break;
                case ContentType.EMAIL:
                    if (content.ContentData != null && !string.IsNullOrEmpty(content.ContentData.Name))
                        ComRepository.GetUtilityCOMInstance().ShowEmailComposer(content.ContentData.Name, content.Title, string.Empty, false);
                    break;
                case ContentType.MOVIE_DETAIL:
                    master.GoToMoviePage(id, content, "ContentDetail/OpenMovie");
                    break;
            }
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
