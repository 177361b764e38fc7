/*
 * Drives the tab bar: each of five sections is paired with a press handler in a key group, the
 * configured TabMenuItems decide which buttons the button set generates, and a press swaps the
 * navigation bar's stack to that section's controller. The controller tracks the section now shown
 * and the one before it, and registers a rule of view states for each so it can judge whether a
 * switch has finished. Size and visibility changes call back into the content panel through a
 * stored change action. ViewDidLoad builds the key group and ViewDidShow binds it to the generated
 * buttons; a config notification rebuilds both on the UI thread.
 */
namespace Elvator.UI.TabMenu
{
    using Elvator.Core;
    using Elvator.UI.Master;
    using Elvator.UI.NavBar;
    using TaldeVex.Core.Controller;
    using TaldeVex.Backend.Com;
    using Elvator.UI.Menu;
    using Elvator.Services;
    using Elvator.UI.Shared;
    using JaldaTor.Control;
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using MisaTro.Services;
    using MisaTro.Tools;

    public class TabMenuController : UIViewControllerDynamic, UIIPositionContentElement, IOverlay
    {
        /// <summary>
        /// Backing stores for ContentHeight and ContentWidth; writing these fields directly skips
        /// the change callback that those setters raise.
        /// </summary>
        [SerializeField]
        private float _TabSizeY;
        [SerializeField]
        private float _TabSizeX;
        /// <summary>
        /// Callback supplied through SetChangeAction and called after a content dimension or
        /// visibility change. It is null until SetChangeAction runs, which the two size setters
        /// check for.
        /// </summary>
        protected UIContentPanelController.ContentDimensionChanged action;
        NavBarViewController NavController;

        /// <summary>
        /// Pairs each section key with its press handler. It is rebuilt from scratch in ViewDidLoad
        /// and UpdateTabMenuButtonsByConfigFile, then iterated to bind the handlers onto the
        /// generated buttons.
        /// </summary>
        GrouKeyReference<UICloneButtonController.ButtonPressed> groupString;
        /// <summary>
        /// Created in Init and destroyed in OnDestroy; ScanButtonPressed uses it to request camera
        /// permission, and the scan view then arrives through ReturnedFromCamera.
        /// </summary>
        ARPermissionScriptableObject ARPermissionCamera;

        public ElvatorPalette.ePaletteColor tabBackGroundColour = ElvatorPalette.ePaletteColor.NAVIGATION_BACKGROUND;

        /// <summary>
        /// The StringValue text of each member is the key registered in groupString, the button
        /// name passed to ButtonSet.SetButtonClicked in GoToSection, and the section name sent to
        /// HollowLogoAnimator, so changing one string changes all three.
        /// </summary>
        public enum ButtonsName
        {
            [StringValue("New")]
            New,
            [StringValue("Movies")]
            Movies,
            [StringValue("Cinimode")]
            Cinimode,
            [StringValue("Scan")]
            Scan,
            [StringValue("Goodies")]
            Goodies,
        }

        [UIOutlet("ButtonSet")]
        public UICloneButtonSet ButtonSet
        {
            get;
            set;
        }

        [UIOutlet("ButtonSetWidget")]
        public UIWidget ButtonSetWidget
        {
            get;
            set;
        }

        [UIOutlet("ContainerWidget")]
        public UIWidget ContainerWidget
        {
            get;
            set;
        }

        [UIOutlet("BackgroundColor")]
        public UISprite BackgroundColor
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

        [UIOutletValue("TabSizeY")]
        public float ContentHeight
        {
            get
            {
                return _TabSizeY;
            }
            set
            {
                // Only a real change is stored and announced. When IsIos6Plus is true the stored
                // height is one more than asked: setting 50 stores 51, so a later set of 51 counts
                // as unchanged and fires nothing, while another set of 50 stores 51 again and
                // fires the action.
                if (_TabSizeY != value)
                {
                    _TabSizeY = value;

                    if (IsIos6Plus())
                    {
                        _TabSizeY ++;
                    }

                    if (action != null)
                    {
                        action();
                    }
                }
            }
        }

