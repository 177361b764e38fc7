/*
 * Runs the city-selection flow. Depending on the config flag LocationSelectionEnabled, it either
 * pushes the location-selection screen first or goes straight to the city picker. Every successful
 * path ends by calling OnCitySelected. Init must run before Run or GetMainView, because it caches
 * both view controllers from the controller library. Each path assigns the picker's OnCityPicked
 * callback just before pushing the picker onto the nav bar stack. The reassignment lets the
 * analytics tag record how the user reached the picker: manual entry, an unmatched GPS fix, or a
 * failed locate.
 */
using System;
using UnityEngine;
using Elvator.UI.Master;
using Elvator.UI.NavBar;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using MisaTro.Services;
using JaldaTor.Control;
using JaldaTor.Control.Flow;

namespace Elvator.UI.CityPicker.CN
{
    using JalnomexNotification = MisaTro.Services.JalnomexNotification;
    
    public class LocationSelectionFlowController : FrameDelaySnapFlowController
    {
        /// <summary>
        /// When true, every picker callback on the location-selection path pops the nav bar stack
        /// before reporting, and the location screen hides its title and chevrons.
        /// </summary>
        public bool shouldUseNavBar;
        
        private LocationSelectionViewController locSel;
        private CityPickerViewController pickCity;
        
        /// <summary>
        /// Uses the same config flag as Run, so it returns the controller that Run pushes first; it
        /// returns null if Init has not run yet.
        /// </summary>
        public UIViewController GetMainView()
        {
            if (ControllerRepository.GetConfigControllerInstance().LocationSelectionEnabled)
                return locSel;
            
            return pickCity;
        }
        
        public Action OnFailed { set; get; }
        public Action<City> OnCitySelected { set; get; }
        
        /// <summary>
        /// unloadOnHide is set on both controllers so that each one is unloaded whenever it is
        /// hidden.
        /// </summary>
        public override void Init()
        {
            locSel = (LocationSelectionViewController)UIControllerLibrary.Instance.Location.Controller;
            locSel.unloadOnHide = true;
            
            pickCity = (CityPickerViewController)UIControllerLibrary.Instance.City.Controller;
            pickCity.unloadOnHide = true;
        }

        protected override void OnDestroy()
        {
            
        }
        
        protected override void Run()
        {   
            if (ControllerRepository.GetConfigControllerInstance().LocationSelectionEnabled)
            {
            	// The picker callback is wired only when the user chooses manual entry, then the
            	// picker is pushed on top of the location screen.
            	locSel.OnManualEntry = () => 
            	{
            		pickCity.OnCityPicked = (cityName, cityDisplayName) => {
                        
                        // Pops the top of the nav stack, which is the picker pushed by GotoView,
                        // before the city is reported.
                        if (shouldUseNavBar) {
                            ((NavBarViewController)UIMasterController.Instance.Library.NavBar.Controller).Stack.Pop();
                        }
                        
                        SendCityAnalytics("CityPicker/" + cityName);
                        // GetCity returns null for an empty name, so OnCitySelected can receive
                        // null here.
                        OnCitySelected(GetCity(cityName, cityDisplayName));
                    };
                
                    GotoView(pickCity);
           		};

                // Title and chevrons are shown only when the nav bar is not used, for example
                // shouldUseNavBar false gives both true.
                bool shouldShowChevronAndTitle = !shouldUseNavBar;
                
                locSel.ShouldShowTitle = shouldShowChevronAndTitle;
                locSel.ShouldShowChevron = shouldShowChevronAndTitle;
                
                locSel.OnLocateSucceeded = (MisaTro.Services.LocationInfo locationInfo) => {
                	City city = GetCity(locationInfo);
                    if(city == null) // GPS returned, but failed to match to city, flow to manual city flow.
                    {
                        UnityEngine.Debug.Log("*****LOCATION ERROR CITY");
                        UIMasterController.Instance.ShowPopup("#CityLocationFailedTitle", 
                                                        "#CityLocationFailedBody", 
                                                        () => {
                                                            FailedFindCityAction(locationInfo);
                                                        }, 
                                                        "#CityLocationFailedBodyOKButton");
                    } else
                    {
                        // The tag holds the matched city name plus the raw latitude and longitude
                        // of the fix.
                        SendCityAnalytics("LocateMeSuccess/" + city.Name + "/" + locationInfo.Latitude + "/" + locationInfo.Longitude);
                        OnCitySelected(city);
                    }
                };
                
                // Receives every GPS status other than LOCATION_FOUND; the popup's OK button leads
                // to FailedLocationAction.
                locSel.OnLocateFailed = (GPSResponse.ReturnCode failedReason) => {
                    UIMasterController.Instance.ShowPopup("#LocationDeniedTitle", 
                                                    "#LocationDeniedBody", 
                                                    FailedLocationAction, 
                                                    "#LocationDeniedOKButton");            	
            	};

            	GotoView(locSel);
            }
            else
            {
                // Without location selection, the picker is the first screen, so this callback
                // never pops the nav stack.
                pickCity.OnCityPicked = (cityName, cityDisplayName) => {
                        SendCityAnalytics("CityPicker/" + cityName);
                        OnCitySelected(GetCity(cityName, cityDisplayName));
                    };
                
                GotoView(pickCity);
            }
        }

