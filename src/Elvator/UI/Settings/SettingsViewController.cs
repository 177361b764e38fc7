/*
 * Rebuilds the settings list each time the screen is shown or a setting changes. Every known item
 * row is shown or hidden depending on whether config lists it and on the player's state. The state
 * labels are then refilled and the table is laid out again. Rows are matched to their outlets by
 * name through reflection, so each entry in ALL_ITEMS needs a public GameObject property named
 * after it plus "Item". Account rows open other screens, application rows flip a setting, and link
 * rows send a link request and refresh when it ends.
 */
using System;
using UnityEngine;

using JaldaTor.Control;
using MisaTro.Services;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Request;
using Elvator.UI.Master;
using Elvator.UI.Shared;

using SettingsModel = TaldeVex.Domain.Model.Settings;

namespace Elvator.UI.Settings
{
    /// <summary>
    /// Settings screen. Its rows are the items config lists (Settings.Account.Items,
    /// Settings.Application.Items, Settings.LinkAccounts.Items); each row is the outlet named
    /// "{Item}Item" and its button the action "{Item}Pressed". Application rows toggle the
    /// settings SettingsCom keeps (when config enables them); link rows link or unlink the account.
    /// </summary>
    public class SettingsViewController : UIViewControllerDynamic, INavBarStackable
    {
        /// <summary>
        /// This is the fixed list of every row the screen knows. An item that config lists but that
        /// is missing here is never shown.
        /// </summary>
        static readonly string[] ALL_ITEMS = { "DateOfBirth", "Gender", "SignIn", "CreateAccount", "ChangePassword", "Sound", "Vibrate", "AppWakeup", "Facebook", "Twitter" };

        #region Outlets
        [UIOutlet("Table")] public UITable Table { get; set; }
        [UIOutlet("DateOfBirthItem")] public GameObject DateOfBirthItem { get; set; }
        [UIOutlet("GenderItem")] public GameObject GenderItem { get; set; }
        [UIOutlet("SignInItem")] public GameObject SignInItem { get; set; }
        [UIOutlet("CreateAccountItem")] public GameObject CreateAccountItem { get; set; }
        [UIOutlet("ChangePasswordItem")] public GameObject ChangePasswordItem { get; set; }
        [UIOutlet("SoundItem")] public GameObject SoundItem { get; set; }
        [UIOutlet("VibrateItem")] public GameObject VibrateItem { get; set; }
        [UIOutlet("AppWakeupItem")] public GameObject AppWakeupItem { get; set; }
        [UIOutlet("FacebookItem")] public GameObject FacebookItem { get; set; }
        [UIOutlet("TwitterItem")] public GameObject TwitterItem { get; set; }
        [UIOutlet("SoundState")] public UILabel SoundState { get; set; }
        [UIOutlet("VibrateState")] public UILabel VibrateState { get; set; }
        [UIOutlet("AppWakeupState")] public UILabel AppWakeupState { get; set; }
        [UIOutlet("FacebookState")] public UILabel FacebookState { get; set; }
        [UIOutlet("TwitterState")] public UILabel TwitterState { get; set; }
        #endregion

        #region INavBar Implementation
        public string NavBarTitle { get { return "#SettingsScreenTitle"; } }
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

        void RefreshView()
        {
            ConfigController config = ControllerRepository.GetConfigControllerInstance();
            SettingsCom settings = ComRepository.GetSettingsCOMInstance();
            foreach (string item in ALL_ITEMS)
            {
                // A missing config list counts as empty, so its rows are hidden without an error.
                bool listed = Array.IndexOf(config.AccountItems ?? new string[0], item) >= 0
                    || Array.IndexOf(config.ApplicationItems ?? new string[0], item) >= 0
                    || Array.IndexOf(config.LinkAccountsItems ?? new string[0], item) >= 0;
                // The Sound, Vibrate and AppWakeup rows also need SettingsCom to enable them, so
                // each shows only when it is both listed and enabled.
                if (item == "Sound") listed &= settings.SoundEnabled;
                if (item == "Vibrate") listed &= settings.VibrateEnabled;
                if (item == "AppWakeup") listed &= settings.AppWakeupEnabled;
                // Sign-in and create-account rows show only for unregistered players, and
                // change-password only for registered ones.
                if (item == "CreateAccount" || item == "SignIn") listed &= !ComRepository.GetPlayerComInstance().IsRegistered();
                if (item == "ChangePassword") listed &= ComRepository.GetPlayerComInstance().IsRegistered();
                ((GameObject)GetType().GetProperty(item + "Item").GetValue(this, null)).SetActive(listed);
            }

            // State labels are set even for rows that are hidden.
            SoundState.text = OnOff(settings.SoundOn);
            VibrateState.text = OnOff(settings.VibrateOn);
            AppWakeupState.text = OnOff(settings.AppWakeupOn);
            // Link rows show the action a press would take: Unlink when the account is linked,
            // Link when it is not.
            FacebookState.text = LinkState(ComRepository.GetSocialComInstance().IsFacebookLinked());
            TwitterState.text = LinkState(ComRepository.GetSocialComInstance().IsTwitterLinked());
            // Rows may have changed visibility above, so the table is laid out again.
            Table.Reposition();
        }

