/*
 * Shows up to four link rows: credits, FAQ, terms and privacy policy. Each row's button pushes its
 * own controller onto the nav stack. On load, the screen records the four rows' positions and lays
 * out only the rows enabled in config, moving them into the earliest recorded slots. From Init
 * until OnDestroy it listens for config changes and re-runs the layout on the UI thread when a
 * related key changes. Reskinning colours the background, buttons, labels and chevrons from the
 * palette.
 */
using UnityEngine;
using JaldaTor.Control;
using TaldeVex.Core.Controller;
using Elvator.UI.Master;
using Elvator.UI.Shared;
using MisaTro.Tools;
using MisaTro.Services;
using TaldeVex.Backend.Com;
using static Elvator.Services.ElvatorNotification;

namespace Elvator.UI.AboutElvator
{
	public class AboutElvatorViewController : UIViewControllerDynamic, INavBarStackable {

        /// <summary>
        /// Slot positions taken in ViewDidLoad from the four buttons' parent objects, in credits,
        /// FAQ, terms, privacy order. PositionAboutElvatorElements hands them out to the enabled
        /// rows.
        /// </summary>
        Vector3[] initialElementsPosition;
        #region /* Nav Bar Stackable */

        public string NavBarTitle
        {
            get
            {
                return LocalizationCenter.Localize("#AboutElvatorScreenTitle");
            }
        }

        public UINavStackController NavController
        {
            get;
            set;
        }

        public void OnPush()
        {

        }

        public void OnPop()
        {

        }

        public bool HideNavBarOnShow
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region /* UI Outlets */

        [UIOutlet("Background")]
        public UISprite Background
        {
            get;
            set;
        }

        [UIOutlet("CreditsButton")]
        public UIButton CreditsButton
        {
            get;
            set;
        }

        [UIOutlet("FAQButton")]
        public UIButton FAQButton
        {
            get;
            set;
        }

        [UIOutlet("TAndCButton")]
        public UIButton TAndCButton
        {
            get;
            set;
        }

        [UIOutlet("PrivacyPolicyButton")]
        public UIButton PrivacyPolicyButton
        {
            get;
            set;
        }

        [UIOutlet("ButtonLabel1")]
        public UILabel ButtonLabel1
        {
            get;
            set;
        }

        [UIOutlet("ButtonLabel2")]
        public UILabel ButtonLabel2
        {
            get;
            set;
        }

        [UIOutlet("ButtonLabel3")]
        public UILabel ButtonLabel3
        {
            get;
            set;
        }

        [UIOutlet("ButtonLabel4")]
        public UILabel ButtonLabel4
        {
            get;
            set;
        }

        [UIOutlet("ButtonChevron1")]
        public UISprite ButtonChevron1
        {
            get;
            set;
        }

        [UIOutlet("ButtonChevron2")]
        public UISprite ButtonChevron2
        {
            get;
            set;
        }

        [UIOutlet("ButtonChevron3")]
        public UISprite ButtonChevron3
        {
            get;
            set;
        }

        [UIOutlet("ButtonChevron4")]
        public UISprite ButtonChevron4
        {
            get;
            set;
        }

        #endregion
        #region /* UI Actions */

        [UIAction("ButtonPressed1")]
        public void ButtonPressed1()
        {
            NavController.Push((INavBarStackable)UIControllerLibrary.Instance.Credits.Controller);            
        }

        [UIAction("ButtonPressed2")]
        public void ButtonPressed2()
        {
            NavController.Push((INavBarStackable)UIControllerLibrary.Instance.FAQ.Controller);            
        }

        [UIAction("ButtonPressed3")]
        public void ButtonPressed3()
        {   
            // Only the terms button sends an analytics page event before pushing.
            ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("TsAndCs");
            NavController.Push((INavBarStackable)UIControllerLibrary.Instance.TAndC.Controller);            
        }

        [UIAction("ButtonPressed4")]
        public void ButtonPressed4()
        {
            NavController.Push((INavBarStackable)UIControllerLibrary.Instance.PrivacyPolicy.Controller);            
        }

        #endregion
        #region /* Appearance */