        [UIOutletValue("TabSizeX")]
        public float ContentWidth
        {
            get
            {
                return _TabSizeX;
            }
            set
            {
                // Same change guard as ContentHeight, without the device adjustment.
                if (_TabSizeX != value)
                {
                    _TabSizeX = value;

                    if (action != null)
                    {
                        action();
                    }
                }
            }
        }

        protected override void OnAppReskin(UIPalette basePalette)
        {
            // The cast requires the palette to be an ElvatorPalette; any other type throws
            // InvalidCastException. The button set is reskinned before the base handler runs.
            ElvatorPalette elvatorPalette = (ElvatorPalette)basePalette;
            BackgroundColor.color = elvatorPalette.navigationBackground;

            ButtonSet.ForceReskin();

            base.OnAppReskin(basePalette);
        }

        protected override void ViewDidLoad()
        {
            // The key group is built before base.ViewDidLoad, so the handlers exist by the time
            // ViewDidShow binds them. Every section is added here, and Check then receives the
            // configured TabMenuItems.
            groupString = new GrouKeyReference<UICloneButtonController.ButtonPressed>();

            KeyReference<UICloneButtonController.ButtonPressed> NewButton;
            NewButton = groupString.Add(StringAttribute.GetStringValue(ButtonsName.New), delegate() { NewButtonPressed(); });

            KeyReference<UICloneButtonController.ButtonPressed> MoviesButton;
            MoviesButton = groupString.Add(StringAttribute.GetStringValue(ButtonsName.Movies), delegate() { MoviesButtonPressed(); });

            KeyReference<UICloneButtonController.ButtonPressed> CinimodeButton;
            CinimodeButton = groupString.Add(StringAttribute.GetStringValue(ButtonsName.Cinimode), delegate() { CinimodeButtonPressed(); });

            KeyReference<UICloneButtonController.ButtonPressed> ScanButton;
            ScanButton = groupString.Add(StringAttribute.GetStringValue(ButtonsName.Scan), delegate() { ScanButtonPressed(); });

            KeyReference<UICloneButtonController.ButtonPressed> GoodiesButton;
            GoodiesButton = groupString.Add(StringAttribute.GetStringValue(ButtonsName.Goodies), delegate() { GoodiesButtonPressed(); });

            groupString.Check(ControllerRepository.GetConfigControllerInstance().TabMenuItems);

            UIControllerLibrary library = UIControllerLibrary.Instance;
            // Cached once here; every button handler uses this controller's stack, so presses
            // depend on the view having loaded.
            NavController = (NavBarViewController)library.NavBar.Controller;

            base.ViewDidLoad();

            // Registers this controller with the content panel; Init also schedules the same
            // registration through SetupTabMenu.
            UIContentPanelController.Instance.SetTabMenu(this);

            // Exactly one gradient stays active: the alternate one only when the configured header
            // type is exactly "CHINA", and the default one for every other value, including null.
            if (ControllerRepository.GetConfigControllerInstance().NavBarHeaderType == "CHINA")
            {
                BackgroundGradient.gameObject.SetActive(false);
                BackgroundGradientChina.gameObject.SetActive(true);
            }
            else
            {
                BackgroundGradient.gameObject.SetActive(true);
                BackgroundGradientChina.gameObject.SetActive(false);
            }
        }

        void SetupTabMenu()
        {
            UIContentPanelController.Instance.SetTabMenu(this);
        }

        public override void Init()
        {
            ARPermissionCamera = ScriptableObject.CreateInstance<ARPermissionScriptableObject>();

            // The observer is removed in OnDestroy with the same handler and notification type, so
            // both places must change together.
            NotificationCenter.AddObserver(OnConfigValuesChanged, typeof(Elvator.Services.ElvatorNotification.OnConfigValuesChanged));

            // Invoke calls SetupTabMenu by name after 0.01 seconds, so renaming that method breaks
            // the call without any compile error.
            Invoke("SetupTabMenu", 0.01f);

            base.Init();
        }

