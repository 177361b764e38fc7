/*
 * Hosts a UniWebView inside a dynamic view controller that sits on the nav-bar stack. ViewDidLoad
 * creates the web view component, wires its events and loads the URL held in target. ViewDidShow
 * hides the tab menu and shows the page, while ViewDidHide, GoBack, a close request and a failed
 * load hide the page or tear it down through UnloadWebView. Each show, hide and unload posts a
 * WebViewActivation notification carrying Loaded and Showing flags. SetInsets reserves pixel space
 * for the status, header and tab bars. OnAppReskin switches between two default page names, and a
 * mismatch between the required and loaded names triggers a hide step in ShowWebView.
 */
#define LOG_DEBUG

using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using TaldeVex.Core.Controller;

using JaldaTor.Control;

using MisaTro.Services;
using Debug = UnityEngine.Debug;

using Elvator.UI.Master;

using static Elvator.Services.ElvatorNotification;

using Elvator.UI.NavBar;
using Elvator.UI.TabMenu;
using Elvator.UI.UnityWebView;

namespace Elvator.UI.VisitSite {

    public class VisitSiteWebViewController : UIViewControllerDynamic, INavBarStackable, IHeaderBar
    {
        /// <summary>
        /// OnAppReskin selects the _cm page while cinemode is active and the plain page otherwise.
        /// </summary>
        private const string DEFAULT_CLIENT_PAGE = "index.html";
        private const string DEFAULT_CLIENT_PAGE_CM = "index_cm.html";

        /// <summary>
        /// Created in LoadWebView and set to null in UnloadWebView; most methods check it before
        /// use.
        /// </summary>
        UniWebView _webView;
        /// <summary>
        /// URL assigned to the web view; written by UpdateWebViewTarget and cleared on unload.
        /// </summary>
        string target;
        bool tabbedPageBase;
        bool updatePageRequired;

        #region INavBar Implementation

        public string NavBarTitle { get { return string.Empty; } }

        public UINavStackController NavController { get; set; }

        public void OnPush( )
        {
       
        }

        public void OnPop( )
        {
        }

        public bool HideNavBarOnShow { get { return false; } }

        #endregion

        #region Essential Dynamic Controller functions (Init, OnSetViewParameter, ViewDidLoad, ViewDidShow, ViewPreHide, ViewDidHide)

        /// <summary>
        /// Reads the Android display info before base.Init, so dpiMultiplicator already holds the
        /// screen density at any later SetInsets call. ViewDidLoad may override it on retina iOS.
        /// </summary>
        public override void Init()
        {
          displayInfo.GetInfo();
          dpiMultiplicator = displayInfo.Density;
          Debug.Log(displayInfo.ToString());
          base.Init();

        }

        protected override void ViewDidLoad( )
        {
            if (UniWebViewHelper.RunningOnRetinaIOS())
            {
                // Retina display is running. If you do not want the scale the web page according as dpi, you can set a multiplicator to 1.f
                dpiMultiplicator = 1.0F;
                // In a retina display, by default you can not have a 2x insets rect to show a scaled webpage.
                // This is a multiplicator that can be set to divide the insets. In a retina display, you should it to 0.5f to fix this behavior.
                retinaMultiplicator = 0.5F;
            }

            // Runs before base.ViewDidLoad, so the web view component exists by the time the base
            // class finishes loading.
            LoadWebView();

            base.ViewDidLoad( );
        }

        protected override void ViewDidShow( )
        {
            UIMasterController.Instance.HidePopup();
            UIContentPanelController.Instance.ShowTabMenu(false);     
            UIContentPanelController.Instance.ShowHeaderBar(true);     

            // Passes false, so the back button and insets are set up as for a fresh show rather
            // than a resume.
            ShowWebView(false);

            base.ViewDidShow( );

            if(IsActiveAndShowing) {
                // Runs three frames later and reapplies the back button and insets. While
                // tabbedPageBase is false, the back button is shown unconditionally.
                DelayedAction.PerformAfterFrames(3, () => {
                    
                    if (!tabbedPageBase) { 
                        ((NavBarViewController)UIMasterController.Instance.Library.NavBar.Controller)
                            .ShowOrHideBackButton(true);
                        Debug.Log("ViewDidShow");
                        SetInsets(true);
                    } else {
                        UpdateBackAndTab();
                    }

                });
            }


        }

