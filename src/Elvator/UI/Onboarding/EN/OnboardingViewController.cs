/*
 * Base English onboarding screen with a single continue button. The flow controller assigns
 * OnContinueButtonPressed, and the welcome, discovery and tailoring subclasses reuse the colouring
 * set in OnAppReskin.
 */
using UnityEngine;
using MisaTro.Services;
using JaldaTor.Control;
using Elvator.UI.Shared;

namespace Elvator.UI.Onboarding.EN
{
	public class OnboardingViewController : JaldaTor.Control.UIViewControllerDynamic
	{
		[UIOutlet( "TitleText" )]
		public UILabel TitleText{ get; set; }
		
		[UIOutlet( "BodyText" )]
		public UILabel BodyText{ get; set; }
		
		[UIOutlet( "ButtonText" )]
		public UILabel ButtonText{ get; set; }
		
		[UIOutlet( "ButtonSprite" )]
		public UISprite ButtonSprite{ get; set; }

		[UIOutlet( "ButtonImage" )]
		public UIButton ButtonImage{ get; set; }
		
		[UIOutlet( "MainImage" )]
		public UITexture MainImage{ get; set; }

		[UIOutlet( "Background" )]
		public UISprite Background{ get; set; }
		
		/// <summary>
		/// While this is null, the continue button does nothing. OnboardingFlowController sets it
		/// for each step during Init.
		/// </summary>
		public System.Action OnContinueButtonPressed { get; set; }
		
		[UIAction( "ContinueButtonPressed" )]
		public void  ContinueButtonPressed()
		{
			if ( OnContinueButtonPressed != null )
			{
				OnContinueButtonPressed();
			}
		}

		protected override void OnAppReskin( UIPalette basePalette )
		{
			ElvatorPalette palette = basePalette as ElvatorPalette;

			// The title, button label and button sprite share the navigation background colour.
			// The button fill uses the key hue and the screen background uses the deep background.
			TitleText.color = palette.navigationBackground;
			BodyText.color = palette.primaryCopy;
			Background.color = palette.deepBackground;
			ElvatorColors.TintLabelledButton( ButtonImage, palette.keyHue, ButtonText, palette.navigationBackground, ButtonSprite, palette.navigationBackground );
		}
	}
}
