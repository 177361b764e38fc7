/*
 * Central UI hub: a singleton component that initializes the sibling UI components it requires and
 * then exposes methods that open screens, flows, popups, spinners and web views. Most screens come
 * from controllers held in the UIControllerLibrary and are shown by pushing them onto the nav
 * bar's stack. Popups are requested by posting notifications instead of touching a view directly.
 * Flows are started with BeginFlow after their OnFlowDone callback is set, and startup flows are
 * chained so that each one begins the next. Init must run first, since it fills Library and
 * Instance, which the other methods read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using Elvator.Services;
using Elvator.UI.CinemaSelect;
using Elvator.UI.ContentDetail;
using Elvator.UI.DoB;
using Elvator.UI.Gender;
using Elvator.UI.Loader;
using Elvator.UI.NavBar;
using Elvator.UI.Popup;
using Elvator.UI.Shared;
using Elvator.UI.Spinner;
using Elvator.UI.TabMenu;
using Elvator.UI.TermsAndConditions;
using Elvator.UI.UnityWebView;
using Elvator.UI.UpdatePersonalInfo;
using Elvator.UI.VisitSite;
using UnityEngine;
using MisaTro.Services;
using MisaTro.Utilities;
using JaldaTor.Control;
using JaldaTor.Control.Flow;
using JaldaTor.Control.Transition;
using MisaTro.Model;
using Elvator.UI.CityPicker.CN;
using Elvator.UI.HTMLGames;
using Elvator.UI.CompetitionEntry;
using Elvator.UI.Scan;
using Elvator.UI.Game.ButtonPatterns;
using Debug = UnityEngine.Debug;


namespace Elvator.UI.Master
{
	/// <summary>
	/// Unity adds the listed components when this one is attached, so the GetComponent calls in
	/// Init always find them.
	/// </summary>
	[RequireComponent(typeof(ElvatorPaletteLibrary))]
	[RequireComponent(typeof(UIControllerLibrary))]
	[RequireComponent(typeof(RootViewHolder))]
	[RequireComponent(typeof(ScreenSizeMonitor))]
	[RequireComponent(typeof(UIContentPanelController))]
	[RequireComponent(typeof(UIPaletteController))]
	public class UIMasterController: UIController
	{
		/// <summary>
		/// Set by Init. Several navigation methods route through it rather than through this.
		/// </summary>
		public static UIMasterController Instance = null;
		public UIControllerLibrary	Library { get; private set; }
		public RootViewHolder		RootViewHolder { get; private set; }
		public ScreenSizeMonitor	ScreenSizeMonitor { get; private set; }
		public UIPaletteController  PaletteController {get; private set;}
		public UIContentPanelController ContentPanelController {get; private set;}
		public bool CinemodeActive {get; private set;}

		bool readyForEvents = false;
		/// <summary>
		/// The setter posts UIReadyForEventsChanged only when the value actually changes, so
		/// assigning true twice sends one notification.
		/// </summary>
		public bool ReadyForEvents
		{
			get { return this.readyForEvents; }
			set { if(this.readyForEvents != value) { this.readyForEvents = value;
				NotificationCenter.PostNotification(new ElvatorNotification.UIReadyForEventsChanged(){sender=this, readyForEvents = readyForEvents});
				} }
		}

		/// <summary>
		/// Startup flows chosen from config and kept for the lifetime of the chain built in
		/// RunStartupFlow.
		/// </summary>
		List<UIFlowController> _startupFlows;

		public void SwitchCinemode()
		{
			// Flips the flag, then sets the current app theme again with download type None, so
			// the theme is reapplied while CinemodeActive holds its new value.
			CinemodeActive = !CinemodeActive;
			ComRepository.GetAppThemeCOMInstance().SetAppTheme(ComRepository.GetAppThemeCOMInstance().GetAppTheme(),ElvatorNotification.AppThemeChangedDownloadType.None);
		}

		/// <summary>
		/// Library is initialized first, and RootViewHolder and ScreenSizeMonitor carry
		/// ordering-dependency notes, so keep this sequence when adding steps.
		/// </summary>
		public override void Init()
		{
			CinemodeActive = false;
			Instance = this;

			// Transitions use this object as their holder. It is set before any component is
			// initialized.
			UITransitionController.TransitionHolder = gameObject;

			Library = GetComponent<UIControllerLibrary>();
			Library.Init();

			RootViewHolder = GetComponent<RootViewHolder>();
			RootViewHolder.Init(); // ordering dependency.
			
			ScreenSizeMonitor = GetComponent<ScreenSizeMonitor>();
			ScreenSizeMonitor.Init(); // ordering dependency.

			PaletteController = GetComponent<UIPaletteController>();
			// The palette library must be assigned before PaletteController.Init runs.
			PaletteController.library = GetComponent<ElvatorPaletteLibrary>();
			PaletteController.Init();

			ContentPanelController = GetComponent<UIContentPanelController>();
			ContentPanelController.Init();
		}

		/// <summary>
		/// Overridden with an empty body, so no base teardown runs here.
		/// </summary>
		protected override void OnDestroy()
		{
		}

		public void ShowLoader()
		{
			var ctrl = (LoaderViewController)Library.Loader.Controller;
			ctrl.ShowView();
		}

		public void HideLoader()
		{
			var ctrl = (LoaderViewController)Library.Loader.Controller;
			ctrl.HideView();
		}

		public void ShowSpinner()
		{
			var ctrl = (SpinnerViewController)Library.Spinner.Controller;
			// ShowView makes the spinner view visible before choosing which content to display.
			// ShowLoadingLabel and ShowLocationNag follow the same two steps.
			ctrl.ShowView();

			ctrl.ShowSpinner();
		}

		public void ShowLoadingLabel()
		{
			var ctrl = (SpinnerViewController)Library.Spinner.Controller;
			ctrl.ShowView();

			ctrl.ShowLoadingLabel();
		}

		public void ShowLocationNag()
		{
			var ctrl = (SpinnerViewController)Library.Spinner.Controller;
			ctrl.ShowView();

			ctrl.ShowLocation();
		}

		public void HideSpinner()
		{
			var ctrl = (SpinnerViewController)Library.Spinner.Controller;
			// Clears whichever content mode was shown, then hides the view itself.
			ctrl.HideAll();
			ctrl.HideView();
		}

		public bool IsSpinnerActive()
		{
			var ctrl = (SpinnerViewController)Library.Spinner.Controller;
			// Short-circuits on a null controller or an unloaded view, so it returns false instead
			// of reading ViewInstafab before the view exists.
			return ctrl != null && ctrl.IsViewLoaded && ctrl.ViewInstafab.View.IsShowing;
		}

		public void ShowNavBar()
		{
			var ctrl = (NavBarViewController)Library.NavBar.Controller;
			ctrl.ShowView();
		}
		
		public void HideNavBar()
		{
			var ctrl = (NavBarViewController)Library.NavBar.Controller;
			ctrl.HideView();
		}



		/// <summary>
		/// Each single-button overload fills in one default and delegates down to the six-argument
		/// form. The label defaults to the #PopupGenericOkButton key, the texture to null and the
		/// fade overlay to false.
		/// </summary>
		public void ShowPopup(string title, string body)
		{
			ShowPopup(title, body, null);
		}

		public void ShowPopup(string title, string body, System.Action onButtonPressed)
		{
			ShowPopup(title, body, onButtonPressed, "#PopupGenericOkButton");
		}

		public void ShowPopup(string title, string body, System.Action onButtonPressed, string buttonLabel)
		{
			ShowPopup(title, body, onButtonPressed, buttonLabel, null);
		}

		public void ShowPopup(string title, string body, System.Action onButtonPressed, string buttonLabel, Texture2D tex)
		{
			ShowPopup(title, body, onButtonPressed, buttonLabel, tex, false);
		}

		public void ShowPopup(string title, string body, System.Action onButtonPressed, string buttonLabel, Texture2D tex, bool showFadeOverlay)
		{
			// Analytics failures are swallowed so that the popup notification is always posted.
			try {
				var analytics = ComRepository.GetAnalyticsCOMInstance();
				analytics.SendPopUpEvent(title, body, false);
			} catch {}
			// Whoever handles this notification shows the popup. NumberOfButtons 1 means only
			// Button1 is filled.
			NotificationCenter.PostNotification(new ElvatorNotification.ShowPopup(){Title = title, Body = body, Button1Action = onButtonPressed, Button1Label = buttonLabel, Texture = tex, ShowFadeOverlay = showFadeOverlay, NumberOfButtons = 1});
		}

		/// <summary>
		/// The two-button overloads mirror the single-button chain, defaulting the texture to null
		/// and the overlay to false.
		/// </summary>
		public void ShowPopup(string title, string body, System.Action onLeftButtonPressed, string leftButtonLabel, System.Action onRightButtonPressed, string rightButtonLabel)
		{
			ShowPopup(title, body, onLeftButtonPressed, leftButtonLabel, onRightButtonPressed, rightButtonLabel, null);
		}

		public void ShowPopup(string title, string body, System.Action onLeftButtonPressed, string leftButtonLabel, System.Action onRightButtonPressed, string rightButtonLabel, Texture2D tex)
		{
			ShowPopup(title, body, onLeftButtonPressed, leftButtonLabel, onRightButtonPressed, rightButtonLabel, tex, false);
		}

		public void ShowPopup(string title, string body, System.Action onLeftButtonPressed, string leftButtonLabel, System.Action onRightButtonPressed, string rightButtonLabel, Texture2D tex, bool showFadeOverlay)
		{
			try {
				var analytics = ComRepository.GetAnalyticsCOMInstance();
				analytics.SendPopUpEvent(title, body, false);
			} catch {}
			// The left button maps to Button1 and the right button to Button2.
			NotificationCenter.PostNotification(new ElvatorNotification.ShowPopup(){Title = title, Body = body, Button1Action = onLeftButtonPressed, Button1Label = leftButtonLabel, Button2Action = onRightButtonPressed, Button2Label = rightButtonLabel, Texture = tex, ShowFadeOverlay = showFadeOverlay, NumberOfButtons = 2});
		}

		public void HidePopup()
		{
			var notification = new ElvatorNotification.HidePopup();
			NotificationCenter.PostNotification(notification);
		}

		/// <summary>
		/// Applies the same null and loaded guards as IsSpinnerActive, but to the PopupNative
		/// controller.
		/// </summary>
		public bool IsNativePopupActive()
		{
			var ctrl = (PopupViewController)Library.PopupNative.Controller;
			return ctrl != null && ctrl.IsViewLoaded && ctrl.ViewInstafab.View.IsShowing;
		}

		/// <summary>
		/// Optional update prompt: OK opens the url in the simple web view, and Cancel passes a
		/// null action.
		/// </summary>
		public void ShowUpdatePopup (string message, string url)
		{
			this.ShowPopup(
				MisaTro.Services.LocalizationCenter.Localize("#PopupClientUpdateTitle"), 
				message,
				delegate {
					ShowWebView(url);
				}, 
				MisaTro.Services.LocalizationCenter.Localize("#PopupGenericOkButton"), 
				null, 
				MisaTro.Services.LocalizationCenter.Localize("#PopupGenericCancelButton"));
			}

		public void ShowForcedUpdatePopup(string message, string url)
		{
			this.ShowPopup(
				MisaTro.Services.LocalizationCenter.Localize("#PopupClientUpdateTitle"), 
				message,
				delegate 
				{
					ShowWebView(url);
					// Posts the same popup again one frame after the web view opens, so the
					// popup's only button always leads back to this popup.
					DelayedAction.PerformAfterFrames(1, () => ShowForcedUpdatePopup(message, url));
				}, 
				MisaTro.Services.LocalizationCenter.Localize("#PopupGenericOkButton"));
		}

		/// <summary>
		/// Picks the flow list for the configured onboarding variant and links the flows so that
		/// each flow's completion begins the next. An unknown variant throws before anything
		/// starts.
		/// </summary>
		public void RunStartupFlow(System.Action<UIViewController> onDone)
		{
			switch(ControllerRepository.GetConfigControllerInstance().OnboardingFlow) {
				case ConfigController.OnboardingFlowConfiguration.ALPHA:
				_startupFlows = StartupFlowALPHA.GetFlows();
				break;
				case ConfigController.OnboardingFlowConfiguration.BETA:
				_startupFlows = StartupFlowBETA.GetFlows();
				break;
   				default:
				throw new InvalidOperationException("RunStartupFlow: failed, unrecognized flow name in config.");
			}
			
			Action<UIViewController> chainA = null;
			
			// chain them
			for(var i = 0; i < _startupFlows.Count-1; i++) {
				chainA = UIFlowController.CreateAction(_startupFlows[i+1]);
				_startupFlows[i].OnFlowDone = chainA;
			}
			
			// set last flow when chained ready to call delegate
			if(_startupFlows.Count > 0) {
				// Only the last flow reports to the caller, passing on the view controller it
				// finished with.
				_startupFlows[_startupFlows.Count-1].OnFlowDone = (last) => onDone(last); // set delegation to callee last);
				_startupFlows[0].BeginFlow();
			} else { // empty list
				onDone(null); // just forward to callee without change.
			}
		}

		public void GoFirstPage()
		{
			MisaTro.Services.Debug.LogInfo("GoFirstPage", MisaTro.Services.Debug.LogTag.Untagged);
			// make sure we set the correct section in the TabMenu first
			var TabMenuC = (TabMenuController)Instance.Library.TabMenu.Controller;
			TabMenuC.Startup();

			// ReadyForEvents turns true ten frames after the tab menu starts up, not in the same
			// frame.
			DelayedAction.PerformAfterFrames(10, () => { ReadyForEvents = true; });
		}

		public void GoToSection(TabMenuController.ButtonsName name)
		{
			MisaTro.Services.Debug.LogInfo("GoToSection " + name, MisaTro.Services.Debug.LogTag.Untagged);
			var TabMenuC = (TabMenuController)Instance.Library.TabMenu.Controller;
			TabMenuC.GoToSection(name);
		}

		/// <summary>
		/// Same as ShowNavBar or HideNavBar, depending on value.
		/// </summary>
		public void ShowStatusBar(bool value)
		{
			var ctrl = (NavBarViewController)Library.NavBar.Controller;
			if(value) ctrl.ShowView();
			else ctrl.HideView();
		}

		public void ShowTabMenu(bool value)
		{
			var ctrl = (TabMenuController)Library.TabMenu.Controller;
			// Returns early when visibility already matches, so repeated calls do not run show or
			// hide again.
			if(ctrl.IsVisible == value) return;

			if(value) ctrl.ShowView();
			else ctrl.HideView();
		}

		/// <summary>
		/// A blocked item redirects to the Goodies section instead of opening the detail screen,
		/// and any popup is closed first.
		/// </summary>
		public void GoToContentDetailScreen(BasketItemCacheId id)
		{
			var org = (NavBarViewController)Library.NavBar.Controller;

			if(ComRepository.GetBasketCOMInstance().GetStatus(id) == BasketItemStatus.BLOCKED)
			{
				HidePopup();
				GoToSection(TabMenuController.ButtonsName.Goodies);
				return;
			}

			var data = new ContentDetailData(id);
			var ctrl = (ContentDetailViewController)Library.ContentDetail.Controller;
			ctrl.PreFillData(data);	// pre-fill so stuff always have data to work with on transitions.

			// Pushed after the pre-fill, then refreshed with UpdateViewFromData(true) once it is
			// on the stack.
			org.Stack.Push((INavBarStackable)Library.ContentDetail.Controller);
			ctrl.UpdateViewFromData(true);
		}

		public void GoToGame()
		{
			((UIFlowController)Library.QuizFlow.Controller).BeginFlow();
		}

		/// <summary>
		/// Pushes the game view onto the nav stack and then activates the flow controller's
		/// GameObject. This path does not call BeginFlow.
		/// </summary>
		public void GoToButtonPatternsGameScreen()
		{
			var org = (NavBarViewController)Library.NavBar.Controller;
			var cfrl = (ButtonPatternsGameFlowController)Library.ButtonPatternsGameFlow.Controller;

			org.Stack.Push((INavBarStackable)Library.ButtonPatternsGame.Controller);
			cfrl.gameObject.SetActive(true);
		}

		/// <summary>
		/// Sends the breadcrumb to analytics before opening the link. The overload without an item
		/// id goes straight to the private method.
		/// </summary>
		public void GoToLink(BasketItemCacheId basketItemId, Content content, string analyticBreadcrumb)
		{
			ComRepository.GetAnalyticsCOMInstance().SendContentActionsPage(analyticBreadcrumb, basketItemId);
			
			GoToLink( content);
		}
		
		public void GoToLink(Content content, string analyticBreadcrumb)
		{
			GoToLink( content);
		}

		/// <summary>
		/// Replaces placeholders in the content's link. It opens the link in the simple web view
		/// only when it is AVAILABLE, and shows one generic link error popup for every other
		/// availability.
		/// </summary>
		private void GoToLink(Content content)
		{
			// Null content, null data or an empty name logs a warning and returns without a popup.
			if (content == null || content.ContentData == null || string.IsNullOrEmpty(content.ContentData.Name)) {
				MisaTro.Services.Debug.LogWarning("Link is null. Cannot proceed. Abort", MisaTro.Services.Debug.LogTag.Untagged);
				return;
			}

			var linkCorrectPlaceHolder = ComRepository.GetBasketCOMInstance().ReplacePlaceHoldersForContentData(content);
			var availability = ComRepository.GetUtilityCOMInstance().GetResourceAvailability(linkCorrectPlaceHolder);
			
			if (availability == ResourceAvailability.AVAILABLE) {
				ShowWebView(linkCorrectPlaceHolder);
			} else {
				Instance.ShowPopup("#PopupGoToContentLinkErrorTitle", "#PopupGoToContentLinkErrorBody", null, "#PopupGenericOkButton");
			}
			
		}

		public void ShowWebView(string url)
		{
			Instance.GoToSimpleWebView(url);
		}


		public void GoToVideo(BasketItemCacheId basketItemId, Content content, string analyticBreadcrumb)
		{
			// The analytics page sent here is the literal Content/PlayVideo.
			ComRepository.GetAnalyticsCOMInstance().SendContentActionsPage("Content/PlayVideo", basketItemId);
			
			GoToVideo(content);
		}
		
		public void GoToVideo(Content content, string analyticBreadcrumb)
		{
			GoToVideo(content);
		}

		private void GoToVideo(Content content)
		{
			if (content == null || content.ContentData == null || string.IsNullOrEmpty(content.ContentData.Name)) {
				MisaTro.Services.Debug.LogWarning("Video link is null. Cannot proceed. Abort", MisaTro.Services.Debug.LogTag.Untagged);
				return;
			}

			var linkCorrectPlaceHolder = ComRepository.GetBasketCOMInstance().ReplacePlaceHoldersForContentData(content);
			var availability = ComRepository.GetUtilityCOMInstance().GetResourceAvailability(linkCorrectPlaceHolder);


			// Each unavailable case maps to its own error body. An unlisted value throws
			// NotImplementedException, so new enum members need a case here.
			switch (availability) {
				case ResourceAvailability.AVAILABLE:
					ComRepository.GetUtilityCOMInstance().PlayMovie(linkCorrectPlaceHolder);
					break;
				case ResourceAvailability.NO_INTERNET_ACCESS:
					Instance.ShowPopup("#PopupGoToContentVideoErrorTitle", "#PopupGoToContentVideoErrorBodyNoInternet", null, "#PopupGenericOkButton");
					break;
				case ResourceAvailability.RESOURCE_NOT_FOUND:
					Instance.ShowPopup("#PopupGoToContentVideoErrorTitle", "#PopupGoToContentVideoErrorBodyNoResource", null, "#PopupGenericOkButton");
					break;
				case ResourceAvailability.UNSUPPORTED_RESOURCE_TYPE:
					Instance.ShowPopup("#PopupGoToContentVideoErrorTitle", "#PopupGoToContentVideoErrorBodyBadResourceType", null, "#PopupGenericOkButton");
					break;
				default:
					throw new System.NotImplementedException("Did not understand Resource Availability = " + availability);
			}
		}

		/// <summary>
		/// Plays the url directly, without placeholder replacement or the availability check.
		/// </summary>
		public void GoToVideo(string url)
		{
			ComRepository.GetUtilityCOMInstance().PlayMovie(url);
		}

		/**
		 * Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender
		 * Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender
		 * Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender
		 * Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender
		 * Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender Gender
		 * */
		public void GoToGender(Action onDone)
		{
			var controller = (GenderFlowController)Library.Gender.Controller;
			controller.shouldUseNavBar = true;

			// set total number of pages in flow.
			controller.gender.PageIndex = 0;
			// Both counters are set to zero, the same values GoToDateOfBirth uses.
			controller.gender.TotalPages = 0;

			// get flow
			var flow = (UpdatePersonalInformationFlowController)Library.UpdatePersonalInformation.Controller;
			flow.ClearSubFlows();
			flow.AddSubFlow(controller);

			flow.OnFlowDone  = (last) => {
				if(onDone!=null) { onDone.Invoke(); }
			};
			
			flow.BeginFlow();
		}

		/**
		 * DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB
		 * DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB DoB
		 * */
		public void GoToDateOfBirth(Action onDone)
		{
			var controller = (DateOfBirthFlowController)Library.DateOfBirth.Controller;
			controller.shouldUseNavBar = true;

			// set total number of pages in flow.
			controller.dateOfBirth.PageIndex = 0;
			controller.dateOfBirth.TotalPages = 0;

			// get flow
			var flow = (UpdatePersonalInformationFlowController)Library.UpdatePersonalInformation.Controller;
			flow.ClearSubFlows();
			flow.AddSubFlow(controller);

			// attach done delegate
			flow.OnFlowDone  = (last) => {
				if(onDone!=null) { onDone.Invoke(); }
			};

			flow.BeginFlow();
		}

		/**
		 * CinemaSelect CinemaSelect CinemaSelect CinemaSelect CinemaSelect CinemaSelect CinemaSelect
		 * CinemaSelect CinemaSelect CinemaSelect CinemaSelect CinemaSelect CinemaSelect CinemaSelect
		 * CinemaSelect CinemaSelect CinemaSelect CinemaSelect CinemaSelect CinemaSelect CinemaSelect
		 * */
		public void GoToCinemaSelection(Action onDone)
		{
			var cfrl = (CinemaSelectFlowController)Library.CinemaSelect.Controller;
			cfrl.clearNavBarOnRun = false;
			cfrl.OnFlowDone  = (last) => { 
				if(onDone!=null) onDone.Invoke();
			};

			cfrl.BeginFlow();
		}

		public void GoToCompetitionEntry(BasketItemCacheId id)
		{
			var ctrl = (CompetitionEntryViewController)Library.CompetitionEntry.Controller;
			// The entry screen is filled before it is pushed, so it has its data when the push
			// starts.
			ctrl.FillWithData(id);

			((NavBarViewController)Library.NavBar.Controller).Stack.Push((INavBarStackable)Library.CompetitionEntry.Controller);
		}
		

		/// <summary>
		/// Sends the breadcrumb, loads the terms text into the view, then pushes it.
		/// </summary>
		public void GoToTermsAndConditions(BasketItemCacheId basketItemCacheId, string breadcrumb, string tAndC)
		{
			ComRepository.GetAnalyticsCOMInstance().SendContentActionsPage(breadcrumb, basketItemCacheId);
			((TermsAndConditionsViewController)Library.TAndC.Controller).FillWithData(tAndC);
			((NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller).Stack.Push((INavBarStackable)UIControllerLibrary.Instance.TAndC.Controller);
		}

		public void HideScanView()
		{
			// Pops the top of the nav stack only when the scan view is loaded. It does not check
			// that the scan view is the top entry.
			if(((UIViewController)UIControllerLibrary.Instance.Scan.Controller).IsViewLoaded) {
				((NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller).Stack.Pop();
			}
		}
		
		/// <summary>
		/// Returns the pushed controller so callers can act on the same instance.
		/// </summary>
		public WebViewController GoToWebView(string target, bool tabbedPageBase)
		{
			var org = (NavBarViewController)Library.NavBar.Controller;

			var ctrl = (WebViewController)Library.WebView.Controller;
			ctrl.UpdateWebView(target, tabbedPageBase);

			org.Stack.Push(ctrl);
			
			return ctrl;
		}

		public void GoToSimpleWebView(string target)
		{
			NavBarViewController org = (NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller;
			
			VisitSiteWebViewController ctrl = (VisitSiteWebViewController)UIControllerLibrary.Instance.VisitSiteWebView.Controller;
			
			Debug.Log("Opening VisitSiteGamesWebView with url: " + target);
			// The target is set before the push, so the view opens on the new url.
			ctrl.UpdateWebViewTarget(target);
			org.Stack.Push((INavBarStackable)UIControllerLibrary.Instance.VisitSiteWebView.Controller);
		}
		
		/// <summary>
		/// Validates the content, configures the game view's timing, campaign and scoring, then
		/// opens either a cached bundle or a streamed url.
		/// </summary>
		public void GoToHTMLGamesWebView(BasketItemCacheId basketItemId, Content content, string analyticBreadcrumb, DateTime triggerTime)
		{
			
			if(content == null) {
				Debug.Log("Content is null");
				ShowPopupHTMLCampaingNotCorrectContent();
				return;
			}
			
			// Only zipped HTML games need a bundle. Other types pass this check without one.
			if(content.ContentType==ContentType.HTML_GAME && content.BundleType == BundleType.ZIP && content.HtmlBundle == null){
				Debug.Log("content.HtmlBundle is null");
				ShowPopupHTMLCampaingNotCorrectContent();
				return;
			}

			HTMLGamesWebViewController ctrl = (HTMLGamesWebViewController) UIControllerLibrary.Instance.HTMLGamesWebView.Controller;
			

			//this OverrideTimeSyncBasedOnTriggerAndContent has to be called before the SetTimeOutParameter
			bool overridenTimeSyncValue =  ctrl.OverrideTimeSyncBasedOnTriggerAndContent(content.TimeSynced);
			Debug.Log("GameStartOffset: "+content.GameStartOffset);
			Debug.Log("overridenTimeSyncValue: "+overridenTimeSyncValue);

			// The timeout uses the overridden sync flag, the content's start offset and the time
			// of the trigger.
			ctrl.SetTimeOutParameter(overridenTimeSyncValue, content.GameStartOffset, triggerTime);

			//set campaign id
			long campaignId = content.CampaignId;
			CampaignsController campaignsController = ControllerRepository.GetCampaignsControllerInstance();
			Campaign c = campaignsController.GetCampaignById(campaignId);

			Debug.Log("Campaing version: "+c.Version);
			string campaignVersion = c.Version;
			ctrl.SetCampaignVersion(campaignVersion);

			// The campaign id is passed to the view as a decimal string.
			ctrl.SetCampaignId(""+campaignId);
			
			ctrl.SetScoreFormat(c.ScoringFormat);
			
			// Cached games load from the bundle's ZipURL with /index.html appended. Streamed games
			// use the content name and need an internet connection.
			if(content.PlayBackType == PlayBackType.CACHED){
				
				Asset bundle = content.HtmlBundle;
				
				GoToHTMLGamesWebView(bundle.ZipURL, true);

			}else{
				
				if(Elvator.Core.AppController.Instance.IsInternetConnected() == true){
					GoToHTMLGamesWebView(content.ContentData.Name, false);
				}else{
					Debug.Log("No internet when trying to load a streamed game");
					ShowPopupHTMLCampaingNotCorrectContent();
				}
			}		

		}

		public void ShowPopupHTMLCampaingNotCorrectContent(){
			Debug.Log("ShowPopupHTMLCampaingNotCorrectContent");
			Instance.ShowPopup(MisaTro.Services.LocalizationCenter.Localize("#HTMLGameNotLoadedTitle"), MisaTro.Services.LocalizationCenter.Localize("#HTMLGameNotLoadedBody"), null, "#PopupGenericOkButton");
		}

		public void ShowPopupHTMLCampaingNotCorrectClient(){
			Debug.Log("ShowPopupHTMLCampaingNotCorrectClient");
			Instance.ShowPopup(MisaTro.Services.LocalizationCenter.Localize("#HTMLRequiredClientVersionTitle"), MisaTro.Services.LocalizationCenter.Localize("#HTMLRequiredClientVersionBody"), null, "#PopupGenericOkButton");
		}

		
		/// <summary>
		/// Builds the final game url, passes a fingerprint of the application id to the view,
		/// checks the local index page when asked, and pushes the view.
		/// </summary>
		public void GoToHTMLGamesWebView(string target, bool appendIndexHTML)
		{

			NavBarViewController org = (NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller;
			
			HTMLGamesWebViewController ctrl = (HTMLGamesWebViewController)UIControllerLibrary.Instance.HTMLGamesWebView.Controller;

			//SET PROPER URL
			if(appendIndexHTML == true){
				// For example, games/a becomes games/a/index.html.
				target = target+"/index.html";
			}

			PlayerController player = ControllerRepository.GetPlayerControllerInstance();
			MD5.MD5 md5 = new MD5.MD5();
			
			md5.Value = player.GetApplicationId();
			
			string fingerPrint = md5.FingerPrint;
			
			// The id is joined with ? when the target has neither ? nor &, and with & otherwise.
			// So games/a/index.html becomes games/a/index.html?_uniqueId=F, and page?x=1 becomes
			// page?x=1&_uniqueId=F.
			int indexOfQuestionMark = target.IndexOf("?");
			int indexOfAnd = target.IndexOf("&");
			char finalCharToUseInBreakDown = '?';
			
			if(indexOfQuestionMark == -1 && indexOfAnd == -1){
				finalCharToUseInBreakDown = '?';
				target = target+"?_uniqueId=" + fingerPrint;
			}else{
				finalCharToUseInBreakDown = '&';
				target = target+"&_uniqueId=" + fingerPrint;
			}
			
			//SET THE ID USER ID TO THE MD5 HASH OF THE APPLICATION ID
			
			ctrl.SetUserUniqueId(fingerPrint);
			
			Debug.Log("Opening HTMLGamesWebView with url: " + target);
			ctrl.UpdateWebViewTarget(target, appendIndexHTML);

			if(appendIndexHTML == true){

				// Existence is checked only for local index paths. The check runs after the target
				// is set on the view but before any push.
				if(HTMLGameWebPageExists(target, appendIndexHTML, finalCharToUseInBreakDown) == false){
					Debug.Log("Folder of the HTML Exists, but the index.html does not");
					Instance.ShowPopupHTMLCampaingNotCorrectContent();
					return;
				}
			}
			
			//After checking the file exists I can push the HTML game
			bool pushSucceded = true; 
			
			try {
				org.Stack.Push((INavBarStackable)UIControllerLibrary.Instance.HTMLGamesWebView.Controller);
			} catch (Exception) {
				pushSucceded = false;
				Debug.Log("Push didnt succeed");
			}
			
			// Success is judged by whether the stack is transitioning after the push. If it is
			// not, the content error popup is shown.
			if(org.Stack.IsTransitioning == false){
				Debug.Log("Not transitioning, show error");
				Instance.ShowPopupHTMLCampaingNotCorrectContent();
			}
		}

		/// <summary>
		/// Strips the query by cutting at the first separator and checks that file exists. For
		/// example, games/a/index.html?_uniqueId=F split on '?' gives games/a/index.html. It
		/// returns true without any check when appendIndexHTML is false.
		/// </summary>
		private bool HTMLGameWebPageExists(string targetURL, bool appendIndexHTML, char separatorSymbol){
			
			string[] parameters = targetURL.Split(separatorSymbol);
			string finalURL = parameters[0];
			
			if(appendIndexHTML == true){
				
				Debug.Log("Checking if finalURL exists: "+finalURL);
				
				if(FileUtils.ExistsFile(finalURL) == false){
					return false;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Sends the breadcrumb, replaces placeholders in the content link and opens it in the
		/// general web view with tabbedPageBase false, without an availability check.
		/// </summary>
		public void GoToMoviePage(BasketItemCacheId basketItemId, Content content, string analyticBreadcrumb)
		{
			ComRepository.GetAnalyticsCOMInstance().SendContentActionsPage(analyticBreadcrumb, basketItemId);
			var linkCorrectPlaceHolder = ComRepository.GetBasketCOMInstance().ReplacePlaceHoldersForContentData(content);
			GoToWebView(linkCorrectPlaceHolder, false);
		}

		/// <summary>
		/// Both web view checks guard against a null controller before reading IsActiveAndShowing.
		/// </summary>
		public bool IsWebViewActive()
		{
			var ctrl = (WebViewController)Library.WebView.Controller;
			return ctrl != null && ctrl.IsActiveAndShowing;
		}
		public bool IsVisitSiteWebViewActive()
		{
			var ctrl = (VisitSiteWebViewController)Library.VisitSiteWebView.Controller;
			return ctrl != null && ctrl.IsActiveAndShowing;
		}

		/// <summary>
		/// Stores both callbacks on the location flow and then begins it. The flow decides which of
		/// the two runs.
		/// </summary>
		public void GotoLocationSelection(Action OnFailed, Action<City> onCitySelected)
		{
			var flow = (LocationSelectionFlowController)Library.LocationFlow.Controller;
			flow.OnFailed = OnFailed;
			flow.OnCitySelected = onCitySelected;
			flow.BeginFlow();
		}
	}
}