        protected override void OnAppReskin(UIPalette basePalette)
        {
            // The cast requires the palette to be an ElvatorPalette; any other type throws
            // InvalidCastException.
            ElvatorPalette palette = (ElvatorPalette)basePalette;

            Background.color = palette.deepBackground;

            ElvatorColors.TintButton(CreditsButton, palette.shallowBackground);
            ElvatorColors.TintButton(FAQButton, palette.shallowBackground);
            ElvatorColors.TintButton(TAndCButton, palette.shallowBackground);
            ElvatorColors.TintButton(PrivacyPolicyButton, palette.shallowBackground);

            ButtonLabel1.color = palette.primaryCopy;
            ButtonLabel2.color = palette.primaryCopy;
            ButtonLabel3.color = palette.primaryCopy;
            ButtonLabel4.color = palette.primaryCopy;

            ButtonChevron1.color = palette.primaryCopy;
            ButtonChevron2.color = palette.primaryCopy;
            ButtonChevron3.color = palette.primaryCopy;
            ButtonChevron4.color = palette.primaryCopy;
        }

        #endregion
        #region /* UI Controller Flow */

        protected override void ViewDidHide()
        {
            base.ViewDidHide();

        }

        protected override void ViewPreHide()
        {
            base.ViewPreHide();
        }

        protected override void ViewDidShow()
        {
            base.ViewDidShow();

        }

        protected override void ViewDidLoad()
        {
            // Slots are captured once, before any row is moved. Re-reading positions after layout
            // would record the already-shifted places and lose the original slots.
            initialElementsPosition = new Vector3[4];
            initialElementsPosition[0] = CreditsButton.transform.parent.localPosition;
            initialElementsPosition[1] = FAQButton.transform.parent.localPosition;
            initialElementsPosition[2] = TAndCButton.transform.parent.localPosition;
            initialElementsPosition[3] = PrivacyPolicyButton.transform.parent.localPosition;

            PositionAboutElvatorElements();
            base.ViewDidLoad();
        }

        private void PositionAboutElvatorElements ()
        {
            // i is the next free slot. Only enabled rows advance it.
            int i = 0;
            ConfigController config = ControllerRepository.GetConfigControllerInstance();
            if (CreditsButton == null || FAQButton == null || TAndCButton == null || PrivacyPolicyButton == null)
            {
                return;
            }
            // A disabled row is still moved to the current slot, but it is hidden and does not use
            // the slot up. Example: credits off, the rest on. Credits is hidden at slot 0, FAQ
            // takes slot 0, terms slot 1, privacy slot 2, and slot 3 stays empty.
            CreditsButton.transform.parent.gameObject.SetActive(config.CreditsEnabled);
            CreditsButton.transform.parent.localPosition = initialElementsPosition[i];
            if (config.CreditsEnabled) { i++; }

            FAQButton.transform.parent.gameObject.SetActive(config.FAQEnabled);
            FAQButton.transform.parent.localPosition = initialElementsPosition[i];
            if (config.FAQEnabled) { i++; }

            TAndCButton.transform.parent.gameObject.SetActive(config.TAndCEnabled);
            TAndCButton.transform.parent.localPosition = initialElementsPosition[i];
            if (config.TAndCEnabled) { i++; }

            PrivacyPolicyButton.transform.parent.gameObject.SetActive(config.PrivacyPolicyEnabled);
            PrivacyPolicyButton.transform.parent.localPosition = initialElementsPosition[i];
            if (config.PrivacyPolicyEnabled) { i++; }
        }
        public override void Init()
        {
            // Registered here and removed in OnDestroy, so config changes are heard for the
            // controller's whole lifetime, not only while it is visible.
            NotificationCenter.AddObserver(this.OnConfigValuesChanged, typeof(OnConfigValuesChanged));
            // Set before base.Init runs.
            unloadOnHide = true;
            base.Init();
        }

        protected override void OnDestroy()
        {
            NotificationCenter.RemoveObserver(this.OnConfigValuesChanged, typeof(OnConfigValuesChanged));
            base.OnDestroy();
        }

        #endregion

        #region LifeCycle
        public void OnConfigValuesChanged(MisaTro.Services.Notification notification)
        {
            OnConfigValuesChanged r = (OnConfigValuesChanged)notification;
            ConcurrentDictionary<string, string> changedConfigValues = r.changedConfigValues;
            // Any one of these four keys in the changed set triggers a full relayout. Changes to
            // other keys are ignored.
            if (changedConfigValues.ContainsKey("Options.CreditsEnabled") ||
            changedConfigValues.ContainsKey("Options.PrivacyPolicyEnabled") ||
            changedConfigValues.ContainsKey("Options.TsAndCsEnabled") ||
            changedConfigValues.ContainsKey("Options.HelpEnabled")
            )
            {
                // The layout changes GameObjects and transforms, which Unity allows only on the
                // main thread, so it is marshalled there instead of running inside the
                // notification callback.
                ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("PositionAboutElvatorElements", () => PositionAboutElvatorElements()), false);
            }
        }
        #endregion


	}

}
