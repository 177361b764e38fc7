/*
 * Runs the slide-in side menu overlay: it shows a column of navigation buttons, starts the chosen
 * screen and then animates itself away. Init finds the nav bar controller and subscribes to
 * config-change notifications, and OnDestroy removes that subscription. ViewDidLoad sets up the
 * position and alpha tweens, builds the button order through UpdateMenuItems and records each
 * slot's anchor offsets. ViewDidShow clears the flags and plays the show tween. Most button
 * actions set a one-shot latch, navigate, then call HideMenu, which plays the tweens backwards;
 * TweenFinished hides the view once ViewShouldHide is set. Hidden buttons are bubbled to the end
 * of buttonList by swapping anchors, so the visible ones close up the gaps.
 */
using Elvator.Core;
using Elvator.UI.Master;
using Elvator.UI.NavBar;
using Elvator.UI.Shared;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using UnityEngine;
using MisaTro;
using MisaTro.Services;
using JaldaTor.Control;
using Debug = MisaTro.Services.Debug;

namespace Elvator.UI.Menu
{
	public class MenuViewController : UIViewControllerDynamic, IOverlay
	{
		private const float MENU_QUICK_ANIM_DURATION = 0;
		/// <summary>
		/// Used by the close button and the show animation; the button actions that navigate away
		/// hide with duration 0 instead.
		/// </summary>
		private const float MENU_DEFAULT_ANIM_DURATION = 0.25f;

		/// <summary>
		/// Set true by HideMenu and false by ViewDidShow; TweenFinished reads it to decide whether
		/// a finished tween was the hide animation.
		/// </summary>
		public bool ViewShouldHide
		{
			get;
			private set;
		}

		/// <summary>
		/// Becomes true in ViewDidShow and false in ViewDidHide, or in TweenFinished when the hide
		/// tween completes.
		/// </summary>
		public bool IsVisible
		{
			get;
			private set;
		}

		/// <summary>
		/// Instantiated at most once by UpdateMenuItems and parented under MenuBg; the instance is
		/// kept in lastSeparatorClip.
		/// </summary>
		public GameObject SeparatorClipPrefab;
		private GameObject lastSeparatorClip; //The last separator clip
		/// <summary>
		/// Index order is the vertical slot order. UpdateMenuItems rebuilds it with ten entries,
		/// and HideButton and MoveButton reorder it in step with the anchor swaps.
		/// </summary>
		private GameObject[] buttonList;

		/// <summary>
		/// Fetched in ViewDidLoad; the show and hide methods check for null, so calls made before
		/// load do nothing.
		/// </summary>
		private TweenPosition tweenPosition;
		private TweenAlpha tweenAlpha;
		
		/// <summary>
		/// Comes from the palette in OnAppReskin, so it stays null until the first reskin.
		/// </summary>
		private string visitSiteURL;
		
		//Internal vars
		NavBarViewController NavBar;
		/// <summary>
		/// One-shot latch that makes a second tap ignored until ViewDidShow clears it; the feedback
		/// action clears it itself after half a second because it leaves the menu open.
		/// </summary>
		bool buttonWasPressed;

		/// <summary>
		/// Recorded in ViewDidLoad, indexed by buttonList position, and written back by
		/// UpdateMenuItems(true).
		/// </summary>
		int[] initialBottomAnchors, initialTopAnchors;
		
		static System.Action OA;
		
		[UIOutlet("MenuBg")] public UISprite MenuBg { get; set; }
		[UIOutlet("DarkBg")] public UISprite DarkBg { get; set; }
		[UIOutlet("GoodiesIcon")] public UITexture GoodiesIcon { get; set; }
		[UIOutlet("ScanIcon")] public UITexture ScanIcon { get; set; }
		[UIOutlet("ScreenIcon")] public UITexture ScreenIcon { get; set; }
		[UIOutlet("SelectCinemaIcon")] public UITexture SelectCinemaIcon { get; set; }
		[UIOutlet("VisitSiteIcon")] public UITexture VisitSiteIcon { get; set; }
		[UIOutlet("SettingsIcon")] public UITexture SettingsIcon { get; set; }
		[UIOutlet("AboutElvatorIcon")] public UITexture AboutElvatorIcon { get; set; }
		[UIOutlet("FeedbackIcon")] public UITexture FeedbackIcon { get; set; }
		[UIOutlet("MoviesIcon")] public UITexture MoviesIcon { get; set; }
		[UIOutlet("LocateIcon")] public UITexture LocateIcon { get; set; }
		