        /// <summary>
        /// Same as the manual path, but the analytics tag records a locate failure together with
        /// the coordinates that could not be matched to a city.
        /// </summary>
        private void FailedFindCityAction(MisaTro.Services.LocationInfo locationInfo)
        {
            pickCity.OnCityPicked = (cityName, cityDisplayName) => {
                
                if (shouldUseNavBar) {
                    ((NavBarViewController)UIMasterController.Instance.Library.NavBar.Controller).Stack.Pop();
                }
                SendCityAnalytics("LocateMeFailure/" + cityName + "/" + locationInfo.Latitude + "/" + locationInfo.Longitude);
                OnCitySelected(GetCity(cityName, cityDisplayName));
            };
            
            GotoView(pickCity);
        }

        /// <summary>
        /// The failure event is sent at once when the popup is dismissed; a later pick sends the
        /// ordinary CityPicker tag.
        /// </summary>
        private void FailedLocationAction()
        {
            SendCityAnalytics("LocateMeFailure");
            pickCity.OnCityPicked = (cityName, cityDisplayName) => {
                        
                        if (shouldUseNavBar) {
                            ((NavBarViewController)UIMasterController.Instance.Library.NavBar.Controller).Stack.Pop();
                        }
                        
                        SendCityAnalytics("CityPicker/" + cityName);
                        OnCitySelected(GetCity(cityName, cityDisplayName));
                    };
                
            GotoView(pickCity);
        }
        
        /// <summary>
        /// Builds a City from the picker's internal and display names, marked as MANUAL recovery
        /// and stamped with the local time.
        /// </summary>
        private City GetCity(string cityName, string cityDisplayName)
        {
            if (string.IsNullOrEmpty(cityName))
                return null;
            
            return new City() {
                Name = cityName,
                DisplayName = cityDisplayName,
                RecoveryMode = RecoveryMode.MANUAL,
                RecoveryTimeStamp = DateTime.Now
            };
        }
        
        /// <summary>
        /// Backend lookup of the city for a GPS fix; the caller treats null as no matching city.
        /// </summary>
        private City GetCity(MisaTro.Services.LocationInfo locationInfo)
        {
            return TaldeVex.Backend.Com.ComRepository.GetCityPickerComInstance().GetCityForLocationInfo(locationInfo);
        }
    
        /// <summary>
        /// Both view controllers implement INavBarStackable, so the cast holds; the push happens
        /// whether or not shouldUseNavBar is set.
        /// </summary>
        private void GotoView(UIViewController uiView) 
        {
            UIControllerLibrary library = UIMasterController.Instance.Library;
            NavBarViewController navBar = (NavBarViewController)library.NavBar.Controller;
            navBar.Stack.Push((INavBarStackable)uiView);
        }
        
        /// <summary>
        /// Posts an ACTION-type analytics notification whose source identifier is the given tag.
        /// </summary>
        private void SendCityAnalytics(string analyticsString)
        {
            NotificationCenter.PostNotification(new JalnomexNotification.AnalyticsEventOccured() { 
                sender = this, 
                eventType = JalnomexNotification.EventType.ACTION, 
                sourceIdentifier = analyticsString
            });
        }        
    }
}
