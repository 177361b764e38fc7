/*
 * Keeps the player's region, its version and the picked city in the storage controller. Initialize
 * loads all three, and if reading them throws ApplicationException it removes all three. It then
 * subscribes to client-sync and city-selection notifications. A missing region, or a sync that
 * reports a different region version, starts a background thread that downloads the region through
 * the data controller and stores it. A city selection is stored and reposted as a city-updated
 * notification. The city lookups read the in-memory region: one sorts its cities by name, and one
 * matches a GPS point against each city's locations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Elvator.Business.Domain.Response.Integration;
using Elvator.Services;
using MisaTro.Services;
using MisaTro.Utilities;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// The cities of the player's region (downloaded again when the client sync reports a new
    /// region version), the city at a location, and the city the player picked.
    /// </summary>
    public class CityPickerController : IBaseController
    {
        /// <summary>
        /// The three storage keys are removed together when reading fails, so a stored version or
        /// city never outlives an unreadable region.
        /// </summary>
        private const string REGION_KEY = "CityPickerController.Region";
        private const string REGION_VERSION_KEY = "CityPickerController.RegionVersion";
        private const string CURRENT_CITY_KEY = "CityPickerController.CurrentCity";

        /// <summary>
        /// Null means no region has been downloaded yet; this is what makes Initialize and every
        /// later sync start a download.
        /// </summary>
        private Region region;
        /// <summary>
        /// Null after a download made without a version (the one Initialize starts), so the next
        /// sync with any version downloads again.
        /// </summary>
        private string regionVersion;

        public CityPickerController()
        {
        }

        public City CurrentCity { get; private set; }

        public void Initialize()
        {
            Debug.LogInfo(this, "Initializing");
            StorageController storage = ControllerRepository.GetStorageControllerInstance();
            try
            {
                // The `as` casts turn a stored value of another type into null instead of
                // throwing, so a wrong-typed region also leads to the download below.
                region = storage.GetValue(REGION_KEY) as Region;
                regionVersion = storage.GetValue(REGION_VERSION_KEY) as string;
                CurrentCity = storage.GetValue(CURRENT_CITY_KEY) as City;
            }
            catch (ApplicationException e)
            {
                // All three keys go so that the next successful download starts from an empty
                // store rather than a mix of old and new values.
                Debug.LogWarning(this, "Stored region unreadable, removed: " + e.Message);
                storage.RemoveValue(REGION_KEY);
                storage.RemoveValue(REGION_VERSION_KEY);
                storage.RemoveValue(CURRENT_CITY_KEY);
            }
            // The observers are registered whether loading succeeded or failed, so later syncs can
            // still repair a missing region.
            NotificationCenter.AddObserver(OnClientSyncComplete, typeof(ElvatorNotification.OnClientSyncComplete));
            NotificationCenter.AddObserver(OnCitySelection, typeof(ElvatorNotification.OnCitySelection));
            // Downloads with no version; example: the region is null and a later sync reports "5",
            // so null != "5" and that sync downloads again with "5".
            if (region == null)
                StartUpdateRegion(null);
        }

        private void OnClientSyncComplete(Notification notification)
        {
            string version = ((ElvatorNotification.OnClientSyncComplete)notification).regionVersion;
            // Ordinal string comparison; a present region with the same version skips the
            // download, while a failed download leaves the old version in place, so the next sync
            // retries.
            if (region == null || version != regionVersion)
                StartUpdateRegion(version);
        }

        private void StartUpdateRegion(string version)
        {
            // A background thread does not keep the process alive; the bool result of UpdateRegion
            // is discarded on this path, and a failure is only logged.
            Thread thread = new Thread(() => UpdateRegion(version)) { IsBackground = true, Name = "RegionUpdate" };
            thread.Start();
            Elvator.Core.AppController.Instance.debugInfo.AddThread(thread, "RegionUpdate");
        }

        private void OnCitySelection(Notification notification)
        {
            City city = ((ElvatorNotification.OnCitySelection)notification).city;
            // A selection without a city changes nothing and posts no update.
            if (city == null)
                return;
            CurrentCity = city;
            // CurrentCity and storage are both updated before the notification is posted, so
            // observers of OnCityUpdated see the new city either way.
            ControllerRepository.GetStorageControllerInstance().SetValue(CURRENT_CITY_KEY, city);
            NotificationCenter.PostNotification(new ElvatorNotification.OnCityUpdated { sender = this, city = city });
        }

        /// <summary>
        /// Downloads the region; true when it arrived.
        /// </summary>
        public bool UpdateRegion(string version)
        {
            try
            {
                // Without an application id the server is not contacted and the region stays as it
                // was.
                string appId = ControllerRepository.GetPlayerControllerInstance().GetApplicationId();
                if (string.IsNullOrEmpty(appId))
                    return false;
                GetRegionResponse response = ControllerRepository.GetDataControllerInstance().GetRegion(appId, version);
                if (response == null || response.Region == null)
                    return false;
                // Region and version are replaced only after a region actually arrived; any
                // earlier return leaves the previous region in use.
                region = response.Region;
                regionVersion = version;
                StorageController storage = ControllerRepository.GetStorageControllerInstance();
                storage.SetValue(REGION_KEY, region);
                // With a null version the field becomes null but the stored version key keeps its
                // previous value.
                if (version != null)
                    storage.SetValue(REGION_VERSION_KEY, version);
                return true;
            }
            catch (Exception e)
            {
                // Every exception, whether from the repository lookups, the request or storage,
                // ends as a logged false, never a throw to the thread.
                Debug.LogWarning(this, "Region download failed: " + e.Message);
                return false;
            }
        }

        public List<CityInfo> GetCityList()
        {
            if (region == null || region.Cities == null)
                return new List<CityInfo>();
            // Sorts by DisplayName, falling back to Name when DisplayName is null. For example, a
            // city with no display name and Name "Zed" sorts as "Zed". A new list is built on each
            // call, so callers may change it.
            return region.Cities.OrderBy(c => c.DisplayName ?? c.Name).ToList();
        }

        public List<CityInfo> GetPopularCities(int popularCityCount)
        {
            // Filters after the name sort, so the result is the first popular cities
            // alphabetically, not a popularity ranking. A count of zero or less gives an empty
            // list.
            return GetCityList().Where(c => c.Popular).Take(popularCityCount).ToList();
        }

        /// <summary>
        /// The city one of whose locations holds the point within its radius (metres), the nearest
        /// if several do; null if none.
        /// </summary>
        public City GetCityForLocationInfo(MisaTro.Services.LocationInfo locationInfo)
        {
            if (locationInfo == null)
                return null;
            CityInfo found = null;
            TaldeVex.Domain.Model.LocationInfo foundLocation = null;
            // Distance of the best match so far. Starting at MaxValue lets the first location
            // inside its radius win.
            double best = double.MaxValue;
            foreach (CityInfo city in GetCityList())
            {
                if (city.Locations == null)
                    continue;
                foreach (TaldeVex.Domain.Model.LocationInfo location in city.Locations)
                {
                    double distance = GPSUtils.CalculateDistance(locationInfo.Latitude, locationInfo.Longitude, location.Latitude, location.Longitude);
                    // Example: the point is 300 from location A with radius 500 and 200 from
                    // location B with radius 150. B fails its radius test, so A is chosen. Because
                    // the test is strictly less, on a tie the earlier city in name order is kept.
                    if (distance <= location.Radius && distance < best)
                    {
                        best = distance;
                        found = city;
                        foundLocation = location;
                    }
                }
            }
            if (found == null)
                return null;
            // The result carries the matched location's coordinates rather than the player's, and
            // the local time of the match.
            return new City
            {
                Name = found.Name,
                DisplayName = found.DisplayName,
                Latitude = foundLocation.Latitude,
                Longitude = foundLocation.Longitude,
                RecoveryMode = RecoveryMode.GPS,
                RecoveryTimeStamp = DateTime.Now
            };
        }
    }
}
