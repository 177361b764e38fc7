/*
 * Screen where the player picks male, female or skip, and the pick is written into the shared
 * personal-information request. When the view loads it records the authored anchors of the three
 * buttons. Each time it is shown it sets title, subtitle, chevron and tick visibility from its
 * flags and from the gender stored for the current player. If skipping is not allowed, it moves
 * the two gender buttons into other saved slots. Each button sends an analytics page, updates the
 * request and then calls OnDone, so the caller decides what happens next.
 */
using System;
using Elvator.UI.Shared;
using Elvator.UI.UpdatePersonalInfo;
using TaldeVex.Backend.Com;
using static TaldeVex.Domain.Model.Player;
using TaldeVex.Domain.Request;
using UnityEngine;
using MisaTro.Services;
using JaldaTor.Control;

namespace Elvator.UI.Gender
{
    public class GenderViewController : UIPaginatedViewController, IUpdatePersonalInformationView, INavBarStackable, IUIViewController, IHeaderBar
    {
        /// <summary>
        /// Set by the owner before a button is pressed; if it is null, the choice is silently
        /// dropped but OnDone still runs.
        /// </summary>
        public UpdatePersonalInformation Request
        {
            get;
            set;
        }

        #region INavBarStackable
        public string NavBarTitle
        {
            get { return LocalizationCenter.Localize("#GenderScreenTitle"); }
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
            get { return false; }
        }

        /// <summary>
        /// Called after every button press, once Request has been updated; if it is null, the press
        /// only records analytics and the choice.
        /// </summary>
        public System.Action OnDone
        {
            get;
            set;
        }
        #endregion
        #region IHeader
        public bool ShouldShowChevron
        {
            get;
            set;
        }

        /// <summary>
        /// These three header flags are read only in ViewDidShow, so they must be set before the
        /// view is shown; later changes take effect on the next show.
        /// </summary>
        public bool ShouldShowTitle
        {
            get;
            set;
        }

        public bool ShouldShowSkip
        {
            get;
            set;
        }
        #endregion

        [UIOutlet("MaleButton")]
        public GameObject MaleButton
        {
            get;
            set;
        }

        [UIOutlet("FemaleButton")]
        public GameObject FemaleButton
        {
            get;
            set;
        }

        [UIOutlet("SkipButton")]
        public GameObject SkipButton
        {
            get;
            set;
        }

        [UIOutlet("SkipButtonText")]
        public UILabel SkipButtonText
        {
            get;
            set;
        }

        [UIOutlet("SkipButtonIcon")]
        public UISprite SkipButtonIcon
        {
            get;
            set;
        }

        [UIOutlet("MaleButtonIcon")]
        public GameObject MaleButtonIcon
        {
            get;
            set;
        }

        [UIOutlet("FemaleButtonIcon")]
        public GameObject FemaleButtonIcon
        {
            get;
            set;
        }

        [UIOutlet("MaleButtonTick")]
        public GameObject MaleButtonTick
        {
            get;
            set;
        }

        [UIOutlet("FemaleButtonTick")]
        public GameObject FemaleButtonTick
        {
            get;
            set;
        }

        [UIOutlet("MaleImage")]
        public UITexture MaleImage
        {
            get;
            set;
        }

        [UIOutlet("FemaleImage")]
        public UITexture FemaleImage
        {
            get;
            set;
        }

        [UIOutlet("Subtitle")]
        public UILabel Subtitle
        {
            get;
            set;
        }

        [UIOutlet("SubtitleLower")]
        public UILabel SubtitleLower
        {
            get;
            set;
        }

        [UIOutlet("TitleText")]
        public UILabel TitleText
        {
            get;
            set;
        }

        [UIOutlet("MaleTickSprite")]
        public UISprite MaleTickSprite
        {
            get;
            set;
        }

        [UIOutlet("FemaleTickSprite")]
        public UISprite FemaleTickSprite
        {
            get;
            set;
        }

        [UIOutlet("MaleButtonText")]
        public UILabel MaleButtonText
        {
            get;
            set;
        }

        [UIOutlet("FemaleButtonText")]
        public UILabel FemaleButtonText
        {
            get;
            set;
        }

        [UIOutlet("ViewExitButton")]
        public ExitButton ViewExitButton { get; set;}

        [UIOutlet("Background")]
        public UISprite Background
        {
            get;
            set;
        }

        /// <summary>
        /// Snapshot of a sprite's four edge anchors, so one button's layout slot can be copied onto
        /// another button.
        /// </summary>
        protected struct Anchor
        {
            public UIRect.AnchorPoint Left;
            public UIRect.AnchorPoint Right;
            public UIRect.AnchorPoint Bottom;
            public UIRect.AnchorPoint Top;
        }

        /// <summary>
        /// Filled once in ViewDidLoad and never overwritten, so ShowOrHideSkipButton always works
        /// from the authored layout and repeated shows do not shift the buttons further.
        /// </summary>
        Anchor DefaultMaleButtonAnchor;
        Anchor DefaultFemaleButtonAnchor;
        Anchor DefaultSkipButtonAnchor;

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // This runs before any ShowOrHideSkipButton call, so the anchors captured here are the
            // authored positions, not the shifted ones.
            DefaultMaleButtonAnchor = GetAnchor(MaleButton.GetComponent<UISprite>());
            DefaultFemaleButtonAnchor = GetAnchor(FemaleButton.GetComponent<UISprite>());
            DefaultSkipButtonAnchor = GetAnchor(SkipButton.GetComponent<UISprite>());
        }

