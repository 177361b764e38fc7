using System;
using UnityEngine;

using JaldaTor.Control;
using MisaTro.Services;
using TaldeVex.Backend.Com;
using Elvator.Services;

namespace Elvator.UI.CinemaSelect
{
    /// <summary>
    /// Pick the cinema whose theme the app wears: step through the theme ids the view holds, the
    /// confirm button sets the chosen one through AppThemeCom and calls OnDone.
    /// </summary>
    public class CinemaSelectViewController : UIViewControllerDynamic, INavBarStackable
    {
        public string[] themeIds = new string[0];
        int _index;

        public Action OnDone { get; set; }

        #region Outlets
        [UIOutlet("CinemaLabel")]
        public UILabel CinemaLabel { get; set; }
        [UIOutlet("ConfirmButton")]
        public UIButton ConfirmButton { get; set; }
        #endregion

        #region INavBar Implementation
        public string NavBarTitle { get { return "#CinemaSelectScreenTitle"; } }
        public UINavStackController NavController { get; set; }
        public void OnPush() { }
        public void OnPop() { }
        public bool HideNavBarOnShow { get { return false; } }
        #endregion

        // each time it shows, it starts on the current theme (a choice left with back is dropped)
        protected override void ViewDidShow()
        {
            base.ViewDidShow();
            _index = Math.Max(0, Array.IndexOf(themeIds, ComRepository.GetAppThemeCOMInstance().GetAppTheme()));
            UpdateLabel();
        }

        void UpdateLabel()
        {
            CinemaLabel.text = themeIds.Length == 0 ? string.Empty : LocalizationCenter.Localize("#CinemaSelect_" + themeIds[_index]);
        }

        [UIAction("PreviousPressed")]
        public void PreviousPressed()
        {
            if (themeIds.Length == 0) return;
            _index = (_index + themeIds.Length - 1) % themeIds.Length;
            UpdateLabel();
        }

        [UIAction("NextPressed")]
        public void NextPressed()
        {
            if (themeIds.Length == 0) return;
            _index = (_index + 1) % themeIds.Length;
            UpdateLabel();
        }

        [UIAction("ConfirmPressed")]
        public void ConfirmPressed()
        {
            if (themeIds.Length > 0)
                ComRepository.GetAppThemeCOMInstance().SetAppTheme(themeIds[_index], ElvatorNotification.AppThemeChangedDownloadType.All);
            if (OnDone != null) OnDone();
        }
    }
}
