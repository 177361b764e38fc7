/*
 * Exposes city-picker data and drives the location selection screen. Initialize fetches the shared
 * city picker controller and subscribes to PerformLocationSelectionFlow notifications. Each query
 * method forwards to that controller, so none of them works until Initialize has run, which
 * ComRepository does when it first creates the instance. When the notification arrives, the
 * handler opens location selection and routes its outcome back to the callbacks carried in the
 * note, popping the nav bar stack on both failure and success.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MisaTro.Services;
using Elvator.Services;
using Elvator.UI.Master;
using Elvator.UI.NavBar;

using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;
using static Elvator.Services.ElvatorNotification;

namespace TaldeVex.Backend.Com
{
    public class CityPickerCom : BaseCom
    {
        //
        //    Private properties
        private CityPickerController cityPickerController = null;
        //
        //    Constructor
        public CityPickerCom() : base()
        {
        }

        public override void Initialize()
        {
            MisaTro.Services.Debug.LogDebug(this, "Initializing City COM");
            cityPickerController = ControllerRepository.GetCityPickerControllerInstance();

            MisaTro.Services.NotificationCenter.AddObserver(OnPerformLocationSelectionFlow, typeof(PerformLocationSelectionFlow));
        }

        public List<Domain.Model.CityInfo> GetCityList()
        {
            return cityPickerController.GetCityList();
        }

        public List<Domain.Model.CityInfo> GetPopularCities(int popularCityCount)
        {
            return cityPickerController.GetPopularCities(popularCityCount);
        }

        /// <summary>
        /// Get the City for the given location
        /// </summary>
        /// <returns>City for location, null if not found</returns>
        public Domain.Model.City GetCityForLocationInfo(MisaTro.Services.LocationInfo locationInfo)
        {
            return cityPickerController.GetCityForLocationInfo(locationInfo);
        }

        /// <summary>
        /// Get the current city selected
        /// </summary>
        /// <returns>the current city</returns>
        public Domain.Model.City GetCurrentCity()
        {
            return cityPickerController.CurrentCity;
        }

        /// <summary>
        /// Expects a PerformLocationSelectionFlow note; any other notification type fails the cast.
        /// The nav bar and both callbacks are read into locals once, so the lambdas below use the
        /// delegates held by the note at this moment.
        /// </summary>
        public void OnPerformLocationSelectionFlow(Notification notification)
        {
            var NavBar = (NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller;
            var note = (PerformLocationSelectionFlow)notification;
            Action onFailed = note.OnFailed;
            Action<Domain.Model.City> onCitySelected = note.onCitySelected;

            UIMasterController.Instance.GotoLocationSelection(
                () => {
                    // On failure the selection screen is popped immediately, then OnFailed runs if
                    // the note supplied one; a null callback is skipped.
                    NavBar.Stack.Pop();
                    if (onFailed != null) {
                        onFailed();
                    }
                },
                (city) => {
                    // On success, the pop and onCitySelected are deferred by two frames instead of
                    // running inside the selection callback. The chosen city is passed through
                    // unchanged, and a null callback is skipped.
                    DelayedAction.PerformAfterFrames(2, () => {
                        NavBar.Stack.Pop();
                        if (onCitySelected != null) {
                            onCitySelected(city);
                        }
                    });
                }
            );
        }
    }
}