        protected override void ViewPreHide( )
        {
            
            base.ViewPreHide( );     
        }

        /// <summary>
        /// Hides the page, which posts Loaded=true, Showing=false, before restoring the tab menu
        /// that ViewDidShow hid.
        /// </summary>
        protected override void ViewDidHide( )
        {
            HideWebView();

            UIContentPanelController.Instance.ShowTabMenu(true);     

            UIContentPanelController.Instance.ShowHeaderBar(true);     

            base.ViewDidHide( );
            
            

        }


        /// <summary>
        /// The five handlers added here are removed again in UnloadWebView, so any new handler
        /// belongs in both places. The URL loaded is whatever target holds at this moment.
        /// </summary>
        private void LoadWebView()
        {
            _webView = GetComponent<UniWebView>();
            _webView = gameObject.AddComponent<UniWebView>();
            _webView.OnReceivedMessage += OnReceivedMessage;
            _webView.OnLoadComplete += OnLoadComplete;
            _webView.OnWebViewShouldClose += OnWebViewShouldClose;
            _webView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
            _webView.OnReceivedKeyCode += OnReceivedKeyCode;  
            _webView.SetShowSpinnerWhenLoading(false);
            _webView.SetTransparentBackground(true);

            _webView.zoomEnable = false;
            _webView.backButtonEnable = false;

            BackEnabled = true;

            SetInsets(true);
            SetBaseUrl(target);
            _webView.Load();
            

        }

        /// <summary>
        /// Hides the current page only when the URL actually changed, not when the same URL is set
        /// again. It then assigns the URL to the web view without calling Load.
        /// </summary>
        public void UpdateWebViewTarget(string newURL)
        {
            Debug.Log("UpdateWebViewTarget");
            string previousTarget = target;
            target = newURL;


            if (previousTarget != target && _webView != null)
            {
                _webView.Hide();
            }
            
            if (_webView)
            {
                SetBaseUrl(target);
            }
        }

        /// <summary>
        /// CanGoBack returns true, so this shows the back button.
        /// </summary>
        private void UpdateBackAndTab()
        {
                SetInsets(true);
             ((NavBarViewController)UIMasterController.Instance.Library.NavBar.Controller).ShowOrHideBackButton(CanGoBack());
        }

        private void SetBaseUrl(string page)
        {
            Debug.Log("Setting base url: " + page);
            MisaTro.Services.Debug.LogDebug("Setting base url logDebug",MisaTro.Services.Debug.LogTag.Untagged);
            _webView.url = page;
        }
     
        /// <summary>
        /// True only when the view is loaded, its view is showing and the web view component
        /// exists. AddJavaScript and the deferred work in ViewDidShow depend on it.
        /// </summary>
        public bool IsActiveAndShowing {
            get { return IsViewLoaded && (ViewInstafab.View.IsShowing) && null != _webView; }
        }


          /// <summary>
          /// Returns false without touching the web view when it is not active and showing, or when
          /// the script is null or empty.
          /// </summary>
          bool AddJavaScript( string javascript) {
            if( IsActiveAndShowing && !string.IsNullOrEmpty( javascript) ) {
                Debug.Log("EvaluatingJavaScript: " + javascript);
                _webView.AddJavaScript(javascript);
                return true;
            } else {
                Debug.Log("AddJavaScript: + failed: " + javascript + " " + IsActiveAndShowing);
                return false;
            }
        }
      

