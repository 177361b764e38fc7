using System;
using UnityEngine;

using JaldaTor.Control;
using MisaTro.Services;

using Elvator.UI.Master;
using Elvator.UI.TabMenu;
using static Elvator.Services.ElvatorNotification;

namespace Elvator.UI.UnityWebView
{
    /// <summary>
    /// In-app web page on the nav stack (UniWebView). A tabbed page base (the Movies tab) keeps the
    /// tab menu and goes back to the New section; any other page pops itself. Messages the page
    /// sends (uniwebview://...) and JavaScript results are posted as JavaScriptEvalResults.
    /// </summary>
    public class WebViewController : UIViewControllerDynamic, INavBarStackable, IHeaderBar
    {
        protected UniWebView _webView;
        protected string target;
        protected bool tabbedPageBase;

        [NonSerialized]
        public bool WebviewHidden = true;

        public bool BackEnabled { get; set; }

        #region INavBar Implementation
        public string NavBarTitle { get { return string.Empty; } }
        public UINavStackController NavController { get; set; }
        public void OnPush() { }
        public void OnPop() { }
        public bool HideNavBarOnShow { get { return false; } }
        #endregion

        public bool IsActiveAndShowing
        {
            get { return IsViewLoaded && ViewInstafab.View.IsShowing && null != _webView; }
        }

        public void UpdateWebView(string target, bool tabbedPageBase)
        {
            this.target = target;
            this.tabbedPageBase = tabbedPageBase;
            if (_webView)
            {
                _webView.url = PageUrl();
                _webView.Load();
            }
        }

        protected virtual string PageUrl()
        {
            return target;
        }

        #region View lifecycle
        protected override void ViewDidLoad()
        {
            _webView = gameObject.AddComponent<UniWebView>();
            _webView.OnReceivedMessage += OnReceivedMessage;
            _webView.OnLoadComplete += OnLoadComplete;
            _webView.OnWebViewShouldClose += OnWebViewShouldClose;
            _webView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
            _webView.OnReceivedKeyCode += OnReceivedKeyCode;
            _webView.SetShowSpinnerWhenLoading(false);
            _webView.zoomEnable = false;
            _webView.backButtonEnable = false;
            BackEnabled = true;
            _webView.url = PageUrl();
            _webView.Load();

            base.ViewDidLoad();
        }

        protected override void ViewDidShow()
        {
            UIMasterController.Instance.HidePopup();
            UIContentPanelController.Instance.ShowTabMenu(tabbedPageBase);
            if (null != _webView)
            {
                WebviewHidden = false;
                _webView.Show();
                NotificationCenter.PostNotification(new WebViewActivation() { Loaded = true, Showing = true });
            }
            base.ViewDidShow();
        }

        protected override void ViewDidHide()
        {
            if (null != _webView)
            {
                WebviewHidden = true;
                _webView.Hide();
            }
            NotificationCenter.PostNotification(new WebViewActivation() { Loaded = true, Showing = false });
            UIContentPanelController.Instance.ShowTabMenu(true);
            base.ViewDidHide();
        }
        #endregion

        public bool EvalJavaScript(string javascript)
        {
            if (!IsActiveAndShowing || string.IsNullOrEmpty(javascript)) return false;
            _webView.EvaluatingJavaScript(javascript);
            return true;
        }

        public void GoBack()
        {
            if (WebviewHidden || !BackEnabled) return;

            if (tabbedPageBase)
            {
                ((TabMenuController)UIControllerLibrary.Instance.TabMenu.Controller).GoToSection(TabMenuController.ButtonsName.New);
            }
            else if (NavController != null)
            {
                NavController.Pop();
            }
        }

        #region UniWebView events
        protected virtual void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
        {
            string raw = message.rawMessage ?? string.Empty;
            int query = raw.IndexOf('?');
            NotificationCenter.PostNotification(new JavaScriptEvalResults() { Results = query < 0 ? raw : raw.Substring(query + 1) });
        }

        protected virtual void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
        {
            if (success)
            {
                NotificationCenter.PostNotification(new WebViewActivation() { Loaded = true, Showing = !WebviewHidden });
            }
            else
            {
                MisaTro.Services.Debug.LogWarning("Web view failed to load " + target + ": " + errorMessage, MisaTro.Services.Debug.LogTag.Untagged);
                if (NavController != null && !tabbedPageBase) NavController.Pop();
                UIMasterController.Instance.ShowPopup(
                    LocalizationCenter.Localize("#FailureToLoadWebViewTitle"),
                    LocalizationCenter.Localize("#FailureToLoadWebViewBody"),
                    null,
                    LocalizationCenter.Localize("#PopupGenericOkButton"));
            }
            RaiseChangedStateEvent(viewState.loaded);
        }

        bool OnWebViewShouldClose(UniWebView webView)
        {
            GoBack();
            return webView == _webView;
        }

        void OnEvalJavaScriptFinished(UniWebView webView, string result)
        {
            NotificationCenter.PostNotification(new JavaScriptEvalResults() { Results = result });
        }

        void OnReceivedKeyCode(UniWebView webView, int keyCode)
        {
            if (keyCode == 4)
            {
                GoBack();
                NotificationCenter.PostNotification(new WebViewAndroidBackPressed());
            }
        }
        #endregion
    }
}