        protected override void ViewDidShow()
        {
            base.ViewDidShow();
            TitleText.enabled = ShouldShowTitle;
            // The two subtitle labels are mutually exclusive: with ShouldShowTitle true, the
            // title, lower subtitle and exit button show and the upper subtitle hides, and the
            // reverse when it is false.
            Subtitle.enabled = !ShouldShowTitle;
            SubtitleLower.enabled = ShouldShowTitle;
            ViewExitButton.enabled = ShouldShowTitle;
            MaleButtonIcon.SetActive(ShouldShowChevron);
            FemaleButtonIcon.SetActive(ShouldShowChevron);

            // A stored gender that is neither FEMALE nor MALE, such as SKIPPED, leaves both ticks
            // hidden.
            if (ComRepository.GetPlayerComInstance().GetPlayerGender().Equals(GenderChoice.FEMALE))
            {
                FemaleButtonTick.SetActive(true);
            }
            else
            {
                FemaleButtonTick.SetActive(false);
            }

            if (ComRepository.GetPlayerComInstance().GetPlayerGender().Equals(GenderChoice.MALE))
            {
                MaleButtonTick.SetActive(true);
            }
            else
            {
                MaleButtonTick.SetActive(false);
            }

            // Done after the base show logic so the anchor layout chosen here is the one that
            // stays in place.
            ShowOrHideSkipButton(ShouldShowSkip);
        }


        #region Button Events
        [UIAction("MalePressed")]
        public void MalePressed()
        {
            // Analytics is sent before the request is changed, so the page is reported even when
            // Request is null.
            ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("GenderSuccess/MALE");
            UpdateGenderInformation(GenderChoice.MALE);
            if(OnDone != null)
                OnDone();
        }

        [UIAction("FemalePressed")]
        public void FemalePressed()
        {
            ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("GenderSuccess/FEMALE");
            UpdateGenderInformation(GenderChoice.FEMALE);
            if(OnDone != null)
                OnDone();
        }

        [UIAction("SkipButtonPressed")]
        public void SkipButtonPressed()
        {
            ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("GenderSuccess/SKIP");
            UpdateGenderInformation(GenderChoice.SKIPPED);
            if (OnDone != null)
                OnDone();
        }
        #endregion

        /// <summary>
        /// The parameter is nullable, but every caller passes a concrete choice; a null value or a
        /// missing Request leaves the request untouched.
        /// </summary>
        void UpdateGenderInformation(GenderChoice? genderChoice)
        {
            if (genderChoice == null)
                return;

            if (Request == null)
                return;

            Request.Gender = genderChoice.Value;
        }

        void ShowOrHideSkipButton(bool canSkip)
        {
            // With skip allowed, both buttons go back to their own saved anchors, which undoes any
            // earlier shift.
            if (canSkip)
            {
                SetAnchor(MaleButton.GetComponent<UISprite>(), DefaultMaleButtonAnchor);
                SetAnchor(FemaleButton.GetComponent<UISprite>(), DefaultFemaleButtonAnchor);
            }
            else
            {
                // Without skip, each gender button takes the next saved slot. Male gets the female
                // button's slot and female gets the skip button's slot, so the two visible buttons
                // fill the three-button layout and leave no gap where skip was.
                SetAnchor(MaleButton.GetComponent<UISprite>(), DefaultFemaleButtonAnchor);
                SetAnchor(FemaleButton.GetComponent<UISprite>(), DefaultSkipButtonAnchor);
            }

            // The skip button is toggled after the anchors are reassigned.
            SkipButton.SetActive(canSkip);
        }

        Anchor GetAnchor(UISprite src)
        {
            return new Anchor
            {
                Left = src.leftAnchor,
                Right = src.rightAnchor,
                Bottom = src.bottomAnchor,
                Top = src.topAnchor
            };
        }

        /// <summary>
        /// Copies all four edges and then calls ResetAnchors so the sprite picks up the new anchor
        /// targets instead of keeping the old ones.
        /// </summary>
        void SetAnchor(UISprite src, Anchor anchor)
        {
            src.leftAnchor = anchor.Left;
            src.topAnchor = anchor.Top;
            src.rightAnchor = anchor.Right;
            src.bottomAnchor = anchor.Bottom;
            src.ResetAnchors();
        }

        /// <summary>
        /// The cast throws if the active palette is not an ElvatorPalette. Gender and skip buttons
        /// take their fill from keyHue and shallowBackground respectively, and their text and icons
        /// use navigationBackground.
        /// </summary>
        protected override void OnAppReskin(UIPalette basePalette)
        {
            var palette = (ElvatorPalette)basePalette;
            ElvatorColors.TintLabelledButton(MaleButton.GetComponent<UIButton>(), palette.keyHue, MaleButtonText, palette.navigationBackground, MaleTickSprite, palette.navigationBackground);
            ElvatorColors.TintLabelledButton(FemaleButton.GetComponent<UIButton>(), palette.keyHue, FemaleButtonText, palette.navigationBackground, FemaleTickSprite, palette.navigationBackground);
            ElvatorColors.TintLabelledButton(SkipButton.GetComponent<UIButton>(), palette.shallowBackground, SkipButtonText, palette.navigationBackground, SkipButtonIcon, palette.navigationBackground);
            
            TitleText.color = palette.navigationBackground;
            Subtitle.color = palette.primaryCopy;
            SubtitleLower.color = palette.primaryCopy;
            Background.color = palette.deepBackground;

            // Page dot colours are set for the paginated base view and follow the same palette as
            // the buttons.
            PageDotColorActive = palette.keyHue;
            PageDotColorInactive = palette.shallowBackground;
        }

        protected override void OnScreenResize()
        {
            base.OnScreenResize();
        }
    }
}