		[UIOutlet("VisitSiteLabel")] public UILabel VisitSiteLabel { get; set; }
		[UIOutlet("GoodiesButton")] public GameObject GoodiesButton { get; set; }
		[UIOutlet("ScanButton")] public GameObject ScanButton { get; set; }
		[UIOutlet("SelectCinemaButton")] public GameObject SelectCinemaButton { get; set; }
		[UIOutlet("VisitSiteButton")] public GameObject VisitSiteButton { get; set; }
		[UIOutlet("SettingsButton")] public GameObject SettingsButton { get; set; }
		[UIOutlet("AboutElvatorButton")] public GameObject AboutElvatorButton { get; set; }
		[UIOutlet("ScreenButton")] public GameObject ScreenButton { get; set; }
		[UIOutlet("FeedbackButton")] public GameObject FeedbackButton { get; set; }
		[UIOutlet("MoviesButton")] public GameObject MoviesButton { get; set; }
		[UIOutlet("LocateButton")] public GameObject LocateButton { get; set; }
		[UIOutlet("LocateLabel")] public UILabel LocateLabel { get; set; }
		[UIOutlet("GoodiesLabel")] public UILabel GoodiesLabel { get; set; }
		[UIOutlet("ScanLabel")] public UILabel ScanLabel { get; set; }
		[UIOutlet("SelectCinemaLabel")] public UILabel SelectCinemaLabel { get; set; }
		[UIOutlet("SettingsLabel")] public UILabel SettingsLabel { get; set; }
		[UIOutlet("AboutElvatorLabel")] public UILabel AboutElvatorLabel { get; set; }
		[UIOutlet("ScreenLabel")] public UILabel ScreenLabel { get; set; }
		[UIOutlet("FeedbackLabel")] public UILabel FeedbackLabel { get; set; }
		[UIOutlet("MoviesLabel")] public UILabel MoviesLabel { get; set;	}
		[UIOutlet("CloseIcon")] public UITexture CloseIcon { get; set; }
		[UIOutlet("CloseButton")] public UIButton CloseBotton { get; set; }

		[UIOutlet("AnimationContainer")] public GameObject AnimationContainer { get; set; }

		//Overrides
		public override void Init()
		{
			// The nav bar controller is cached here because several actions push onto or pop from
			// its stack.
			base.Init();
			
			//Get preasssigned Controllers
			 NavBar = (NavBarViewController) UIControllerLibrary.Instance.NavBar.Controller;
			
			//Set Observers
			NotificationCenter.AddObserver (OnConfigValuesChanged, typeof(Elvator.Services.ElvatorNotification.OnConfigValuesChanged));
		}
		
		#region Button actions
		
		
		[UIAction("CloseButtonPressed")]
		public void CloseButtonPressed()
		{
			if (buttonWasPressed)
			{
				return;
			}
			
			buttonWasPressed = true;
			
			// Closing uses the 0.25 s duration so the menu slides out, whereas navigation actions
			// hide instantly.
			HideMenu(MENU_DEFAULT_ANIM_DURATION);
		}

		[UIAction("GoodiesButtonPressed")]
		public void GoodiesButtonPressed()
		{
			if (buttonWasPressed)
			{
				return;
			}
			
			buttonWasPressed = true;

			// The target screen is pushed first; the menu then hides two frames later with zero
			// duration, so it vanishes instead of sliding over the new screen.
			NavBar.Stack.Push((INavBarStackable)UIControllerLibrary.Instance.Goodies.Controller);
			
			DelayedAction.PerformAfterFrames(2, () => 
				{											
					HideMenu(0);
				}
			);
		}

