/*
 * Two-button onboarding screen whose widgets are bound by name through UIOutlet attributes and
 * whose two UIAction handlers pass button presses to callbacks that an owning controller assigns.
 * On reskin the title takes the key hue, the body takes the primary copy colour, and both buttons
 * are tinted the same way.
 */
using UnityEngine;
using MisaTro.Services;
using JaldaTor.Control;
using Elvator.UI.Shared;

namespace Elvator.UI.Onboarding.CN
{
    public class OnboardingViewControllerTwoButton : JaldaTor.Control.UIViewControllerDynamic
    {
        [UIOutlet( "TitleText" )]
        public UILabel TitleText{ get; set; }

        [UIOutlet( "BodyText" )]
        public UILabel BodyText{ get; set; }

        [UIOutlet( "MainImage" )]
        public UITexture MainImage{ get; set; }

        [UIOutlet( "ButtonOneText" )]
        public UILabel ButtonOneText{ get; set; }

        [UIOutlet( "ButtonOneSprite" )]
        public UISprite ButtonOneSprite{ get; set; }

        [UIOutlet( "ButtonOneImage" )]
        public UIButton ButtonOneImage{ get; set; }

        [UIOutlet( "ButtonTwoText" )]
        public UILabel ButtonTwoText{ get; set; }

        [UIOutlet( "ButtonTwoSprite" )]
        public UISprite ButtonTwoSprite{ get; set; }

        [UIOutlet( "ButtonTwoImage" )]
        public UIButton ButtonTwoImage{ get; set; }

        /// <summary>
        /// Set by the owner. While this is null, pressing button one does nothing.
        /// </summary>
        public System.Action OnPressedButtonOne { get; set; }

        [UIAction( "PressedButtonOne" )]
        public void  PressedButtonOne()
        {
            if ( OnPressedButtonOne != null )
            {
                OnPressedButtonOne();
            }
        }

        /// <summary>
        /// Same contract as OnPressedButtonOne, for the second button.
        /// </summary>
        public System.Action OnPressedButtonTwo { get; set; }

        [UIAction( "PressedButtonTwo" )]
        public void  PressedButtonTwo()
        {
            if ( OnPressedButtonTwo != null )
            {
                OnPressedButtonTwo();
            }
        }


        protected override void OnAppReskin( UIPalette basePalette )
        {
            // Expects an ElvatorPalette. Any other palette type makes this cast null, so the first
            // colour read below throws.
            ElvatorPalette palette = basePalette as ElvatorPalette;

            TitleText.color = palette.keyHue;
            BodyText.color = palette.primaryCopy;
            // The button fill gets the key hue, and the label and sprite get the deep background.
            // The second button repeats this exactly.
            ElvatorColors.TintLabelledButton( ButtonOneImage, palette.keyHue, ButtonOneText, palette.deepBackground, ButtonOneSprite, palette.deepBackground );
            ElvatorColors.TintLabelledButton( ButtonTwoImage, palette.keyHue, ButtonTwoText, palette.deepBackground, ButtonTwoSprite, palette.deepBackground );
        }
    }
}
