/*
 * Shows a screen that offers two choices: locate the user by GPS, or enter a city manually.
 * Results go out only through three delegate properties, which the caller must set before either
 * button is pressed. The locate path shows a spinner, requests a GPS fix asynchronously, hides the
 * spinner in the completion handler, and sends LOCATION_FOUND to OnLocateSucceeded and any other
 * status to OnLocateFailed. ShouldShowTitle and ShouldShowChevron are read in ViewDidShow, so they
 * must be set before the view is shown. Reskinning tints both buttons and the page dots from the
 * palette.
 */
using System;
using UnityEngine;
using Elvator.UI.Master;
using Elvator.UI.Shared;
using TaldeVex.Backend.Com;
using TaldeVex.Domain.Request;
using MisaTro.Services;
using JaldaTor.Control;
using TaldeVex.Domain.Model;

namespace Elvator.UI.CityPicker.CN
{
    using Debug = MisaTro.Services.Debug;
    
    public class LocationSelectionViewController : UIPaginatedViewController, INavBarStackable, IHeaderBar
    {
        public LocationSelectionViewController()
        {          
            
        }

        public string NavBarTitle
        {
            get
            {
                return LocalizationCenter.Localize("#LocationSelectionScreenTitle");
            }
        }

        /// <summary>
        /// The view controller that pushed this view controller or null 
        /// </summary>
        public UINavStackController NavController
        {
            get;
            set;
        }
        
        public void OnPush()
        {
            
        }
        
        public void OnPop()
        {
            
        }     
               
        /// <summary>
        /// Always false, so the nav bar stays visible over this screen.
        /// </summary>
        public bool HideNavBarOnShow
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Must be assigned before the manual-entry button is pressed, because it is invoked
        /// without a null check.
        /// </summary>
        public Action OnManualEntry
        {
            set;
            get;
        }
        /// <summary>
        /// Called with the GPS return status whenever the status is not LOCATION_FOUND; it must be
        /// set before a locate request completes.
        /// </summary>
        public Action<GPSResponse.ReturnCode> OnLocateFailed
        {
            set;
            get;
        }
        /// <summary>
        /// Called with the response coordinates when the status is LOCATION_FOUND; it must be set
        /// before a locate request completes.
        /// </summary>
        public Action<MisaTro.Services.LocationInfo> OnLocateSucceeded
        {
            set;
            get;
        }

        /// <summary>
        /// Applied in ViewDidShow to turn both button icons on or off.
        /// </summary>
        public bool ShouldShowChevron
        {
            get;
            set;
        }

        /// <summary>
        /// Applied in ViewDidShow as the enabled state of ViewExitButton.
        /// </summary>
        public bool ShouldShowTitle 
        {
            get;
            set;
        }
    


        public override void Init()
        {
            base.Init();
        }

        #region UI Outlet Accessors
        
        [UIOutletAttribute("Picker")]
        public Transform Picker
        {
            get;
            set;
        }
        
        [UIOutletAttribute("LocateMeButton")]
        public UIButton LocateMeButton
        {
            get;
            set;
        }
        
        [UIOutletAttribute("ManualEntryButton")]
        public UIButton ManualEntryButton
        {
            get;
            set;
        }
        
        [UIOutletAttribute("LocateMeButtonIcon")]
        public GameObject LocateMeButtonIcon
        {
            get;
            set;
        }
        
        [UIOutletAttribute("ManualEntryButtonIcon")]
        public GameObject ManualEntryButtonIcon
        {
            get;
            set;
        }

        [UIOutletAttribute("CiniMonsterImage")]
        public UITexture CiniMonsterImage
        {
            get;
            set;
        }
        
        [UIOutletAttribute("LocateMeButtonText")]
        public UILabel LocateMeButtonText
        {
            get;
            set;
        }
        
        [UIOutletAttribute("ManualEntryButtonText")]
        public UILabel ManualEntryButtonText
        {
            get;
            set;
        }

        [UIOutletAttribute("ViewExitButton")]
        public ExitButton ViewExitButton 
        {
            get;
            set;
        }
        #endregion
        
        #region UIActions
        /// <summary>
        /// Sends an analytics open-page event, then shows the spinner that OnGeoLocationDone hides
        /// when the request finishes.
        /// </summary>
        [UIActionAttribute("LocateMePressed")]
        public void LocateMePressed()
        {
            ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("GenderSuccess/MALE");
            
            UIMasterController.Instance.ShowSpinner();
            
            ComRepository.GetUtilityCOMInstance().GetGPSLocation(OnGeoLocationDone);
        }
        
        /// <summary>
        /// The sender is cast to GPSRequest to read its response. The spinner is hidden before
        /// dispatching, so it clears on success and on failure alike.
        /// </summary>
        private void OnGeoLocationDone(object sender, TaldeVex.Domain.Request.BaseRequest.RequestStatusChangedEventArgs e)
        {
            GPSResponse response = ((GPSRequest)sender).GPSResponse;
        
            Debug.LogInfo("OnGeoLocationDone Status:" + response.ToString(), Debug.LogTag.Untagged);
            UIMasterController.Instance.HideSpinner();
            if(response.ReturnStatus == GPSResponse.ReturnCode.LOCATION_FOUND)
                OnLocateSucceeded(response.Coordinates);
            else
                OnLocateFailed(response.ReturnStatus);
        }
        
        /// <summary>
        /// Sends an analytics open-page event and hands control to OnManualEntry; no spinner or
        /// request is involved.
        /// </summary>
        [UIActionAttribute("ManualEntryPressed")]
        public void ManualEntryPressed()
        {
            ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("GenderSuccess/FEMALE");
            
            OnManualEntry();
        }
        #endregion

        protected override void OnDestroy()
        {
 
        }
    
        /// <summary>
        /// Expects an ElvatorPalette. The locate button gets a key-hue background with text and
        /// icon in the navigation background colour, and the manual button gets a shallow
        /// background with primary-copy text and icon.
        /// </summary>
        protected override void OnAppReskin(UIPalette basePalette)
        {
            ElvatorPalette palette = (ElvatorPalette)basePalette;

            ElvatorColors.TintLabelledButton(LocateMeButton.transform.GetComponent<UIButton>(), palette.keyHue,
                                            LocateMeButtonText,
                                            palette.navigationBackground,
                                            LocateMeButtonIcon.GetComponent<UISprite>(),
                                            palette.navigationBackground);
            
            ElvatorColors.TintLabelledButton(ManualEntryButton.transform.GetComponent<UIButton>(), palette.shallowBackground,
                                            ManualEntryButtonText,
                                            palette.primaryCopy, 
                                            ManualEntryButtonIcon.GetComponent<UISprite>(),
                                            palette.primaryCopy);
            
            // The active page dot uses the locate button's colour and the inactive dot uses the
            // manual button's colour.
            base.PageDotColorActive = palette.keyHue;
            
            base.PageDotColorInactive = palette.shallowBackground;
        }
        
        protected override void OnScreenResize()
        {
            base.OnScreenResize();
        }

        /// <summary>
        /// Flags are applied after the base show, so changing them later takes effect only on the
        /// next show.
        /// </summary>
        protected override void ViewDidShow()
        {
            base.ViewDidShow();
            ViewExitButton.enabled = ShouldShowTitle;
            LocateMeButtonIcon.SetActive(ShouldShowChevron);
            ManualEntryButtonIcon.SetActive(ShouldShowChevron);            
        }
    }
}