		[UIAction("ScanButtonPressed")]
		public void ScanButtonPressed()
		{
			if (buttonWasPressed)
			{
				return;
			}
			
			buttonWasPressed = true;

			NavBar.Stack.Push((INavBarStackable)UIControllerLibrary.Instance.Scan.Controller);
			
			DelayedAction.PerformAfterFrames(2, () => 
				{					
					HideMenu(0);
				}
			);
		}

		[UIAction("SelectCinemaButtonPressed")]
		public void SelectCinemaButtonPressed()
		{
			if (buttonWasPressed)
			{
				return;
			}
			
			buttonWasPressed = true;
			
			// The nav bar stack's Pop is passed as the callback for the cinema selection flow.
			UIMasterController.Instance.GoToCinemaSelection(NavBar.Stack.Pop);
			
			DelayedAction.PerformAfterFrames(2, () => 
				{					
					HideMenu(0f);
				}
			);
		}
		
		[UIAction("VisitSitePressed")]
		public void VisitSitePressed()
		{
			if (buttonWasPressed)
			{
				return;
			}
			buttonWasPressed = true;
			
			// This action hides the menu immediately rather than two frames later, and the hide
			// still runs when the URL turns out to be unavailable.
			HideMenu(0);
			
			// The page name sent to analytics is "CinemaLink/" followed by the palette URL.
			ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("CinemaLink/" + visitSiteURL);
			
			ResourceAvailability urlAvailable = ComRepository.GetUtilityCOMInstance().GetResourceAvailability(visitSiteURL);
			
			// The simple web view opens only when the utility reports the URL as AVAILABLE; any
			// other result shows the localized error popup with a single OK button.
			if (urlAvailable == ResourceAvailability.AVAILABLE)
			{
				UIMasterController.Instance.GoToSimpleWebView(visitSiteURL);
			}
			else
			{
				UIMasterController.Instance.ShowPopup(
					"#PopupGoToContentLinkErrorTitle",
					"#PopupGoToContentLinkErrorBody",
					null,
					"#PopupGenericOkButton");
			}
		}

		[UIAction("SettingsButtonPressed")]
		public void SettingsButtonPressed()
		{
			if (buttonWasPressed)
			{
				return;
			}
			
			buttonWasPressed = true;

			NavBar.Stack.Push((INavBarStackable)UIControllerLibrary.Instance.Settings.Controller);
			
			DelayedAction.PerformAfterFrames(2, () => 
				{					
					HideMenu(0);
				}
			);
		}

		[UIAction("AboutElvatorButtonPressed")]
		public void AboutElvatorButtonPressed()
		{
			if (buttonWasPressed)
			{
				return;
			}
			
			buttonWasPressed = true;

			NavBar.Stack.Push((INavBarStackable)UIControllerLibrary.Instance.AboutElvator.Controller);
			
			DelayedAction.PerformAfterFrames(2, () => 
				{					
					HideMenu(0);
				}
			);
		}
		
		[UIAction("ScreenButtonPressed")]
		public void ScreenButtonPressed()
		{
			if (buttonWasPressed)
			{
				return;
			}
			
			buttonWasPressed = true;

			// The Screen button pushes the Cinemode controller.
			NavBar.Stack.Push((INavBarStackable)UIControllerLibrary.Instance.Cinemode.Controller);
			
			DelayedAction.PerformAfterFrames(2, () => 
				{					
					HideMenu(0);
				}
			);
		}
		
