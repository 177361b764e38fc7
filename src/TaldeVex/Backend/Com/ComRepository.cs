/*
 * Lazily creates one shared instance of each Com type and hands it out for the rest of the
 * process. Every getter follows the same pattern under one static lock. It returns the cached
 * instance if one is set; otherwise it constructs the instance, stores it, and then calls
 * Initialize, so Initialize runs once per Com, on the first caller's thread. Because a single lock
 * guards all getters, creating any Com blocks other threads from getting or creating any other Com
 * until it finishes.
 */
using TaldeVex.Core.Controller;
using Elvator.UI;
using Elvator.Business.Com;

namespace TaldeVex.Backend.Com
{
    public class ComRepository
    {
		/// <summary>
		/// Cached instances stay null until their getter is first called. They are assigned only in
		/// the getters and never reset, so each instance lives until the process ends.
		/// </summary>
		private static SettingsCom			settingsCOM 			= null;
		private static CampaignCom			campaignCOM				= null;
		private static BasketCom			basketCOM				= null;
		private static ContentUnlockedCom	contentUnlockedCOM		= null;
		private static UtilityCom			utilityCOM				= null;
		private static AnalyticsCom			analyticsCOM			= null;
		private static PlayerCom			playerCom				= null;
        private static SocialCom            socialCom               = null;
        private static AppThemeCom          appThemeCOM             = null;
        private static CityPickerCom        cityPickerCom           = null;

		public ComRepository()
		{
		}

		/// <summary>
		/// Every getter shares this lock. C# locks are reentrant for the owning thread, so an
		/// Initialize that asks this repository for another Com on the same thread does not
		/// deadlock.
		/// </summary>
		private static readonly object padlock = new object();

		public static PlayerCom GetPlayerComInstance()
		{
			// The null check is inside the lock, so two threads calling at once cannot both
			// construct and initialize a PlayerCom.
			lock (padlock) {
				if (playerCom != null) {
					return playerCom;
				}

				// The field is assigned before Initialize runs. A reentrant call made from inside
				// Initialize on the same thread would therefore get this instance back before its
				// initialization has finished.
				playerCom = new PlayerCom();
				playerCom.Initialize();
			}
			return playerCom;
		}
        public static SettingsCom GetSettingsCOMInstance()
        {
            lock (padlock)
            {
                if (settingsCOM != null)
                {
                    return settingsCOM;
                }

                settingsCOM = new SettingsCom();
                settingsCOM.Initialize();
            }
            return settingsCOM;
        }

        public static CampaignCom GetCampaignCOMInstance()
        {
            lock (padlock)
            {
                if (campaignCOM != null)
                {
                    return campaignCOM;
                }

                campaignCOM = new CampaignCom();
                campaignCOM.Initialize();
            }
            return campaignCOM;
        }

        public static BasketCom GetBasketCOMInstance()
        {
            lock (padlock)
            {
                if (basketCOM != null)
                {
                    return basketCOM;
                }

                basketCOM = new BasketCom();
                basketCOM.Initialize();
            }
            return basketCOM;
        }

        /// <summary>
        /// ContentUnlockedCom subscribes to unlock notifications in Initialize, so unlocked content
        /// is only handled after this getter has been called at least once.
        /// </summary>
        public static ContentUnlockedCom GetContentUnlockedCOMInstance()
        {
            lock (padlock)
            {
                if (contentUnlockedCOM != null)
                {
                    return contentUnlockedCOM;
                }

                contentUnlockedCOM = new ContentUnlockedCom();
                contentUnlockedCOM.Initialize();
            }
            return contentUnlockedCOM;
        }

        public static UtilityCom GetUtilityCOMInstance()
        {
            lock (padlock)
            {
                if (utilityCOM != null)
                {
                    return utilityCOM;
                }

                utilityCOM = new UtilityCom();
                utilityCOM.Initialize();
            }
            return utilityCOM;
        }

        public static AnalyticsCom GetAnalyticsCOMInstance()
        {
            lock (padlock)
            {
                if (analyticsCOM != null)
                {
                    return analyticsCOM;
                }

                analyticsCOM = new AnalyticsCom();
                analyticsCOM.Initialize();
            }
            return analyticsCOM;
        }

        public static SocialCom GetSocialComInstance()
        {
            lock (padlock)
            {
                if (socialCom != null)
                {
                    return socialCom;
                }

                socialCom = new SocialCom();
                socialCom.Initialize();
            }
            return socialCom;
        }

        public static AppThemeCom GetAppThemeCOMInstance()
        {
            lock (padlock)
            {
                if (appThemeCOM != null)
                {
                    return appThemeCOM;
                }

                appThemeCOM = new AppThemeCom();
                appThemeCOM.Initialize();
            }
            return appThemeCOM;
        }

        /// <summary>
        /// CityPickerCom subscribes to location selection requests in Initialize, so those requests
        /// are only handled after this getter has been called at least once.
        /// </summary>
        public static CityPickerCom GetCityPickerComInstance()
        {
            lock (padlock)
            {
                if (cityPickerCom != null)
                {
                    return cityPickerCom;
                }

                cityPickerCom = new CityPickerCom();
                cityPickerCom.Initialize();
            }
            return cityPickerCom;
        }
    }
}
