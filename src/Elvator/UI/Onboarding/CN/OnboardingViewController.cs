/*
 * One onboarding page, with a title, body text, image and a labelled button. The continue action
 * goes to a callback set by the owning flow, which uses it to move to the next step. On reskin it
 * colors the texts and tints the button in one of two styles chosen by useSkipButtonFormat.
 */
using System;
using UnityEngine;
using MisaTro;
using MisaTro.Services;
using JaldaTor.Control;
using JaldaTor.Control.Transition;
using TaldeVex.Core.Controller;
using TaldeVex.Backend.Com;
using Elvator.UI.Menu;
using Elvator.UI.Home;
using Elvator.UI.VisitSite;
using TaldeVex.Domain.Model;
using Elvator.UI.Master;
using Elvator.UI.Shared;
using Elvator.UI.Games.PathFollowing;
using Elvator.UI.CityPicker;
using Elvator.UI.UnityWebView;
using Elvator.UI.Popup;

namespace Elvator.UI.Onboarding.CN
{
	public class OnboardingViewController : UIViewControllerDynamic
	{

		[UIOutlet("TitleText")]
		public UILabel TitleText 
		{ 
			get;
			set;
		}

		[UIOutlet("BodyText")]
		public UILabel BodyText 
		{
			get;
			set;
		}

		[UIOutlet("MainImage")]
		public UITexture MainImage 
		{
			get;
			set;
		}

		[UIOutlet("ButtonText")]
		public UILabel ButtonText 
		{
			get;
			set;
		}

		[UIOutlet("ButtonSprite")]
		public UISprite ButtonSprite 
		{
			get;
			set;
		}
		[UIOutlet("ButtonImage")]
		public UIButton ButtonImage 
		{
			get;
			set;
		}

		public System.Action OnContinueButtonPressed
		{
			get;
			set;
		}
		[UIAction("ContinueButtonPressed")]
		public void ContinueButtonPressed() {

			// Without an assigned callback the button press has no effect.
			if( OnContinueButtonPressed != null ) { OnContinueButtonPressed(); } 
		}

		/// <summary>
		/// Public field, normally set per screen in the editor. False gives a key-hue button with
		/// deep-background text and icon. True gives a shallow-background button with key-hue text
		/// and icon, the inverted look.
		/// </summary>
		public bool useSkipButtonFormat;

		protected override void OnAppReskin(UIPalette basePalette) {

			ElvatorPalette palette = (ElvatorPalette)basePalette;

			// The two labels are optional and skipped when unbound; the button tint below has no
			// such check.
			if( TitleText != null )
				TitleText.color = palette.keyHue;

			if( BodyText != null )
				BodyText.color = palette.walkthroughCopy;

			if( !useSkipButtonFormat )
			{
				ElvatorColors.TintLabelledButton( ButtonImage, palette.keyHue, ButtonText, palette.deepBackground, ButtonSprite, palette.deepBackground );
            } 
			else  
			{
				ElvatorColors.TintLabelledButton( ButtonImage, palette.shallowBackground, ButtonText, palette.keyHue,
					ButtonSprite, palette.keyHue);
			}

		}
		
	}

}