		[UIAction("FeedbackButtonPressed")]
		public void FeedbackButtonPressed()
		{
			if (buttonWasPressed)
			{
				return;
			}
			buttonWasPressed = true;
			
			UtilityCom utility = ComRepository.GetUtilityCOMInstance();
			ConfigController configController = ControllerRepository.GetConfigControllerInstance();
			AppController appController = AppController.Instance;
			
			string subject = LocalizationCenter.Localize("#FeedbackEmailSubject");
			string body = LocalizationCenter.Localize("#FeedbackEmailBody"); 
			string isEnglish = configController.languageName;
			
			// For every language name other than "ENSAWA", the app info is appended to the body
			// after a blank line.
			if(isEnglish != "ENSAWA")
			{
				string appInfo = appController.AppInfo; 
				
				body = body + "\n\n" + appInfo;
			}
			
			ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("Feedback");
			
			// HideMenu is never called here, so without this reset the menu would stay open with
			// every button locked.
			DelayedAction.PerformAfterSeconds(0.5f, () =>
				{
					buttonWasPressed = false;
				});
			
			// The composer is opened after the timer is scheduled, so the latch is cleared on time
			// whatever the composer call does.
			utility.ShowEmailComposer(configController.FeedbackEmail, subject, body, false);
		}
		
		[UIAction("TweenFinished")]
		public void TweenFinished()
		{
			Debug.LogInfo("TweenFinished");
			// The flag is read from the library's menu controller, not from this instance's field.
			if (((MenuViewController)UIMasterController.Instance.Library.Menu.Controller).ViewShouldHide)
			{
				Debug.LogInfo("TweenFinished: hiding");
				
				((MenuViewController)UIMasterController.Instance.Library.Menu.Controller).ViewInstafab.View.Hide();

				// IsVisible is cleared only when the hide flag was set; a finished show tween
				// leaves it true.
				IsVisible = false;
			}
		}
		
		[UIAction("MoviesButtonPressed")]
		public void MoviesButtonPressed()
		{	
			if (buttonWasPressed)
			{
				return;
			}
			buttonWasPressed = true;
			
			// The movie page URL comes from the player service and is opened in the full web view
			// with true passed as its second argument.
			string url = ComRepository.GetPlayerComInstance().GetMovieContentUrl();
			UIMasterController.Instance.GoToWebView(url, true);					
			
			DelayedAction.PerformAfterFrames(2, () => 
				{					
					HideMenu(0);
				}
			);
		}
		
		[UIAction("LocateButtonPressed")]
		public void LocateButtonPressed()
		{	
			if (buttonWasPressed)
			{
				return;
			}
			buttonWasPressed = true;
			
			// The first callback pops the nav stack. The second receives the chosen city, waits
			// two frames, pops again and only then posts OnCitySelection carrying that city.
			UIMasterController.Instance.GotoLocationSelection(NavBar.Stack.Pop,
				(TaldeVex.Domain.Model.City city) =>
				{
					DelayedAction.PerformAfterFrames(2, () => 
					{
						NavBar.Stack.Pop();
						//this has to be done after all views have popped. 
						NotificationCenter.PostNotification(new Elvator.Services.ElvatorNotification.OnCitySelection() { city = city });
					}
					);
				}
			);
			
			DelayedAction.PerformAfterFrames(2, () => 
				{					
					HideMenu(0);
				}
			);
		}
		#endregion

		#region Internal functions
		/// <summary>
		/// Sets the hide flag, runs the tweens backwards, and after the same duration shows the nav
		/// bar's BurgerButton again. With duration 0 the tween finishes at once and TweenFinished
		/// hides the view.
		/// </summary>
		private void HideMenu(float duration)
		{
			ViewShouldHide = true;
			
			DoHideAnimation(duration);
			
			DelayedAction.PerformAfterSeconds(duration, () =>
				{
					NavBarViewController navBarController = UIContentPanelController.Instance.GetHeaderBar() as NavBarViewController;
					navBarController.ShowButtons(true, "BurgerButton");
				}
			);
			
			((Elvator.UI.Home.HomeViewController)UIControllerLibrary.Instance.Home.Controller).ShouldRollTimerTick = true;
		}
		
		protected override void ChangeSize(PanelInfoParameter parameter)
		{	
			// The rect starts one status bar height above the panel origin and spans the full
			// screen width and height.
			ContentPanel.SetRect(0, -parameter.statusBarRegion.Height, parameter.ScreenWidth, parameter.ScreenHeight);
		}
		