        /// <summary>
        /// Overrides the base resize handling with nothing, so a PanelInfoParameter change has no
        /// effect here; layout arrives instead through SetLayerRect and SetContentRect.
        /// </summary>
        protected override void ChangeSize(PanelInfoParameter parameter)
        {
        }

        public void SetupForContentPanel()
        {
            // Like SetLayerRect and SetContentRect, this does nothing before the view has loaded.
            if (!IsViewLoaded)
            {
                return;
            }

            // A panel is switched to ConstrainButDontClip only when it has no clipping; any
            // clipping mode already chosen is kept.
            if (ContentPanel.clipping == UIDrawCall.Clipping.None)
                ContentPanel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
        }

        public void SetLayerRect(float x, float y, float width, float height)
        {
            if (!IsViewLoaded)
                return;

            ContentPanel.SetRect(x, y, width, height);
        }

        public void SetContentRect(float x, float y, float width, float height)
        {
            if (!IsViewLoaded)
                return;

            // The button area and all three backgrounds share one rect, and the buttons are then
            // repositioned to fit it.
            ButtonSetWidget.SetRect(x, y, width, height);
            BackgroundColor.SetRect(x, y, width, height);
            BackgroundGradient.SetRect(x, y, width, height);
            BackgroundGradientChina.SetRect(x, y, width, height);

            ButtonSet.RepositionButtons();
        }

        public void SetChangeAction(UIContentPanelController.ContentDimensionChanged changeAction)
        {
            // Only one callback is kept, so a later call replaces the earlier one.
            action = changeAction;
        }

        public bool IsVisible
        {
            get
            {
                // Returns false when the instantiated view or its game object is missing;
                // otherwise it returns the object's own activeSelf flag, not its
                // active-in-hierarchy state.
                if ((ViewInstafab == null) || (ViewInstafab.View == null) || (ViewInstafab.View.gameObject == null))
                {
                    return false;
                }

                return ViewInstafab.View.gameObject.activeSelf;
            }
            set
            {
                // Nothing happens when the value is unchanged or the view is missing; otherwise
                // the object is toggled and the change action is called.
                if (IsVisible != value)
                {
                    if ((ViewInstafab == null) || (ViewInstafab.View == null) || (ViewInstafab.View.gameObject == null))
                    {
                        return;
                    }

                    ViewInstafab.View.gameObject.SetActive(value);
                    action();
                }
            }
        }

        protected override void OnDestroy()
        {
            // Undoes Init: it unregisters the config observer and destroys the permission object
            // created there.
            NotificationCenter.RemoveObserver(OnConfigValuesChanged, typeof(Elvator.Services.ElvatorNotification.OnConfigValuesChanged));
            Destroy(ARPermissionCamera);
            base.OnDestroy();
        }

        /// <summary>
        /// Maps each controller shown by a tab to the view states it must reach when on and when
        /// off. Entries are added once and are not removed in this class.
        /// </summary>
        protected Dictionary<object, UIViewControllerStateRule> viewElements = new Dictionary<object, UIViewControllerStateRule>();

        void AddViewElement(object element, JaldaTor.Control.UIViewController.viewState[] onRule, JaldaTor.Control.UIViewController.viewState[] offRule)
        {
            // A second call for an element that is already registered keeps its first rules and
            // does not subscribe the handler again. The element must be a UIViewController,
            // because it is cast before subscribing.
            if (!viewElements.ContainsKey(element))
            {
                UIViewController controller = (UIViewController)element;
                controller.OnChangedViewState += OnChangedViewStatedHandler;

                UIViewControllerStateRule stateRule = new UIViewControllerStateRule(onRule, offRule);
                viewElements.Add(element, stateRule);
            }
        }

        /// <summary>
        /// The section shown before the current one; ISReadyToSelectNewTab checks that it has gone
        /// off while the current one has come on.
        /// </summary>
        INavBarStackable lastElementShowed;
        INavBarStackable currentElementShowed;

