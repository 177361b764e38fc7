/*
 * Shows a scrolling, localized FAQ text as a nav-stack screen with a non-hidden nav bar. It fits
 * the label to the screen width on resize, and hides it for one frame each time the view appears.
 * On reskin it colours the label and scroll container from the palette.
 */
namespace Elvator.UI.FAQ
{
    using JaldaTor.Control;
    using MisaTro.Services;
    using Elvator.UI.Shared;
    using TaldeVex.Backend.Com;
    using TaldeVex.Domain.Request;
    public class FAQViewController : UIViewControllerDynamic, INavBarStackable
    {
        
        public FAQViewController() {
        }
        
        public string NavBarTitle {
            get {
                return LocalizationCenter.Localize("#FAQScreenTitle");
            }
        }
        
        public UINavStackController NavController { get; set; }
        
        public void OnPush() {
        }

        public void OnPop()
        {
        }

        public bool HideNavBarOnShow 
        {
            get { return false; }
        }

        [UIOutlet("Label1")]
        public UILabel Label1 { get; set; }
        
        [UIOutlet("ScrollContainer")]
        public UISprite ScrollContainer { get; set; }

        [UIOutlet("ScrollPanel")]
        public UIPanel ScrollPanel { get; set; }


        protected override void OnScreenResize()
        {
            // The label is kept 32 units narrower than the full-screen widget, for example 608 on
            // a 640-wide widget.
            Label1.width = RootViewHolder.Instance.fullScreenWidget.width - 32;
        }

        protected override void ViewDidShow()
        {
            base.ViewDidShow();

            // Disabled now and enabled one frame later by DelayedAction, so the label is drawn
            // again after the view has shown.
            Label1.enabled = false;

            DelayedAction.PerformAfterFrames(1, delegate()
            {
                Label1.enabled = true;
            });
        }

        protected override void OnAppReskin(UIPalette basePalette)
        {
            // The cast requires an ElvatorPalette and throws InvalidCastException for any other
            // palette.
            ElvatorPalette palette = (ElvatorPalette)basePalette;

            Label1.color = palette.primaryCopy;

            ScrollContainer.color = palette.deepBackground;
        }
    }
}