		/// <summary>
		/// Rebuilds the button order from scratch and activates every button, optionally restoring
		/// recorded anchor offsets. It moves Locate to the top slot, creates the separator once,
		/// then hides the buttons that are always or conditionally disabled.
		/// </summary>
		private void UpdateMenuItems(bool restoreButtonsToInitialPosition)
		{
			buttonList = new GameObject[10];
			int i = 0;
			buttonList[i++] = GoodiesButton;
			buttonList[i++] = MoviesButton;
			buttonList[i++] = ScanButton;
			buttonList[i++] = ScreenButton;
			buttonList[i++] = SelectCinemaButton;
			buttonList[i++] = VisitSiteButton;
			buttonList[i++] = SettingsButton;
			buttonList[i++] = AboutElvatorButton;
			buttonList[i++] = FeedbackButton;
			buttonList[i++] = LocateButton;
			
			ShowButton(GoodiesButton);
			ShowButton(MoviesButton);
			ShowButton(ScanButton);
			ShowButton(ScreenButton);
			ShowButton(SelectCinemaButton);
			ShowButton(VisitSiteButton);
			ShowButton(SettingsButton);
			ShowButton(AboutElvatorButton);
			ShowButton(FeedbackButton);
			ShowButton(LocateButton);
			
			// Writes the offsets recorded in ViewDidLoad back by index into the freshly ordered
			// list, skipping null entries.
			if (restoreButtonsToInitialPosition) { 
				for (int x = 0; x < buttonList.Length; x++) {
					if (buttonList[x] != null) {
						buttonList[x].GetComponent<UISprite>().bottomAnchor.absolute = initialBottomAnchors[x];
						buttonList[x].GetComponent<UISprite>().topAnchor.absolute = initialTopAnchors[x];
					}
				}
			}
					
			// Example: Locate starts at index 9; MoveButton swaps it up one slot per pass until it
			// reaches index 0, and the nine buttons above it each drop one slot.
			MoveButton(LocateButton, 0);
			
			// The separator is created only once because lastSeparatorClip keeps the instance
			// across later calls; no separator is created if MenuBg is missing.
			if (lastSeparatorClip == null && MenuBg != null)
			{
				lastSeparatorClip = Instantiate(SeparatorClipPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				lastSeparatorClip.transform.parent = MenuBg.transform;	
				lastSeparatorClip.transform.localScale = Vector3.one;
				
				UITexture loweringClipTexture = lastSeparatorClip.GetComponent<UITexture>();
				loweringClipTexture.SetAnchor(MenuBg.transform);
				loweringClipTexture.width = MenuBg.width; 
				// The height of 400 is set before the anchors are rebuilt. Afterwards the clip
				// spans MenuBg's width and runs from MenuBg's bottom anchor to FeedbackLabel's
				// bottom anchor with zero offsets.
				loweringClipTexture.height = 400;
				loweringClipTexture.ResetAnchors();
				loweringClipTexture.topAnchor.target = null;
				loweringClipTexture.bottomAnchor.target = null;
				loweringClipTexture.rightAnchor.target = MenuBg.transform;
				loweringClipTexture.leftAnchor.target = MenuBg.transform;
				loweringClipTexture.bottomAnchor = MenuBg.bottomAnchor;				
				loweringClipTexture.topAnchor = FeedbackLabel.bottomAnchor;
				
				loweringClipTexture.leftAnchor.absolute = 0; 
				loweringClipTexture.rightAnchor.absolute = 0; 
				loweringClipTexture.topAnchor.absolute = 0; 
				loweringClipTexture.bottomAnchor.absolute = 0; 
				
				loweringClipTexture.ResetAndUpdateAnchors();
			}
			
			// These four buttons are hidden on every call, whatever the configuration says.
			HideButton(GoodiesButton);
			HideButton(MoviesButton);
			HideButton(ScanButton);
			HideButton(ScreenButton);
			
			// Cinema selection appears only when the theme service supports several themes.
			if (!ComRepository.GetAppThemeCOMInstance().IsMultiThemingSupported())
				HideButton(SelectCinemaButton);
			
			ConfigController configController = ControllerRepository.GetConfigControllerInstance();
			// Movies, About and Locate follow configuration and theme flags, which is why
			// OnConfigValuesChanged calls this method again.
			if (!configController.ShowMoviesButton)
				HideButton(MoviesButton);
			if(!ComRepository.GetAppThemeCOMInstance().ShowAboutMenu())
				HideButton(AboutElvatorButton);
			if(!ComRepository.GetAppThemeCOMInstance().ShowLocateMenu())
				HideButton(LocateButton);
		}
		
		private void ShowButton(GameObject button)
		{
		    // Unity's bool conversion of the object skips both null and destroyed buttons.
		    if (button)
		    {
		        button.SetActive(true);
		    }
		}

		/// <summary>
		/// Deactivates the button after bubbling it to the last slot. After each swap the loop
		/// finds it again at i + 1, so it keeps swapping down: from index 1 in a ten-slot list it
		/// takes eight swaps to reach index 9.
		/// </summary>
		private void HideButton(GameObject button)
		{
		    // Nothing happens before buttonList has been built or when the button is null.
		    if (buttonList == null || button == null) return;
			
		    for (int i = 0; i < buttonList.Length - 1; i++)
		    {
		        if (buttonList[i] == button)
		        {
		            SwapPositions(buttonList[i].GetComponent<UISprite>(), buttonList[i + 1].GetComponent<UISprite>());

		            GameObject tempButtonHolder = buttonList[i];
		            buttonList[i] = buttonList[i + 1];
		            buttonList[i + 1] = tempButtonHolder;
		        }
		    }

		    button.SetActive(false);
		}

		/// <summary>
		/// Exchanges all four anchor points between two sprites, then resets both, so each widget
		/// takes the other's screen slot.
		/// </summary>
		private void SwapPositions(UISprite dest, UISprite src) 
		{
			
		    UIRect.AnchorPoint leftAnchorTemp, rightAnchorTemp, topAnchorTemp, bottomAnchorTemp;

			leftAnchorTemp = dest.leftAnchor;
			rightAnchorTemp = dest.rightAnchor;
			topAnchorTemp = dest.topAnchor;
			bottomAnchorTemp = dest.bottomAnchor;
			
			dest.leftAnchor = src.leftAnchor;
			dest.rightAnchor = src.rightAnchor;
			dest.topAnchor = src.topAnchor;
			dest.bottomAnchor = src.bottomAnchor;
			
			src.leftAnchor = leftAnchorTemp;
			src.rightAnchor = rightAnchorTemp;
			src.topAnchor = topAnchorTemp;
			src.bottomAnchor = bottomAnchorTemp;

			src.ResetAnchors();
			dest.ResetAnchors();
		}
		
		/// moves button to index. the index represents that button's Y position
		private void MoveButton(GameObject button, int destIndex)
		{
		    bool changed;
		    do
		    {
		        changed = false;
		        for (int i = 0; i < buttonList.Length; i++)
		        {
		            int iDif = 0;
		            if (buttonList[i] == button)
		            {
		                if (i > destIndex)
		                {
		                    iDif = -1;

		                }
		                else if (i < destIndex)
		                {
		                    iDif = 1;
		                }
		                else
		                {
		                    return;
		                }

		            }
		            if (iDif != 0)
		            {
		                SwapPositions(buttonList[i].GetComponent<UISprite>(), buttonList[i + iDif].GetComponent<UISprite>());

		                GameObject tempButtonHolder = buttonList[i];
		                buttonList[i] = buttonList[i + iDif];
		                buttonList[i + iDif] = tempButtonHolder;

		                changed = true;
		            }
		        }
		    } while (changed);
		}

		protected override void ViewDidHide()
		{
			base.ViewDidHide();

			// Clears IsVisible for hides that do not go through TweenFinished.
			IsVisible = false;
		}

		public void DoHideAnimation(float duration)
		{
			if (tweenPosition != null)
			{
				tweenPosition.duration = duration;
				// Play(false) runs the tween backwards, from the on-screen position to the
				// off-screen one and from visible alpha back to the start value.
				tweenPosition.Play(false);
			}
			
			if (tweenAlpha != null)
			{
				tweenAlpha.duration = duration;
				tweenAlpha.Play(false);
			}
		}
		
		public void DoShowAnimation(float duration)
		{
			if (tweenPosition != null)
			{
				tweenPosition.duration = duration;
				// Play(true) slides the container in from the left and fades the dark background
				// in.
				tweenPosition.Play(true);
			}
			
			if (tweenAlpha != null)
			{
				tweenAlpha.duration = duration;
				tweenAlpha.Play(true);
			}
		}
		
		protected override void ViewDidLoad()
		{
			tweenPosition = AnimationContainer.GetComponent<TweenPosition>();
			tweenAlpha = DarkBg.GetComponent<TweenAlpha>();
			
			// The start position is 1.5 screen widths off to the left so the menu is fully out of
			// view. Both ends sit one status bar height below the top, matching ChangeSize.
			tweenPosition.from = new Vector3(-UIMasterController.Instance.RootViewHolder.fullScreenWidget.width * 1.5f, -storedPanelInfoParameter.statusBarRegion.Height);
			tweenPosition.to = new Vector3(0, -storedPanelInfoParameter.statusBarRegion.Height);

			// The tweens are set up before the base load; the button order is built after it.
			base.ViewDidLoad();
			UpdateMenuItems(false);

			// Ten matches the size of the buttonList built by UpdateMenuItems, which this loop
			// indexes without bounds checks.
			int initialLength = 10;

			initialTopAnchors = new int[initialLength];
			initialBottomAnchors = new int[initialLength];

			for (int x = 0; x < buttonList.Length; x++) 
			{
				initialTopAnchors[x] = buttonList[x].GetComponent<UISprite>().topAnchor.absolute;
				initialBottomAnchors[x] = buttonList[x].GetComponent<UISprite>().bottomAnchor.absolute;
			}
		}

		protected override void ViewDidShow()
		{
			base.ViewDidShow();
			
			ViewShouldHide = false;
			IsVisible = true;
			// Re-arms the button actions for the new showing.
			buttonWasPressed = false;

			DoShowAnimation(MENU_DEFAULT_ANIM_DURATION);
			
			//Set current city name
			TaldeVex.Domain.Model.City currentCity = ComRepository.GetCityPickerComInstance().GetCurrentCity();
			// With a current city the label reads the localized text followed by " [" + the city's
			// display name + "]"; otherwise it shows the localized text alone.
			if(currentCity != null){
				LocateLabel.text = LocalizationCenter.Localize("#MenuScreenLocate") + " [" + currentCity.DisplayName+ "]";
			}else{
				LocateLabel.text = LocalizationCenter.Localize("#MenuScreenLocate");
			}
			
			NavBarViewController navBarController = UIContentPanelController.Instance.GetHeaderBar() as NavBarViewController;
			// The burger button is hidden while the menu is open; HideMenu shows it again.
			navBarController.ShowButtons(false, "BurgerButton");
		}
		#endregion

		#region Appeareance
		protected override void OnAppReskin(UIPalette basePalette){
			
			// The cast assumes the app always reskins with an ElvatorPalette.
			ElvatorPalette palette = (ElvatorPalette)basePalette;
			
			// Background 
			MenuBg.color = palette.navigationBackground;
			
			// close button
			CloseIcon.color = palette.deepBackground;
			// Goodies and Scan icons take their own hues; every other menu icon uses
			// palette.keyHue.
			ElvatorColors.TintButton(CloseBotton, palette.deepBackground);

			// goodies button
			ElvatorColors.TintLabelledButton(GoodiesButton.GetComponent<UIButton>(), 
											palette.navigationBackground, 
											GoodiesLabel, 
											palette.deepBackground, 
											GoodiesIcon, 
											palette.goodiesHue);

			// scan button
			ElvatorColors.TintLabelledButton(ScanButton.GetComponent<UIButton>(), 
											palette.navigationBackground,
											ScanLabel,
											palette.deepBackground, 
											ScanIcon, 
											palette.scanHue);

			// select cinema button
			ElvatorColors.TintLabelledButton(SelectCinemaButton.GetComponent<UIButton>(), 
											palette.navigationBackground,
											SelectCinemaLabel, //Label
											palette.deepBackground, 
											SelectCinemaIcon, 
											palette.keyHue);

			// visit site button
			ElvatorColors.TintLabelledButton(VisitSiteButton.GetComponent<UIButton>(), 
											palette.navigationBackground,
											VisitSiteLabel,
											palette.deepBackground, 
											VisitSiteIcon, 
											palette.keyHue);
			
			// settings button
			ElvatorColors.TintLabelledButton(SettingsButton.GetComponent<UIButton>(), 
											palette.navigationBackground,
											SettingsLabel,
											palette.deepBackground, 
											SettingsIcon, 
											palette.keyHue);
			
			// about elvator button
			ElvatorColors.TintLabelledButton(AboutElvatorButton.GetComponent<UIButton>(), 
											palette.navigationBackground,
											AboutElvatorLabel,
											palette.deepBackground, 
											AboutElvatorIcon, 
											palette.keyHue);
			
			// screen button
			ElvatorColors.TintLabelledButton(ScreenButton.GetComponent<UIButton>(), 
											palette.navigationBackground,
											ScreenLabel,
											palette.deepBackground, 
											ScreenIcon, 
											palette.keyHue);
			
			// feedback button
			ElvatorColors.TintLabelledButton(FeedbackButton.GetComponent<UIButton>(), 
											palette.navigationBackground, 
											FeedbackLabel, 
											palette.deepBackground, 
											FeedbackIcon, 
											palette.keyHue);
			
			//movies button
			ElvatorColors.TintLabelledButton(MoviesButton.GetComponent<UIButton>(), 
											palette.navigationBackground, 
											MoviesLabel, 
											palette.deepBackground, 
											MoviesIcon, 
											palette.keyHue);
			
			// locate button
			ElvatorColors.TintLabelledButton(LocateButton.GetComponent<UIButton>(), 
											palette.navigationBackground, 
											LocateLabel, 
											palette.deepBackground, 
											LocateIcon, 
											palette.keyHue);
			
			UILabel[] labels = ViewInstafab.View.GetComponentsInChildren<UILabel>(true);
			
			VisitSiteLabel.text = palette.visitSiteLabel;
			// Also feeds VisitSitePressed, which uses this URL for analytics, the availability
			// check and the web view.
			visitSiteURL = palette.visitSiteURL;
		}
		
		protected override void OnDestroy()
		{
		    // Balances the observer added in Init.
		    NotificationCenter.RemoveObserver (OnConfigValuesChanged, typeof(Elvator.Services.ElvatorNotification.OnConfigValuesChanged));
		    base.OnDestroy();
		}
		#endregion

		/// <summary>
		/// Reacts only when one of the About, Locate or Movies visibility keys changed, then
		/// rebuilds the menu with recorded offsets restored. The rebuild goes through the UI thread
		/// marshaller because it changes Unity objects.
		/// </summary>
		public void OnConfigValuesChanged(Notification notification) {
			Elvator.Services.ElvatorNotification.OnConfigValuesChanged notif = notification as Elvator.Services.ElvatorNotification.OnConfigValuesChanged;
			
			var changedValues = notif.changedConfigValues;
			
			//If I see the values that I'm interested in
			if(changedValues.ContainsKey("CoreController.ShowAboutMenu") || 
				changedValues.ContainsKey("CoreController.ShowLocateMenu") || 
				changedValues.ContainsKey("CoreController.ShowMoviesButton"))
			{			
				ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("OnConfigValueChangedMenu", () => {
					
					UpdateMenuItems(true);
					
				}), false);
				
			}
		}
	}
}