        void StoreCurrentElement(INavBarStackable newElement, JaldaTor.Control.UIViewController.viewState[] onRule, JaldaTor.Control.UIViewController.viewState[] offRule)
        {
            // The new element is registered before the old current one is hidden, and that old
            // element then becomes the last one shown.
            AddViewElement(newElement, onRule, offRule);

            if (currentElementShowed != null)
            {
                currentElementShowed.HideView();
            }

            lastElementShowed = currentElementShowed;
            currentElementShowed = newElement;
        }

        public void OnChangedViewStatedHandler(UIViewController controller, UIViewController.viewState state)
        {
            // The lookup throws KeyNotFoundException for an unregistered controller; only
            // controllers registered through AddViewElement have this handler subscribed.
            UIViewControllerStateRule stateRule = viewElements[controller];
            stateRule.AddCurrentRule(state);
        }

        public bool ISReadyToSelectNewTab()
        {
            NavBarViewController navBar = (NavBarViewController)UIMasterController.Instance.Library.NavBar.Controller;

            // Selection is refused while the nav bar's active stackable is an overlay.
            if (navBar != null && navBar.GetActiveStackable() as IOverlay != null)
            {
                return false;
            }

            // With no current element or no previous element there is nothing to wait for, so
            // selection is allowed. Otherwise the current rule must report its on states reached
            // and the previous rule its off states.
            if (currentElementShowed == null)
            {
                return true;
            }

            if (lastElementShowed == null)
            {
                return true;
            }

            UIViewControllerStateRule actual = viewElements[currentElementShowed];
            UIViewControllerStateRule old = viewElements[lastElementShowed];

            bool currentIsReady = actual.IsCurrentStatesReady();
            bool lastIsReady = old.IsCurrentStatesOff();

            if (currentIsReady && lastIsReady)
            {
                return true;
            }
            return false;
        }

        public void Startup()
        {
            // Clicks the first generated button, so ViewDidShow must already have generated at
            // least one.
            ButtonSet.buttons[0].SetButtonClicked();
        }

        public void GoToSection(TabMenuController.ButtonsName key)
        {
            // Selects a tab as if it had been pressed, but is ignored while the previous switch is
            // unfinished.
            if (!CheckPreviousActionCompleted())
            {
                return;
            }

            string nameButton = StringAttribute.GetStringValue(key);
            ButtonSet.SetButtonClicked(nameButton);
        }

        void NewButtonPressed()
        {
            if (!CheckPreviousActionCompleted())
            {
                return;
            }

            // New, Cinimode and Goodies follow one pattern: clear the stack and push the section's
            // controller, record it with the on rule showed and the off rule hided, then send the
            // section name to the logo animator.
            INavBarStackable controller = (INavBarStackable)UIControllerLibrary.Instance.Home.Controller;
            NavController.Stack.ClearAndPush(controller);

            StoreCurrentElement(
                                    controller,
                                    new JaldaTor.Control.UIViewController.viewState[]{JaldaTor.Control.UIViewController.viewState.showed},
                                    new JaldaTor.Control.UIViewController.viewState[]{JaldaTor.Control.UIViewController.viewState.hided}
                                );

            string nameButton = StringAttribute.GetStringValue(ButtonsName.New);
          
            NavController.HollowLogoAnimator.OnSectionChanged(nameButton);
        }

        void MoviesButtonPressed()
        {
            if (!CheckPreviousActionCompleted())
            {
                return;
            }

            // Movies pushes nothing itself: the stack is cleared, and GoToWebView returns the
            // stackable for the movie content URL.
            NavController.Stack.Clear();

            string webLink = ComRepository.GetPlayerComInstance().GetMovieContentUrl();
            INavBarStackable controllerMovie = UIMasterController.Instance.GoToWebView(webLink, true);

            // The on rule here requires both showed and loaded, so this tab counts as ready only
            // after both states are reached.
            StoreCurrentElement(
                                    controllerMovie,
                                    new JaldaTor.Control.UIViewController.viewState[]{JaldaTor.Control.UIViewController.viewState.showed,JaldaTor.Control.UIViewController.viewState.loaded},
                                    new JaldaTor.Control.UIViewController.viewState[]{JaldaTor.Control.UIViewController.viewState.hided}
                                );

            string nameButton = StringAttribute.GetStringValue(ButtonsName.Movies);
            
            NavController.HollowLogoAnimator.OnSectionChanged(nameButton);
        }

