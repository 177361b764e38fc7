/*
 * Shows whether cinemode is on and lets the user flip it. Every show and every press re-reads
 * CinemodeActive from the UI master and sets both labels from it, so the page keeps no state of
 * its own.
 */
using JaldaTor.Control;
using MisaTro.Services;
using Elvator.UI.Master;

namespace Elvator.UI.Cinemode
{
    /// <summary>
    /// The cinema-mode page (tab Cinimode, menu Screen): its switch turns cinemode on or off
    /// through UIMasterController.SwitchCinemode, which reskins the app.
    /// </summary>
    public class CinemodeViewController : UIViewControllerDynamic, INavBarStackable, IHeaderBar, ITabMenu
    {
        [UIOutlet("StateLabel")]
        public UILabel StateLabel { get; set; }
        [UIOutlet("SwitchButtonLabel")]
        public UILabel SwitchButtonLabel { get; set; }

        #region INavBar Implementation
        public string NavBarTitle { get { return "#CinemodeScreenTitle"; } }
        public UINavStackController NavController { get; set; }
        public void OnPush() { }
        public void OnPop() { }
        public bool HideNavBarOnShow { get { return false; } }
        #endregion

        protected override void ViewDidShow()
        {
            base.ViewDidShow();
            RefreshView();
        }

        [UIAction("SwitchPressed")]
        public void SwitchPressed()
        {
            // The switch happens first and the labels are read afterwards, so they show the new
            // state. For example, if cinemode was off, the body becomes #CinemodeOnBody and the
            // button offers #CinemodeSwitchOff.
            UIMasterController.Instance.SwitchCinemode();
            RefreshView();
        }

        void RefreshView()
        {
            bool active = UIMasterController.Instance.CinemodeActive;
            StateLabel.text = LocalizationCenter.Localize(active ? "#CinemodeOnBody" : "#CinemodeOffBody");
            SwitchButtonLabel.text = LocalizationCenter.Localize(active ? "#CinemodeSwitchOff" : "#CinemodeSwitchOn");
        }
    }
}
