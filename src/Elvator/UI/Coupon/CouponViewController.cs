/*
 * Shows a coupon's code and, when its barcode asset converts to a texture, that barcode as an
 * image. The coupon data comes in through FillWithData and is read each time the view shows. The
 * controller owns the barcode texture it makes: each show destroys the previous one before making
 * a new one, and popping the view destroys it and disposes the coupon data.
 */
using UnityEngine;

using JaldaTor.Control;
using MisaTro.Services;
using MisaTro.Unity;

namespace Elvator.UI.Coupon
{
    /// <summary>
    /// A coupon redeemed by scanning at the till: shows its code and its barcode (drawn in the
    /// coupon's representation format) for the cashier to scan.
    /// </summary>
    public class CouponViewController : UIViewControllerDynamic, INavBarStackable, IHeaderBar
    {
        /// <summary>
        /// Set by FillWithData and disposed and cleared on pop, so a view shown again after a pop
        /// without new data gets the no-code text and a hidden barcode.
        /// </summary>
        ICouponData _data;
        /// <summary>
        /// Texture made from the coupon's barcode; it is released only through ClearBarcode.
        /// </summary>
        Texture2D _barcode;

        #region Outlets
        [UIOutlet("CodeLabel")]
        public UILabel CodeLabel { get; set; }
        [UIOutlet("BarcodeImage")]
        public UITexture BarcodeImage { get; set; }
        #endregion

        #region INavBar Implementation
        public string NavBarTitle { get { return "#Coupon_Title"; } }
        public UINavStackController NavController { get; set; }
        public void OnPush() { }
        public void OnPop()
        {
            ClearBarcode();
            if (_data != null) _data.Dispose();
            _data = null;
        }
        public bool HideNavBarOnShow { get { return false; } }
        #endregion

        public void FillWithData(ICouponData data)
        {
            _data = data;
        }

        protected override void ViewDidShow()
        {
            base.ViewDidShow();
            ClearBarcode();
            TaldeVex.Domain.Model.Coupon coupon = _data != null ? _data._coupon : null;
            if (coupon != null && AssetConverter.IsConvertibleToTexture2D(coupon.Barcode))
                _barcode = AssetConverter.ToTexture2D(coupon.Barcode);
            CodeLabel.text = coupon != null && !string.IsNullOrEmpty(coupon.CouponCode) ? coupon.CouponCode : LocalizationCenter.Localize("#Coupon_NoCode");
            BarcodeImage.mainTexture = _barcode;
            // The image is hidden when no texture was made, as when there is no data or the
            // barcode asset cannot be converted.
            BarcodeImage.gameObject.SetActive(_barcode != null);
        }

        void ClearBarcode()
        {
            if (_barcode == null) return;
            Object.Destroy(_barcode);
            _barcode = null;
        }
    }
}