        void CinimodeButtonPressed()
        {
            if (!CheckPreviousActionCompleted())
            {
                return;
            }

            INavBarStackable controller = (INavBarStackable)UIControllerLibrary.Instance.Cinemode.Controller;
            NavController.Stack.ClearAndPush(controller);

            StoreCurrentElement(
                                    controller,
                                    new JaldaTor.Control.UIViewController.viewState[]{JaldaTor.Control.UIViewController.viewState.showed},
                                    new JaldaTor.Control.UIViewController.viewState[]{JaldaTor.Control.UIViewController.viewState.hided}
            );

           string nameButton = StringAttribute.GetStringValue(ButtonsName.Cinimode);
            NavController.HollowLogoAnimator.OnSectionChanged(nameButton);
        }

        void ScanButtonPressed()
        {
            if (!CheckPreviousActionCompleted())
            {
                return;
            }


            // Scan is asynchronous: the element is recorded only when the permission request calls
            // ReturnedFromCamera, but the section name goes to the logo animator right away.
            ARPermissionCamera.AskForCameraPermissionVuforia(true, ReturnedFromCamera);

           string nameButton = StringAttribute.GetStringValue(ButtonsName.Scan);
            NavController.HollowLogoAnimator.OnSectionChanged(nameButton);
        }

        void ReturnedFromCamera(INavBarStackable element)
        {
            // Both rules add unwait alongside showed or hided.
            StoreCurrentElement(element,
                                    new JaldaTor.Control.UIViewController.viewState[]{JaldaTor.Control.UIViewController.viewState.showed,JaldaTor.Control.UIViewController.viewState.unwait},
                                    new JaldaTor.Control.UIViewController.viewState[]{JaldaTor.Control.UIViewController.viewState.hided,JaldaTor.Control.UIViewController.viewState.unwait});
        }

        void GoodiesButtonPressed()
        {
            if (!CheckPreviousActionCompleted())
            {
                return;
            }

            INavBarStackable controller = (INavBarStackable)UIControllerLibrary.Instance.Goodies.Controller;
            NavController.Stack.ClearAndPush(controller);

            StoreCurrentElement(
                                    controller,
                                    new JaldaTor.Control.UIViewController.viewState[]{JaldaTor.Control.UIViewController.viewState.showed},
                                    new JaldaTor.Control.UIViewController.viewState[]{JaldaTor.Control.UIViewController.viewState.hided}
                                );

           string nameButton = StringAttribute.GetStringValue(ButtonsName.Goodies);
            NavController.HollowLogoAnimator.OnSectionChanged(nameButton);
        }

        bool CheckPreviousActionCompleted()
        {
            // Blocks a new press only while the current element is neither visible nor completely
            // loaded. Example: hidden and still loading gives false; visible but loading, or
            // hidden but loaded, gives true; no current element gives true.
            if ((currentElementShowed != null) && (!currentElementShowed.IsViewVisible) && (!currentElementShowed.IsViewLoadedCompletely))
            {
                return false;
            }

            return true;
        }

        protected override void ViewDidShow()
        {
            ButtonSet.gameObject.SetActive(true);
            // Buttons are generated from the configured TabMenuItems, and then each key in the
            // group gets its handler. Only entries whose active flag is set also receive the
            // check-state list of native, spinner, tabMenu and navBarStack.
            ButtonSet.GenerateButtons(ControllerRepository.GetConfigControllerInstance().TabMenuItems);

            foreach (var keyReference in groupString.tRefrenceList)
            {
                ButtonSet.SetButtonAction(keyReference.key, keyReference.GetReferences());

                if (keyReference.active)
                {
                    ButtonSet.SetButtonAction(keyReference.key, keyReference.GetReferences());
                    ButtonSet.SetCheckStateList(keyReference.key, new UICloneButtonController.buttonCheckState[] { UICloneButtonController.buttonCheckState.native,
                                                                                 UICloneButtonController.buttonCheckState.spinner,
                                                                                 UICloneButtonController.buttonCheckState.tabMenu,
                                                                                 UICloneButtonController.buttonCheckState.navBarStack});
                }
            }

            base.ViewDidShow();
        }

