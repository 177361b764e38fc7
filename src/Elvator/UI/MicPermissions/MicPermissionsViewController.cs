using System;
using UnityEngine;
using MisaTro;
using MisaTro.Models;
using MisaTro.Services;
using JaldaTor.Control;
using TaldeVex.Domain.Dao;
using MisaTro.Services.Local;
using JaldaTor.Control.Transition;
using TaldeVex.Core.Controller;
using MisaTro.Services.Rest;
using TaldeVex.Backend.Model;
using TaldeVex.Backend.Backend;
using TaldeVex.Backend.Com;
using Elvator.UI.CinemaList;
using Elvator.UI.Directions;
using Elvator.UI.LegalTextList;
using Elvator.UI.LegalText;
using Elvator.UI.MainDashboard;
using TaldeVex.Backend.Dao;
using Elvator.UI.Menu;
using Elvator.UI.Searching;
using Elvator.UI.Settings;
using Elvator.UI.Home;
using Elvator.UI.VisitSite;
using TaldeVex.Domain.Model;
using Elvator.UI.Master;
using Elvator.Backend.Com;
using Elvator.UI.CinemaDetails;
using TaldeVex.Core.Native.NativeView;
using Elvator.UI.Shared;
using Elvator.UI.Games.PathFollowing;
using Elvator.UI.MovieDetails;
using Elvator.UI.CoreAnimations;
using Elvator.UI.CityPicker;
using Elvator.UI.UnityWebView;
using Elvator.UI.VenueMenus;
using Elvator.UI.Geolocation;
using Elvator.UI.VenueMenues.Displays;
using Elvator.UI.Popup;
using Elvator.UI.Advertisement;
using Elvator.UI.Cinemode;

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
		protected override void SendAnalyticsEvent()
		{
		}

		#endregion
	}
}