        static string OnOff(bool on)
        {
            return LocalizationCenter.Localize(on ? "#SettingsOn" : "#SettingsOff");
        }

        static string LinkState(bool linked)
        {
            return LocalizationCenter.Localize(linked ? "#SettingsUnlink" : "#SettingsLink");
        }

        #region Account actions
        [UIAction("DateOfBirthPressed")]
        public void DateOfBirthPressed() { UIMasterController.Instance.GoToDateOfBirth(NavController.Pop); }

        [UIAction("GenderPressed")]
        public void GenderPressed() { UIMasterController.Instance.GoToGender(NavController.Pop); }

        [UIAction("SignInPressed")]
        public void SignInPressed() { NavController.Push((INavBarStackable)UIControllerLibrary.Instance.SignIn.Controller); }

        [UIAction("CreateAccountPressed")]
        public void CreateAccountPressed() { NavController.Push((INavBarStackable)UIControllerLibrary.Instance.CreateAccount.Controller); }

        [UIAction("ChangePasswordPressed")]
        public void ChangePasswordPressed() { NavController.Push((INavBarStackable)UIControllerLibrary.Instance.ChangePassword.Controller); }
        #endregion

        #region Application actions
        /// <summary>
        /// Each press flips one flag, and ChangeSettings does the storing and redrawing.
        /// </summary>
        [UIAction("SoundPressed")]
        public void SoundPressed() { ChangeSettings(s => s.SoundOn = !s.SoundOn); }

        [UIAction("VibratePressed")]
        public void VibratePressed() { ChangeSettings(s => s.VibrateOn = !s.VibrateOn); }

        [UIAction("AppWakeupPressed")]
        public void AppWakeupPressed() { ChangeSettings(s => s.AppWakeupOn = !s.AppWakeupOn); }

        void ChangeSettings(Action<SettingsModel> change)
        {
            SettingsCom com = ComRepository.GetSettingsCOMInstance();
            // The flag is flipped on the object Clone returns, and that object is then given to
            // SetSettings. The view is redrawn right after so the On/Off label follows the press.
            SettingsModel settings = com.GetSettings().Clone();
            change(settings);
            com.SetSettings(settings);
            RefreshView();
        }
        #endregion

        #region Link actions
        [UIAction("FacebookPressed")]
        public void FacebookPressed()
        {
            UIMasterController.Instance.ShowSpinner();
            // The flag passed is the opposite of the current Facebook link state, read at the
            // moment of the press.
            ComRepository.GetSocialComInstance().RequestLinkToFacebook(OnLinkStatusChanged, !ComRepository.GetSocialComInstance().IsFacebookLinked());
        }

        [UIAction("TwitterPressed")]
        public void TwitterPressed()
        {
            UIMasterController.Instance.ShowSpinner();
            ComRepository.GetSocialComInstance().RequestLinkToTwitter(OnLinkStatusChanged, !ComRepository.GetSocialComInstance().IsTwitterLinked());
        }

        void OnLinkStatusChanged(object sender, BaseRequest.RequestStatusChangedEventArgs e)
        {
            // In-progress statuses return at once and leave the spinner up. Failures hide the
            // spinner and show a popup, and any other status only hides it.
            switch (e.NewStatus)
            {
                case BaseRequest.SocialNetworkLinkStatus.LOGGING_IN:
                case BaseRequest.SocialNetworkLinkStatus.LOGIN_SUCCEEDED:
                case BaseRequest.SocialNetworkLinkStatus.FETCHING_DETAILS:
                case BaseRequest.SocialNetworkLinkStatus.FETCH_DETAILS_SUCCEEDED:
                case BaseRequest.SocialNetworkLinkStatus.BINDING:
                case BaseRequest.SocialNetworkLinkStatus.WAITING_FOR_SERVER:
                    return;
                case BaseRequest.SocialNetworkLinkStatus.LOGIN_FAILED:
                case BaseRequest.SocialNetworkLinkStatus.FETCH_DETAILS_FAILED:
                case BaseRequest.SocialNetworkLinkStatus.BINDING_FAILED:
                case BaseRequest.SocialNetworkLinkStatus.CONNECTION_FAILURE:
                case BaseRequest.SocialNetworkLinkStatus.LOGIC_FAILURE:
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup("#SettingsLinkFailedTitle", "#SettingsLinkFailedBody");
                    break;
                default:
                    UIMasterController.Instance.HideSpinner();
                    break;
            }
            // The rows are redrawn only when the view is loaded, because the request can end after
            // the screen has gone.
            if (IsViewLoaded) RefreshView();
        }
        #endregion
    }
}
