/*
 * A screen controller whose labels, button and icon are bound by outlet name. Pressing continue
 * runs whatever callback the owner put in OnContinueButtonPressed. On reskin it recolors all five
 * labels and tints the continue button from the app palette, logging any outlet that is not bound
 * rather than failing.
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

namespace Elvator.UI.MicPermissions
{
	public class MicPermissionsViewController : UIViewControllerDynamic
	{

		[UIOutlet("TopLabel")]
		public UILabel TopLabel 
		{ 
			get;
			set;
		}

		[UIOutlet("LabelIcon1")]
		public UILabel LabelIcon1
		{
			get;
			set;
		}

		[UIOutlet("LabelIcon2")]
		public UILabel LabelIcon2
		{
			get;
			set;
		}

		[UIOutlet("LabelIcon3")]
		public UILabel LabelIcon3
		{
			get;
			set;
		}

		[UIOutlet("LabelIcon4")]
		public UILabel LabelIcon4
		{
			get;
			set;
		}

		[UIOutlet("ContinueButton")]
		public UIButton ContinueButton 
		{
			get;
			set;
		}

		[UIOutlet("ContinueButtonLabel")]
		public UILabel ContinueButtonLabel 
		{
			get;
			set;
		}

			
		[UIOutlet("ContinueButtonIcon")]
		public UISprite ContinueButtonIcon 
		{
			get;
			set;
		}

		/// <summary>
		/// Set by the owner of this screen; when it is left null, pressing continue does nothing.
		/// </summary>
		public System.Action OnContinueButtonPressed
		{
			get;
			set;
		}
		[UIAction("ContinueButtonPressed")]
		public void ContinueButtonPressed() {

			if( OnContinueButtonPressed != null ) { OnContinueButtonPressed(); } 
		}

		protected override void OnAppReskin(UIPalette basePalette) {

			// The cast throws InvalidCastException if the app palette is not an ElvatorPalette, so
			// this screen only supports that palette type.
			ElvatorPalette palette = (ElvatorPalette)basePalette;

			if( TopLabel == null ) {
				UnityEngine.Debug.Log("TopLabel is null");
			}
			else {
				TopLabel.color = palette.primaryCopy;
			}
				
			if ( LabelIcon1 == null ) {
				UnityEngine.Debug.Log("TopLabel is null");
			} 
			else {
				LabelIcon1.color = palette.primaryCopy;
			}

			if ( LabelIcon2 == null ) {
				UnityEngine.Debug.Log("LabelIcon2 is null");
			} 
			else {
				LabelIcon2.color = palette.primaryCopy;
			}

			if ( LabelIcon3 == null ) {
				UnityEngine.Debug.Log("LabelIcon3 is null");
			} 
			else {
				LabelIcon3.color = palette.primaryCopy;
			}

			if ( LabelIcon4 == null ) {
				UnityEngine.Debug.Log("LabelIcon4 is null");
			} 
			else {
				LabelIcon4.color = palette.primaryCopy;
			}

			// The button is tinted only when both the button and its label are bound; the icon is
			// passed through without its own check.
			if( ContinueButton == null || ContinueButtonLabel == null )
			{
				UnityEngine.Debug.Log("ContinueButton is null");
			}
			else
			{
				ElvatorColors.TintLabelledButton( ContinueButton, palette.keyHue, ContinueButtonLabel, 
					palette.navigationBackground, ContinueButtonIcon, palette.navigationBackground );
			}
			
		}
		
		#region Services
		/// <summary>
		/// Empty override, so this screen sends no analytics event.
		/// </summary>
		protected override void SendAnalyticsEvent()
		{
		}

		#endregion
	}
}
