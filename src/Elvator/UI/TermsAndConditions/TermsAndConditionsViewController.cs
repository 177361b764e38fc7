/*
 * Shows a terms-and-conditions screen in the nav stack. It fills four labels with localized body
 * text, or, for a single showing, with text passed to FillWithData. Labels are resized to the
 * screen width and the table is repositioned after layout.
 */
namespace Elvator.UI.TermsAndConditions
{
    using JaldaTor.Control;
    using MisaTro.Services;
    using Elvator.UI.Master;
    using Elvator.UI.Shared;

    public class TermsAndConditionsViewController : UIViewControllerDynamic, INavBarStackable, IHeaderBar
    {

        /// <summary>
        /// Set by FillWithData and cleared after one showing, so the next show falls back to the
        /// localized text.
        /// </summary>
        private string _termsAndConditions;

        public string NavBarTitle
        {
            get { return LocalizationCenter.Localize("#TermsAndConditionsScreenTitle"); }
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
            get { return false;}
        }

        [UIOutlet("Table")]
        public UITable Table { get; set; }

        [UIOutlet("Label1")]
        public UILabel Label1 { get; set; }

        [UIOutlet("Label2")]
        public UILabel Label2 { get; set; }

        [UIOutlet("Label3")]
        public UILabel Label3 { get; set; }

        [UIOutlet("Label4")]
        public UILabel Label4 { get; set; }

        [UIOutlet("ScrollContainer")]
        public UISprite ScrollContainer { get; set; }

        [UIOutlet("ScrollPanel")]
        public UIPanel ScrollPanel { get; set; }

        protected override void OnScreenResize()
        {
            // Each label spans the full-screen widget's width minus 32, so a width of 750 becomes
            // 718. The table repositions two frames later, once the new label sizes apply.
            Label1.width = RootViewHolder.Instance.fullScreenWidget.width - 32;
            Label2.width = RootViewHolder.Instance.fullScreenWidget.width - 32;
            Label3.width = RootViewHolder.Instance.fullScreenWidget.width - 32;
            Label4.width = RootViewHolder.Instance.fullScreenWidget.width - 32;

            Label1.UpdateAnchors();
            Label2.UpdateAnchors();
            Label3.UpdateAnchors();
            Label4.UpdateAnchors();

            DelayedAction.PerformAfterFrames(2, () => Table.Reposition());
        }

        protected override void OnAppReskin(UIPalette basePalette)
        {
            ElvatorPalette elvatorPalette = (ElvatorPalette) basePalette;

            Label1.color = elvatorPalette.primaryCopy;
            Label2.color = elvatorPalette.primaryCopy;
            Label3.color = elvatorPalette.primaryCopy;
            Label4.color = elvatorPalette.primaryCopy;

            ScrollContainer.color = elvatorPalette.deepBackground;
        }
        
        protected override void ViewDidShow()
        {
            base.ViewDidShow();
            // Text is set one frame after the view shows. Null or empty supplied text uses all
            // four localized bodies; otherwise that text goes into Label1 alone, the other three
            // labels are emptied, and the field is cleared.
            DelayedAction.PerformAfterFrames(1, () =>
            {
                if (string.IsNullOrEmpty(_termsAndConditions))
                {
                    Label1.text = LocalizationCenter.Localize("#TermsAndConditionsScreenBody_01");
                    Label2.text = LocalizationCenter.Localize("#TermsAndConditionsScreenBody_02");
                    Label3.text = LocalizationCenter.Localize("#TermsAndConditionsScreenBody_03");
                    Label4.text = LocalizationCenter.Localize("#TermsAndConditionsScreenBody_04");
                }
                else
                {
                    Label1.text = _termsAndConditions;
                    Label2.text = string.Empty;
                    Label3.text = string.Empty;
                    Label4.text = string.Empty;
                    _termsAndConditions = null;
                }

                Table.Reposition();
            });
        }

        public void FillWithData(string termsAndConditions)
        {
            // The text is used by the next ViewDidShow only, so this must be called before the
            // screen shows.
            _termsAndConditions = termsAndConditions;
        }

        protected override void SendAnalyticsEvent()
        {
        }
    }
}