        /// <summary>
        /// Listeners see two notifications in order: HideWebView posts Loaded=true, Showing=false.
        /// After the component is destroyed, the state is cleared, the nav stack is popped and the
        /// view is unloaded, a second notification posts Loaded=false, Showing=false, followed by
        /// the unloaded state event.
        /// </summary>
        private void UnloadWebView() {
            HideWebView();
            Destroy(_webView);
            _webView.OnReceivedMessage -= OnReceivedMessage;
            _webView.OnLoadComplete -= OnLoadComplete;
            _webView.OnWebViewShouldClose -= OnWebViewShouldClose;
            _webView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;
            _webView.OnReceivedKeyCode -= OnReceivedKeyCode;  
            

            Debug.Log("Unload web view");

            _webView = null;
            target = null;
            IsViewLoadedCompletely = false;
            ((NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller).Stack.Pop();
            UnloadView();
            WebViewActivation ev = new WebViewActivation();
            ev.Loaded = false;
            ev.Showing = false;
            NotificationCenter.PostNotification(ev);


            RaiseChangedStateEvent(viewState.unloaded);
        }

        /// <summary>
        /// When a web view exists, sets WebviewHidden so GoBack ignores back presses. The
        /// notification is posted even when no web view exists.
        /// </summary>
        private void HideWebView() {
            if (null != _webView) {
                WebviewHidden = true;
                _webView.Hide();
            }

            WebViewActivation ev = new WebViewActivation();
            ev.Loaded = true;
            ev.Showing = false;
            NotificationCenter.PostNotification(ev);
        }
        /// <summary>
        /// Not serialized by Unity, so it starts true on each instance; only ShowWebView sets it to
        /// false.
        /// </summary>
        [NonSerialized]
        public bool WebviewHidden = true;
        /// <summary>
        /// Does nothing unless the web view exists and the view is visible. afterPause is true when
        /// resuming from OnApplicationPause and skips the back-button and inset setup. In both
        /// cases the page name is recorded through OpenWebPage before Show, followed by a
        /// Loaded=true, Showing=true notification.
        /// </summary>
        private void ShowWebView(bool afterPause) {
            if(null != _webView && IsViewVisible) {
                WebviewHidden = false;
                // A reskin that changed the required page leaves it unequal to the loaded one, so
                // the page is hidden first and OpenWebPage records the new name.
                if (requiredToBeLoadedDefaultPage != loadedDefaultPage && _webView != null)
                {
                    _webView.Hide();
                    OpenWebPage(target);
                }
                if (!afterPause) {
                    if (!tabbedPageBase) { 
                        ((NavBarViewController)UIMasterController.Instance.Library.NavBar.Controller)
                            .ShowOrHideBackButton(true);
                        Debug.Log("ShowWebView");
                        SetInsets(true);
                    } else {
                       SetInsets(true);
                    }
                }
                OpenWebPage(target);
                updatePageRequired = false;

                _webView.Show();
                NotificationCenter.PostNotification(new WebViewActivation() { Loaded=true, Showing = true });
            }
        }

        /// <summary>
        /// Only records the current defaultPage as loaded. A null or empty target returns early,
        /// leaving the required and loaded names unequal, so the next show repeats the hide step.
        /// </summary>
        private void OpenWebPage(string target) {
            if (string.IsNullOrEmpty(target)) {
                return;
            }
            loadedDefaultPage = defaultPage;
        }


        private bool IsIPad2()
        {
            return false;
        }
        #endregion

        #region Default Page handling

        /// <summary>
        /// defaultPage is the page for the current skin, requiredToBeLoadedDefaultPage follows it
        /// on reskin, and loadedDefaultPage is updated by OpenWebPage. All three start equal, so no
        /// hide step runs until a reskin changes the page.
        /// </summary>
        string defaultPage = DEFAULT_CLIENT_PAGE;
        private string loadedDefaultPage = DEFAULT_CLIENT_PAGE;
        private string requiredToBeLoadedDefaultPage = DEFAULT_CLIENT_PAGE;
        #endregion

        /// <summary>
        /// In SetInsets, dpiMultiplicator scales the status bar height and retinaMultiplicator
        /// scales the header and tab bar heights.
        /// </summary>
        float dpiMultiplicator = 1f;
        float retinaMultiplicator = 1f;
        const float statusBarHeightIOS = 20f;
        const float statusBarHeightAndroid = 25f;


        AndroidDisplayInfo displayInfo = new AndroidDisplayInfo();

        #region UI handling: SetInset, Orient, ResizeView, ResizeViewWithAnimation, TabMenu, UIPlacement , landscape etc..

        /// <summary>
        /// Computes pixel insets that keep the page below the status and header bars and above the
        /// tab bar. On Android with density 1.5, top is ceil(1.5 × 25) = 38; with a scaled header
        /// height of 44, the top inset is ceil(38 + 44) = 82.
        /// </summary>
        private void SetInsets(bool tabMenuEnabled) {
            int top = 0;
            if(Application.platform == RuntimePlatform.Android) {
                top = Mathf.CeilToInt(dpiMultiplicator * statusBarHeightAndroid);
            } else if(Application.platform == RuntimePlatform.IPhonePlayer) {
                if(IsIos6Plus()) {
                    top = 23;
                } else {
                    top = Mathf.CeilToInt(dpiMultiplicator * statusBarHeightIOS);
                }
            }
            else {
                // Remaining platforms, the editor among them, take the status bar height from the
                // stored panel parameters, scaled by density and the screen conversion factor.
                top = Mathf.CeilToInt(storedPanelInfoParameter.statusBarRegion.Height * dpiMultiplicator * storedPanelInfoParameter.ScreenConversionMult);
            }
            var headerBarHeight = storedPanelInfoParameter.headerBarRegion.Height * storedPanelInfoParameter.ScreenConversionMult * retinaMultiplicator;
            var tabBarHeight = storedPanelInfoParameter.tabBarRegion.Height * storedPanelInfoParameter.ScreenConversionMult * retinaMultiplicator;
 
            int height = Mathf.CeilToInt(top + headerBarHeight);
            int bottom = 0;
            
            if (IsIPad2()) {
                retinaMultiplicator = 1.2f;
                headerBarHeight = storedPanelInfoParameter.headerBarRegion.Height * storedPanelInfoParameter.ScreenConversionMult * retinaMultiplicator;
                height = Mathf.CeilToInt(top + headerBarHeight);
            }

            

            // Every caller in this controller passes true, so a bottom inset is always reserved:
            // 60 on the matched device model, otherwise the scaled tab bar height rounded up.
            if (tabMenuEnabled) {
                  if(IsIos6Plus()) {
                      bottom = 60;
                  } else {
                      bottom = Mathf.CeilToInt(tabBarHeight);
                  }
            }

            if(_webView) {
                Debug.Log("Setting 150 insets");
                _webView.insets = new UniWebViewEdgeInsets(height,0,bottom,0);
            }
        }
        #endregion

        public bool BackEnabled { get; set; }

        /// <summary>
        /// Ignored while the page is hidden or BackEnabled is false. Otherwise a standalone page
        /// unloads the whole web view, while a tabbed one switches the tab menu to the New section.
        /// </summary>
        public void GoBack()
        {
            if(WebviewHidden) return;

            if(BackEnabled) { 
                UpdateBackAndTab(); 
                if (!tabbedPageBase)
                {
                    UnloadWebView();
                }
                else
                {
                    ((TabMenuController)UIControllerLibrary.Instance.TabMenu.Controller).GoToSection(TabMenuController.ButtonsName.New);
                }
            }
        }

        /// <summary>
        /// An exact, case-sensitive match of the device model against one identifier string; every
        /// other model takes the general branches in SetInsets.
        /// </summary>
        private bool IsIos6Plus() {
            return "iPhone7,1".Equals(ControllerRepository.GetDeviceControllerInstance().GetDeviceModel());
        }

        public bool CanGoBack() {
            return true;
        }
                
        /// <summary>
        /// App has paused/unpaused
        /// </summary>
        /// <param name='paused'>
        /// Whether it went in background (true) or back (false)
        /// </param>
        public void OnApplicationPause(bool paused) {
            // On resume, and only if still active and showing, portrait orientation is requested
            // through a coroutine and ShowWebView(true) reshows the page without redoing the
            // back-button and inset setup.
            if (paused)
            {
                HideWebView();
            }
            else if(IsActiveAndShowing) {
                 StartCoroutine( ScreenSizeMonitor.Instance.SetOrientationToPortrait());

                 ShowWebView(true);
            }

        }

        /// <summary>
        /// Only a change of skin updates requiredToBeLoadedDefaultPage; e.g. turning cinemode on
        /// sets both fields to index_cm.html. If a web view is then active and the names differ,
        /// the page is hidden and the new name is recorded.
        /// </summary>
        protected override void OnAppReskin (UIPalette basePalette)
        {
            if (UIMasterController.Instance.CinemodeActive)
            {
                if (defaultPage != DEFAULT_CLIENT_PAGE_CM)
                {
                    defaultPage = DEFAULT_CLIENT_PAGE_CM;
                    requiredToBeLoadedDefaultPage = defaultPage;
                }
            }
            else
            {
                if (defaultPage != DEFAULT_CLIENT_PAGE)
                {
                    defaultPage = DEFAULT_CLIENT_PAGE;
                    requiredToBeLoadedDefaultPage = defaultPage;
                }
            }
            if (UIMasterController.Instance.IsWebViewActive())
            {
                if (requiredToBeLoadedDefaultPage != loadedDefaultPage && _webView != null)
                {
                    _webView.Hide();
                    OpenWebPage(target);
                }
            }
        }

        private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message) {
        }

