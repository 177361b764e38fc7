/*
 * Drives the header bar: the title, the logo, the back and burger buttons, and the header size.
 * Init creates a navigation stack, and every stack transition calls OnStackTransition. That method
 * shows either the localized title or the logo, shows the back button only when the stack holds
 * more than one entry, and shows the burger button only for the home screen. ViewDidLoad registers
 * the bar with the content panel, and that panel's change action is called whenever the header
 * size or visibility changes. The config value NavBarHeaderType "CHINA" selects which of two logo,
 * animator and gradient sets is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MisaTro;
using MisaTro.Services;
using JaldaTor;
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
using Elvator.UI.CoreAnimations;
using Elvator.UI.CityPicker;
using Elvator.UI.UnityWebView;
using Elvator.UI.Popup;

namespace Elvator.UI.NavBar
{
	public class NavBarViewController : UIViewControllerDynamic, UIIPositionContentElement, IOverlay
	{
		/// <summary>
		/// Serialized backing value for ContentHeight; it can also be set from the inspector
		/// without notifying anyone.
		/// </summary>
		[UnityEngine.SerializeField]
		private float _HeaderSizeY;
		[UnityEngine.SerializeField]
		private float _HeaderSizeX;
		/// <summary>
		/// Layout callback set through SetChangeAction; null until the content panel supplies it.
		/// </summary>
		protected UIContentPanelController.ContentDimensionChanged action = null;
		/// <summary>
		/// Created in Init, so any back press, title refresh or stack query before Init would
		/// dereference null.
		/// </summary>
		public UINavStackController Stack { get; private set; }
        /// <summary>
        /// Records whether the current screen may show the burger, so that ShowButtons cannot make
        /// it appear on screens other than the home screen.
        /// </summary>
        bool burgerMenubuttonToBeVisible;

		#region Outlets

		//# Page Title
		[UIOutlet("Title")]
		public UILabel Title 
		{
			get;
			set;
		}

		//# Back Button - the back button for this screen
		[UIOutlet("BackButton")]
		public UIButton BackButton
		{
			get;
			set;
		}

		//# Burger Button - to open the menu
		[UIOutlet("BurgerButton")]
		public UIButton BurgerButton 
		{
			get;
			set;
		}

		[UIOutlet("Background")]
		public UISprite Background 
		{
			get;
			set;
		}

		[UIOutlet("LogoSymbol")]
		public UITextureAtlasAnimator LogoSymbol
		{
			get;
			set;
		}

		[UIOutlet("Logotext")]
		public UITextureAtlas LogoText
		{
			get;
			set;
		}

		[UIOutlet("HollowLogoAnimator")]
		public HollowElvatorSpriteAnimator HollowLogoAnimator
		{
			get;
			set;
		}

        [UIOutlet("LogoSymbolChina")]
        public UITexture LogoSymbolChina
        {
            get;
            set;
        }

		[UIOutlet("HollowLogoAnimatorChina")]
		public HollowElvatorSpriteAnimatorChina HollowLogoAnimatorChina
		{
			get;
			set;
		}

		[UIOutlet("BackgroundGradient")]
		public UITexture BackgroundGradient
		{
			get;
			set;
		}

		[UIOutlet("BackgroundGradientChina")]
		public UITexture BackgroundGradientChina
		{
			get;
			set;
		}

		/// <summary>
		/// The setter notifies the change action only when the value really changes, so setting 120
		/// while it is already 120 triggers no relayout.
		/// </summary>
		[UIOutletValue("HeaderSizeY")]
		public float ContentHeight
		{
			get { return _HeaderSizeY; }
			set
			{
				if( _HeaderSizeY != value )
				{
					_HeaderSizeY = value;
					if( action != null ) action();
				}
			}
		}

		[UIOutletValue("HeaderSizeX")]
		public float ContentWidth
		{
			get { return _HeaderSizeX; }
			set
			{
				if( _HeaderSizeX != value )
				{
					_HeaderSizeX = value;
					if( action != null ) action();
				}
			}
		}

		#endregion



		#region Actions

		/// <summary>
		/// Stops the home screen's roll timer, then snaps to the menu. From is null, so the
		/// transition is given only a target view.
		/// </summary>
		[UIAction("BurgerButtonPressed")]
		public void BurgerButtonPressed()
		{
			((HomeViewController)UIControllerLibrary.Instance.Home.Controller).ShouldRollTimerTick = false;
			MenuViewController to = (MenuViewController)UIControllerLibrary.Instance.Menu.Controller;

			FrameDelaySnapTransition ft = FrameDelaySnapTransition.CreateTransition();
			ft.From = null;
			ft.To = to;
			ft.BeginTransition();

		}

		/// <summary>
		/// The guards are checked in order, and each one swallows the press: a stack transition in
		/// progress, a native popup, a spinner, or a running path-following game. After that, an
		/// active web view consumes the press as in-page back navigation before the stack is
		/// considered.
		/// </summary>
		[UIAction("BackButtonPressed")]
		public virtual void BackButtonPressed()
		{
			if( Stack.IsTransitioning )
				return;

			if( UIMasterController.Instance.IsNativePopupActive() )
				return;

			if( UIMasterController.Instance.IsSpinnerActive() )
				return;

			if( ((FlowController)UIControllerLibrary.Instance.PathFollowingGameFlow.Controller).IsGameRunning)
				return;

			if( UIMasterController.Instance.IsWebViewActive() )
			{
				WebViewController webViewScreen = (WebViewController)UIControllerLibrary.Instance.WebView.Controller;
				webViewScreen.GoBack();
				return;
			}

			if( UIMasterController.Instance.IsVisitSiteWebViewActive() )
			{
				UnityEngine.Debug.Log ("Back button pressed. Visit site webview active");
				VisitSiteWebViewController webViewScreen = (VisitSiteWebViewController)UIControllerLibrary.Instance.VisitSiteWebView.Controller;
				webViewScreen.GoBack();
				return;
			}
		
			
				// Reached only when none of the overlays above is active, so the press leaves the
				// current screen.
				Stack.Pop();
		}

		#endregion

		/// <summary>
		/// Unlike the other screens, this method does not null-check its outlets, so Title,
		/// Background and both buttons must be bound. In cinema mode it starts only the hollow logo
		/// animator of the active header type, and otherwise it stops that animator.
		/// </summary>
		protected override void OnAppReskin(UIPalette basePalette) {
			
			ElvatorPalette palette = (ElvatorPalette)basePalette;
			Title.color = palette.deepBackground;
			Background.color = palette.navigationBackground;


			
			ElvatorColors.TintButton( BackButton, palette.deepBackground );
			ElvatorColors.TintButton( BurgerButton, palette.deepBackground );

			//cinemode activation!
			if(UIMasterController.Instance.CinemodeActive)
			{
				if(ControllerRepository.GetConfigControllerInstance().NavBarHeaderType == "CHINA"){
					HollowLogoAnimatorChina.StartAnimation();
				}else{
					HollowLogoAnimator.StartAnimation();
				}
			}else{
				if(ControllerRepository.GetConfigControllerInstance().NavBarHeaderType == "CHINA"){
					HollowLogoAnimatorChina.StopAnimation();
				}else{
					HollowLogoAnimator.StopAnimation();
				}
			}

		}

		/// <summary>
		/// Must run before any stack use, because it creates the stack and routes its transitions
		/// to OnStackTransition.
		/// </summary>
		public override void Init() {
			base.Init();

			Stack = new UINavStackController();
			Stack.OnTransition = OnStackTransition;
		}

		#region View LifeCycle

		/// <summary>
		/// Replaces only a None clipping mode; any clipping mode already set is kept.
		/// </summary>
		public void SetupForContentPanel()
		{
			if( ContentPanel.clipping == UIDrawCall.Clipping.None )
				ContentPanel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
		}

		/// <summary>
		/// Only the layer rectangle is applied to the panel; SetContentRect ignores its arguments.
		/// </summary>
		public void SetLayerRect( float x, float y, float width, float height ) { ContentPanel.SetRect( x, y, width, height ); }
		public void SetContentRect( float x, float y, float width, float height ) { }
		public void SetChangeAction( UIContentPanelController.ContentDimensionChanged changeAction ) 
		{ 
			action = changeAction;
		}

		/// <summary>
		/// The getter reports false until the view object exists. The setter changes the active
		/// state only when the value differs, then calls the change action so the panel can
		/// relayout.
		/// </summary>
		public bool IsVisible
		{
			get
			{ 
				if( ViewInstafab == null || ViewInstafab.View == null || ViewInstafab.View.gameObject == null )
					return false;

				return ViewInstafab.View.gameObject.activeSelf; 
			}
			set
			{
				if( IsVisible != value )
				{
					if( ViewInstafab == null || ViewInstafab.View == null || ViewInstafab.View.gameObject == null )
						return;

					ViewInstafab.View.gameObject.SetActive( value );
					action();
				}
			}
		}

		/// <summary>
		/// Registers this controller as the content panel's header. It then hides the logo and
		/// gradient set that does not match the header type. In the non-China case the standard
		/// logo objects are left for OnStackTransition to switch.
		/// </summary>
		protected override void ViewDidLoad() {
			base.ViewDidLoad();

			UIContentPanelController.Instance.SetHeaderBar( this );

			if(ControllerRepository.GetConfigControllerInstance().NavBarHeaderType == "CHINA"){
				LogoSymbol.gameObject.SetActive(false);
				HollowLogoAnimator.gameObject.SetActive(false);
				LogoText.gameObject.SetActive(false);

				HollowLogoAnimatorChina.gameObject.SetActive(true);
				LogoSymbolChina.gameObject.SetActive(true);
			}else{
				HollowLogoAnimatorChina.gameObject.SetActive(false);
				LogoSymbolChina.gameObject.SetActive(false);
			}

			if(ControllerRepository.GetConfigControllerInstance().NavBarHeaderType == "CHINA"){
				BackgroundGradient.gameObject.SetActive(false);
				BackgroundGradientChina.gameObject.SetActive(true);
			}else{
				BackgroundGradient.gameObject.SetActive(true);
				BackgroundGradientChina.gameObject.SetActive(false);
			}


		}

		/// <summary>
		/// If the view is not loaded, the method logs and returns before touching any outlet. A
		/// null target gives an empty title. For example, a target whose NavBarTitle localizes to
		/// "Settings" shows the title and hides the logo. An empty localized title hides the title
		/// and shows the logo for the active header type instead.
		/// </summary>
		private void OnStackTransition(INavBarStackable to) 
		{
			if( !IsViewLoaded ) 
			{
				MisaTro.Services.Debug.LogWarning("OnStackTransition: failed, nav bar is not loaded yet.", MisaTro.Services.Debug.LogTag.Untagged);
				return;
			}

			string title = string.Empty;

			if(to != null)
			{	
				title = LocalizationCenter.Localize(to.NavBarTitle);
			}
				

            if (ControllerRepository.GetConfigControllerInstance().NavBarHeaderType != "CHINA")
            {
                // The logo is chosen only when the localized title is exactly empty, so a key that
                // localizes to "" also shows the logo.
                if (title == string.Empty) // logo shown and no title
                {
                    Title.gameObject.SetActive(false);
                    LogoSymbol.gameObject.SetActive(true);
                    LogoText.gameObject.SetActive(true);
                    HollowLogoAnimator.ShowAnimationObjects(true);
                    Title.text = string.Empty;
                }
                else // anchor is behind the title
                {
                    Title.gameObject.SetActive(true);
                    LogoSymbol.gameObject.SetActive(false);
                    LogoText.gameObject.SetActive(false);
                    HollowLogoAnimator.ShowAnimationObjects(false);
                    Title.text = title;
                }
            }else{
				if (title == string.Empty) // logo shown and no title
				{
					Title.gameObject.SetActive(false);
					LogoSymbolChina.gameObject.SetActive(true);
					HollowLogoAnimatorChina.gameObject.SetActive(true);
					HollowLogoAnimatorChina.ShowAnimationObjects(true);
					Title.text = string.Empty;
				}
				else // anchor is behind the title
				{
					Title.gameObject.SetActive(true);
					LogoSymbolChina.gameObject.SetActive(false);
					HollowLogoAnimatorChina.gameObject.SetActive(false);
					HollowLogoAnimatorChina.ShowAnimationObjects(false);
					Title.text = title;
				}
			}
			// Both buttons are refreshed after the title, using the stack depth and the new top
			// screen.
			ShowOrHideBackButton();
			ShowOrHideMenuButton(to);
		}


		#endregion

		protected override void ChangeSize( PanelInfoParameter parameter ) {
		}

		/// <summary>
		/// Sets the title again from the localized NavBarTitle of the top stack entry, and clears
		/// it when the stack is empty.
		/// </summary>
		public void RefreshTitle()
		{
			if(Stack.StackCount == 0) 
			{
				Title.text = string.Empty;
			}
			else
			{
				if( Title == null ) {
					return;
				}

				Title.text = LocalizationCenter.Localize(Stack.Peek.NavBarTitle);
			}
		}

        /// <summary>
        /// Returns null rather than throwing when the stack is empty.
        /// </summary>
        public JaldaTor.Control.INavBarStackable GetActiveStackable()
        {
            if ( Stack.StackCount == 0 )
            { return null; }

            return Stack.Peek;
        }

        /// <summary>
        /// Has no effect.
        /// </summary>
        public void ShowMicAnim( bool show )
        { }

		/// <summary>
		/// False always hides the back button. True forces it visible while a web view is active,
		/// because the web view handles its own back steps; otherwise it falls back to the
		/// stack-depth rule.
		/// </summary>
		public void ShowOrHideBackButton(bool show)
		{
			if(!show)
			{
				BackButton.gameObject.SetActive(false);
			}else{
				if(UIMasterController.Instance.IsWebViewActive())
				{
					BackButton.gameObject.SetActive(true);
				}else{
					ShowOrHideBackButton();
				}
			}
		}

		/// <summary>
		/// Only the names "BackButton" and "BurgerButton" are recognized, and any other name is
		/// ignored. The Unity object checks also skip outlets that are unbound or destroyed.
		/// </summary>
		public void ShowButtons(bool value, string buttonName)
		{
			if(buttonName == "BackButton")
			{
				if(BackButton) BackButton.gameObject.SetActive(value);
			}else if(buttonName == "BurgerButton")
			{
				// While burgerMenubuttonToBeVisible is false, this line leaves the burger button
				// untouched, whether the request is to show or to hide it.
				if(BurgerButton && burgerMenubuttonToBeVisible) BurgerButton.gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// The button is shown only for a depth of 2 or more; with a single entry there is nothing
		/// to pop back to.
		/// </summary>
		private void ShowOrHideBackButton()
		{
			if (Stack.StackCount > 1 ) BackButton.gameObject.SetActive(true);
			else                       BackButton.gameObject.SetActive(false);
			
		}

		private void ShowOrHideMenuButton(INavBarStackable controller)
		{
			if(controller == null)
			{
				burgerMenubuttonToBeVisible = false;
				BurgerButton.gameObject.SetActive(burgerMenubuttonToBeVisible);
				return;
			}

			// The exact type is compared, so a subclass of HomeViewController would not get the
			// burger button.
			if(controller.GetType() == typeof(HomeViewController))
			{
				burgerMenubuttonToBeVisible = true;
				BurgerButton.gameObject.SetActive(burgerMenubuttonToBeVisible);
				return;
			}else{
				burgerMenubuttonToBeVisible = false;
				BurgerButton.gameObject.SetActive(burgerMenubuttonToBeVisible);
				return;
			}

		}

		/// <summary>
		/// Hides the whole bar for stackables flagged HideNavBarOnShow and shows it otherwise; a
		/// null controller throws.
		/// </summary>
		private void ShowOrHideEntireNavBar(INavBarStackable controller)
		{
			if(controller.HideNavBarOnShow) HideView();
			else							ShowView();
		}

		#region Services

		protected override void SendAnalyticsEvent()
		{
		}

		#endregion


	}
}
