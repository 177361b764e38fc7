/*
 * English onboarding discovery screen. It keeps the base screen's colouring and passes the palette
 * on to it unchanged.
 */
using UnityEngine;
using MisaTro.Services;
using JaldaTor.Control;
using Elvator.UI.Shared;

namespace Elvator.UI.Onboarding.EN
{
	public class OnboardingDiscoveryViewController : OnboardingViewController
	{
		protected override void OnAppReskin( UIPalette basePalette )
		{
			ElvatorPalette palette = basePalette as ElvatorPalette;
			base.OnAppReskin( palette );
		}
	}
}