        /// <summary>
        /// Whether the view has been loaded completely and not interrupted in the middle
        /// </summary>
        /// <value>
        /// The is view loaded completely.
        /// </value>
        public bool IsViewLoadedCompletely { get; private set; }

        /// <summary>
        /// On success, marks the view as fully loaded, posts a notification and raises the loaded
        /// state. On failure, it tears the web view down (raising the unloaded state), shows a
        /// localized popup and returns early, so loaded is never raised for a failed load.
        /// </summary>
        private void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
            if (success) {
                IsViewLoadedCompletely = true;

                if (!tabbedPageBase)
                {
                    Debug.Log("OnLoadComplete");
                    SetInsets(true);
                }
                NotificationCenter.PostNotification(new WebViewActivation() { Loaded=true, Showing = true });
            } else {
                UnloadWebView();
                UIMasterController.Instance.ShowPopup(
                    LocalizationCenter.Localize("#FailureToLoadWebViewTitle"),
                    LocalizationCenter.Localize("#FailureToLoadWebViewBody"), 
                    null,
                    LocalizationCenter.Localize("#PopupGenericOkButton"));

                Debug.Log("Something wrong in webview loading: " + errorMessage);
                return;
            }

            

            RaiseChangedStateEvent(viewState.loaded);
        }

        /// <summary>
        /// Closes and returns true only for the web view this controller created; any other
        /// instance is left open.
        /// </summary>
        public bool OnWebViewShouldClose(UniWebView webView) {
            if (webView == _webView) {
                UnloadWebView();
                return true;
            }
            return false;
        }



        private void OnEvalJavaScriptFinished(UniWebView webView, string result) {
            Debug.Log("js result: " + result);
        }

        private void OnReceivedKeyCode(UniWebView webView, int keyCode) {
            // 4 is Android's back key code. GoBack runs first, and WebViewAndroidBackPressed is
            // posted whether or not GoBack did anything.
            if (keyCode == 4) {
                Debug.Log("OnReceivedKeyCode HTMLGamesWebService");
                GoBack();
                WebViewAndroidBackPressed ev = new WebViewAndroidBackPressed();
                NotificationCenter.PostNotification(ev);
            }
        }
    }

}