        public void OnConfigValuesChanged(MisaTro.Services.Notification notification)
        {
            Elvator.Services.ElvatorNotification.OnConfigValuesChanged onConfigValuesChanged = (Elvator.Services.ElvatorNotification.OnConfigValuesChanged)notification;
            ConcurrentDictionary<string, string> changedConfigValues = onConfigValuesChanged.changedConfigValues;

            // Only a change to the Settings.TabMenu.Items key triggers a rebuild, which is queued
            // on the UI thread because it recreates buttons.
            if (changedConfigValues.ContainsKey("Settings.TabMenu.Items"))
            {
                ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction(
                    "UpdateTabMenuButtonsByConfigFile",() => { UpdateTabMenuButtonsByConfigFile(); }), false);
            }
        }

        public void UpdateTabMenuButtonsByConfigFile()
        {
            // Repeats the key-group setup from ViewDidLoad and the binding from ViewDidShow. Old
            // buttons are cleared first and a fresh group replaces the old one, so no earlier
            // handlers carry over. When ButtonSet is null, only the group is rebuilt.
            if (ButtonSet != null)
            {
                ButtonSet.ClearButtons();
            }

            groupString = new GrouKeyReference<UICloneButtonController.ButtonPressed>();

            KeyReference<UICloneButtonController.ButtonPressed> NewButton;
            NewButton = groupString.Add(StringAttribute.GetStringValue(ButtonsName.New), delegate() { NewButtonPressed(); });

            KeyReference<UICloneButtonController.ButtonPressed> MoviesButton;
            MoviesButton = groupString.Add(StringAttribute.GetStringValue(ButtonsName.Movies), delegate() { MoviesButtonPressed(); });

            KeyReference<UICloneButtonController.ButtonPressed> CinimodeButton;
            CinimodeButton = groupString.Add(StringAttribute.GetStringValue(ButtonsName.Cinimode), delegate() { CinimodeButtonPressed(); });

            KeyReference<UICloneButtonController.ButtonPressed> ScanButton;
            ScanButton = groupString.Add(StringAttribute.GetStringValue(ButtonsName.Scan), delegate() { ScanButtonPressed(); });

            KeyReference<UICloneButtonController.ButtonPressed> GoodiesButton;
            GoodiesButton = groupString.Add(StringAttribute.GetStringValue(ButtonsName.Goodies), delegate() { GoodiesButtonPressed(); });

            groupString.Check(ControllerRepository.GetConfigControllerInstance().TabMenuItems);

            if (ButtonSet != null)
            {
                ButtonSet.GenerateButtons(ControllerRepository.GetConfigControllerInstance().TabMenuItems);

                foreach (var keyReference in groupString.tRefrenceList)
                {
                    ButtonSet.SetButtonAction(keyReference.key, keyReference.GetReferences());

                    if (keyReference.active)
                    {
                        ButtonSet.SetButtonAction(keyReference.key, keyReference.GetReferences());
                        ButtonSet.SetCheckStateList(keyReference.key, new UICloneButtonController.buttonCheckState[] { UICloneButtonController.buttonCheckState.native,
                            UICloneButtonController.buttonCheckState.spinner,
                            UICloneButtonController.buttonCheckState.tabMenu,
                            UICloneButtonController.buttonCheckState.navBarStack});
                    }
                }
            }
        }

        private bool IsIos6Plus()
        {
            // Returns true only when the device model string equals "iPhone7,1" exactly; any other
            // model, including null, gives false.
            if ("iPhone7,1".Equals(ControllerRepository.GetDeviceControllerInstance().GetDeviceModel()))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

}
