/*
 * Gives the app one entry point for device utilities: checking whether a path or URL can be
 * reached, playing movies, showing web views, composing email, scheduling notifications, adding
 * calendar entries and choosing a locale. Most calls pass straight to the UtilityManager singleton
 * fetched in Initialize, so Initialize must run before any of them. A string that starts with "/"
 * is treated throughout as a local file path, and anything else as a remote address. Movie and web
 * view URLs first go through GetShortenURIForBuild, which may swap a game-engine URL for one of
 * its query parameters.
 */
using UnityEngine;
using MisaTro.Services;
using TaldeVex.Core.Native.Utils;
using TaldeVex.Core.Controller;
using MisaTro.Utilities;
using System;

namespace TaldeVex.Core.Controller
{
    public class UtilityController : IBaseController
    {
        #region Declarations
        private const string CONFIG_KEY_LOCALE_RETREIVAL_MODE = "CoreController.Locale.RetrievalMode";
        private const string CONFIG_KEY_DEFAULT_LOCALE = "CoreController.Default.Locale";

        /// <summary>
        /// Set only by Initialize; until then every method that forwards to it would hit a null
        /// reference.
        /// </summary>
        private UtilityManager utilityManager;
        #endregion

        #region Public Methods

        public void Initialize()
        {
            MisaTro.Services.Debug.LogInfo (this, "Utility Controller Initialized");
            utilityManager = UtilityManager.GetInstance ();
        }
        
        #endregion
        
        #region Public Methods
             
        /// <summary>
        /// Local paths (leading "/") are checked with the storage controller and give AVAILABLE or
        /// RESOURCE_NOT_FOUND. Any other string is taken as remote and only connectivity decides,
        /// so a remote URL that does not exist still reports AVAILABLE while the device is online.
        /// </summary>
        public ResourceAvailability GetResourceAvailability(string pathOrUrl)
        {
            MisaTro.Services.Debug.LogInfo("UtilityController.GetResourceAvailability: path = " + pathOrUrl, MisaTro.Services.Debug.LogTag.Untagged);

            if(pathOrUrl.StartsWith("/"))
            {
                if(ControllerRepository.GetStorageControllerInstance().FileExists(pathOrUrl))
                    return ResourceAvailability.AVAILABLE;
                else
                    return ResourceAvailability.RESOURCE_NOT_FOUND;
            }
            else
            {
                return Elvator.Core.AppController.Instance.IsInternetConnected() ? ResourceAvailability.AVAILABLE
                    : ResourceAvailability.NO_INTERNET_ACCESS;
            }
        }

        /// <summary>
        /// Returns the input unchanged unless the config's GameEngineFullPath and ClientType are
        /// both non-empty and the URL starts with that path, compared case-insensitively. In that
        /// case the query parameter whose key is ClientType replaces the URL, but only if HttpUtils
        /// finds a non-empty value. For example, if HttpUtils reads "/cache/intro.mp4" for the
        /// ClientType key, that value is returned and PlayMovie then plays it as a cached file.
        /// </summary>
        private static string GetShortenURIForBuild (string originalUrl)
        {
            if (string.IsNullOrEmpty (originalUrl))
                return originalUrl;

            string uriBase = ControllerRepository.GetConfigControllerInstance ().GameEngineFullPath;

            if (string.IsNullOrEmpty (uriBase))
                return originalUrl;

            string keyParamter = ControllerRepository.GetConfigControllerInstance ().ClientType;

            if (string.IsNullOrEmpty (keyParamter))
                return originalUrl;

            if (originalUrl.ToLower ().StartsWith (uriBase.ToLower ())) {

                string shortedURI = HttpUtils.GetRequestParamForKey (originalUrl, keyParamter);

                // shorted url is not null or empty, proceed
                if (!string.IsNullOrEmpty (shortedURI))
                    originalUrl = shortedURI;
            }

            return originalUrl;
        }

		public void PlayMovie(string pathOrUrl)
		{
            if (string.IsNullOrEmpty (pathOrUrl))
                return;

            // Shortening runs before the "/" test, so an engine URL whose parameter is a local
            // path goes to PlayCachedMovie rather than being streamed.
            pathOrUrl = GetShortenURIForBuild (pathOrUrl);

            if (pathOrUrl.StartsWith ("/")) {
                utilityManager.PlayCachedMovie (pathOrUrl);
            } else {
                utilityManager.PlayStreamedMovie(pathOrUrl);
            }
		}
		
		public void ShowInLineWebView(string url, int x, int y, int width, int height)
		{
            if (string.IsNullOrEmpty (url))
                return;

            url = GetShortenURIForBuild (url);

            utilityManager.ShowInLineWebView(url, x, y, width, height);
		}
		
		public void InlineWebViewClose()
		{
			utilityManager.InlineWebViewClose();
		}
		
        public void ShowWebView(string url, bool showControls)
        {
            if (string.IsNullOrEmpty (url))
                return;

            url = GetShortenURIForBuild (url);

            Uri uri = null;

            // The lowercased copy is parsed only to validate it and read the host. A string that
            // Uri rejects, such as one without a scheme, makes the method return without showing
            // anything, and the URL passed on keeps its original casing.
            try
            {
                uri = new Uri(url.ToLower ());
            }
            catch
            {
                return;
            }

            if(uri == null)
            {
                return;
            }

            // On Android, hosts containing "youtube" are handed to the system with OpenURL instead
            // of the embedded view.
            if(uri.Host.Contains("youtube") && Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL(url);
            }
            else
            {
                // Only URLs starting with http (in any casing, so https too) open in the in-app
                // view with showControls; other schemes such as mailto go to Application.OpenURL.
                if(url.ToLower().StartsWith("http"))
                {
                    utilityManager.ShowWebView(url, showControls);
                } else
                    Application.OpenURL(url);
            }


        }

        public void ShowEmailComposer(string toAddress, string subject, string text, bool isHTML)
        {
            utilityManager.ShowEmailComposer (toAddress, subject, text, isHTML);
        }

        public void ScheduleNotification(long secondsFromNow, string title, string desc, string actionText)
        {
            utilityManager.ScheduleNotification (secondsFromNow, title, desc, actionText);
        }

        public void RequestMicrophonePermissions()
        {
            utilityManager.RequestMicrophonePermissions();
        }
        

        public void AddToCalendar(string title, string description, DateTime date)
        {
            // Nothing is added until the user confirms the popup: the confirm callback captures
            // the arguments and calls AddToCalendar, while cancel is given null. The "#"-prefixed
            // strings are passed to ShowPopup as they are.
            Elvator.UI.Master.UIMasterController.Instance.ShowPopup(title, "#PopupConfirmToAddToCalendar", ()=>{utilityManager.AddToCalendar(title, description, date);}, "#PopupGenericOkButton", null, "#PopupGenericCancelButton");
        }
      
        public string GetDeviceLocale()
        {
            return ControllerRepository.GetDeviceControllerInstance().GetDeviceLocale();
        }

        
        /// <summary>
        /// A LocaleRetrievalMode of "CONFIG" returns the configured DefaultLocale and "PHONE"
        /// returns the device locale. Any other value, null included, returns null, so callers need
        /// their own fallback.
        /// </summary>
        public string GetLocale()
        {
            string localeRetrievalMode = ControllerRepository.GetConfigControllerInstance().LocaleRetrievalMode;
            
            switch(localeRetrievalMode)
            {
            case "CONFIG":
                return ControllerRepository.GetConfigControllerInstance().DefaultLocale;
            case "PHONE":
                return GetDeviceLocale();
            default:
                return null;                
            }
        }
        #endregion
    }
}
