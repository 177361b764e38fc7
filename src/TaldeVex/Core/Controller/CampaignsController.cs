/*
 * Keeps the player's campaigns in a dictionary keyed by campaign id, loaded from storage at start
 * and refreshed from the server on a background thread at start-up and after every
 * OnClientSyncComplete. UpdateCampaigns merges the update into the dictionary under updateLock,
 * drops removed campaigns, saves and notifies, and then downloads images and cached HTML game
 * bundles through the asset cache, saving again afterwards. Downloaded images are swapped in as
 * new Asset objects, and each swap of a content image posts its own change notification. Lookups
 * hand out copies of the campaign list taken under padlock, and calendar reminder ids live on the
 * campaign objects so they are saved with them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Elvator.Business.Convert;
using Elvator.Business.Domain.Response;
using Elvator.Business.Domain.Response.Integration;
using Elvator.Services;
using MisaTro.Model;
using MisaTro.Services;
using MisaTro.Tools;
using TaldeVex.Core.Native.CalendarAlert;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// Keeps the player's campaigns (their triggers and contents): downloads the campaigns update,
    /// persists the campaigns, downloads their assets and answers the lookups of the screens.
    /// </summary>
    public class CampaignsController : IBaseController
    {
        private const string STORAGE_KEY = "CampaignsController.Campaigns";
        private const string DATE_FORMAT = "yyyy/MM/dd HH:mm";
        private const int CALENDAR_ALERT_MINUTES_BEFORE = 5;
        /// <summary>
        /// Config states that mean a campaign is to be removed; the state is upper-cased first, so
        /// the match ignores case.
        /// </summary>
        private static readonly string[] REMOVED_STATES = { "DELETED", "REMOVED", "INACTIVE", "EXPIRED", "ARCHIVED" };

        private readonly Dictionary<long, Campaign> campaigns = new Dictionary<long, Campaign>();
        private readonly object padlock = new object();
        /// <summary>
        /// Makes update runs from several threads happen one after another, since every client sync
        /// starts a new update thread.
        /// </summary>
        private readonly object updateLock = new object();

        public CampaignsController()
        {
        }

        #region IBaseController
        public void Initialize()
        {
            Debug.LogInfo(this, "Initializing");
            // Stored campaigns are loaded before the first update starts, so lookups answer from
            // storage while the update runs.
            LoadCampaigns();
            NotificationCenter.AddObserver(OnClientSyncComplete, typeof(ElvatorNotification.OnClientSyncComplete));
            StartUpdate();
        }
        #endregion

        #region Lookups
        public List<Campaign> GetCampaigns()
        {
            lock (padlock)
                return new List<Campaign>(campaigns.Values);
        }

        public Campaign GetCampaignById(long campaignId)
        {
            lock (padlock)
            {
                Campaign campaign;
                campaigns.TryGetValue(campaignId, out campaign);
                return campaign;
            }
        }

        public Campaign GetCampaignForGameId(long gameId)
        {
            // The first match in dictionary order, or null.
            return GetCampaigns().FirstOrDefault(c => c.GameId == gameId);
        }

        /// <summary>
        /// The campaigns with a promotion running now, in feature order; a default campaign (no
        /// title or image: the home cell shows its defaults) while no real one is available.
        /// </summary>
        public IEnumerable<Campaign> GetFeaturedCampaigns()
        {
            DateTime now = DateTime.Now;
            // A start or end date of DateTime.MinValue leaves that side open; e.g. a promo ending
            // at 18:00 is listed at 17:59 and not at 18:01. App customisation campaigns are never
            // featured.
            List<Campaign> featured = GetCampaigns().Where(c => c.HasPromo && c.CampaignType != CampaignType.APP_CUSTOMISATION
                && (c.PromoStartDate == DateTime.MinValue || c.PromoStartDate <= now)
                && (c.PromoEndDate == DateTime.MinValue || c.PromoEndDate >= now)).ToList();
            featured.Sort(Campaign.SortCampaigns());
            // The default campaign is never stored; it exists only in this result.
            if (featured.Count == 0)
                featured.Add(new Campaign { HasPromo = true, CampaignType = CampaignType.DEFAULT });
            return featured;
        }

        /// <summary>
        /// True when a cached HTML game of the campaign has not got its bundle on the device.
        /// </summary>
        public bool AssetsNotDownloadedForHTMLCampaign(Campaign campaign)
        {
            // A null campaign or one with no contents counts as not downloaded.
            if (campaign == null || campaign.Contents == null)
                return true;
            foreach (Content content in campaign.Contents.Values)
            {
                if (content.ContentType != ContentType.HTML_GAME || content.PlayBackType != PlayBackType.CACHED)
                    continue;
                // ZipURL holds the extracted folder once DownloadHtmlBundle has run, so a missing
                // folder means the bundle still needs downloading or unpacking.
                if (content.HtmlBundle == null || string.IsNullOrEmpty(content.HtmlBundle.ZipURL) || !Directory.Exists(content.HtmlBundle.ZipURL))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// False when a configuration of the campaign asks for a newer client than this one.
        /// </summary>
        public bool CheckClientVersionForHTMLGAME(Campaign campaign)
        {
            if (campaign == null || campaign.CampaignConfigurations == null)
                return true;
            string clientVersion = ControllerRepository.GetConfigControllerInstance().ClientVersion;
            foreach (CampaignConfiguration configuration in campaign.CampaignConfigurations)
            {
                // Any configuration key ending in ClientVersion, in any case, is checked.
                if (configuration.key == null || !configuration.key.EndsWith("ClientVersion", StringComparison.OrdinalIgnoreCase))
                    continue;
                Version required, current;
                // E.g. a required 2.1 with client 2.0.5 gives false; a value either side cannot
                // parse is skipped, and a null campaign or configuration list gives true.
                if (Version.TryParse(configuration.value, out required) && Version.TryParse(clientVersion, out current) && current < required)
                    return false;
            }
            return true;
        }
        #endregion

        #region Reminders
        public bool TryGetReminderIdForCampaign(long campaignId, out string reminderId)
        {
            Campaign campaign = GetCampaignById(campaignId);
            // A campaign without a stored reminder id, or an unknown campaign, returns false.
            reminderId = campaign == null ? null : campaign.CalendarReminderId;
            return !string.IsNullOrEmpty(reminderId);
        }

        public bool SetReminderForCampaign(long campaignId)
        {
            Campaign campaign = GetCampaignById(campaignId);
            if (campaign == null)
                return false;
            ICalendarAlertManager alertManager = ControllerRepository.GetCoreControllerInstance().FrontendFactory.ConstructAlertManager();
            if (alertManager == null)
                throw new InvalidOperationException("Cannot set reminder: calendar native plugin reference is null.");
            // The feature's reminder time is both start and end of the calendar event, with the
            // alert five minutes before.
            string start = campaign.FeatureSetReminderOn.ToString(DATE_FORMAT);
            string reminderId = alertManager._CreateCalendarEventAndAlert(start, start, campaign.FeatureCalendarTitle,
                campaign.FeatureCalendarText ?? string.Empty, CALENDAR_ALERT_MINUTES_BEFORE);
            if (string.IsNullOrEmpty(reminderId))
                return false;
            // Kept on the campaign and saved; UpdateCampaigns copies it onto the new campaign
            // object so an update keeps it.
            campaign.CalendarReminderId = reminderId;
            SaveCampaigns();
            return true;
        }
        #endregion

        #region Update
        private void OnClientSyncComplete(Notification notification)
        {
            // Each completed client sync starts another update thread; updateLock queues them.
            StartUpdate();
        }

        private void StartUpdate()
        {
            Thread thread = new Thread(() =>
            {
                // Errors are logged on the thread instead of escaping it.
                try { UpdateCampaigns(); }
                catch (Exception e) { Debug.LogWarning(this, "Campaigns update failed", e); }
            }) { IsBackground = true, Name = "CampaignsUpdate" };
            thread.Start();
            Elvator.Core.AppController.Instance.debugInfo.AddThread(thread, "CampaignsUpdate");
        }

        /// <summary>
        /// Downloads the campaigns update, applies it, then downloads the assets of the campaigns.
        /// </summary>
        public bool UpdateCampaigns()
        {
            lock (updateLock)
            {
                GetCampaignsUpdateResponse response;
                ConfigController config = ControllerRepository.GetConfigControllerInstance();
                try
                {
                    string appId = ControllerRepository.GetPlayerControllerInstance().GetApplicationId();
                    // No application id means no update and false.
                    if (string.IsNullOrEmpty(appId))
                        return false;
                    response = ControllerRepository.GetDataControllerInstance().GetCampaignsUpdate(appId, null, null, null);
                }
                catch (Exception e)
                {
                    Debug.LogError(this, "Campaigns update failed: " + e);
                    return false;
                }
                // A missing update or campaign list leaves the stored campaigns unchanged.
                if (response == null || response.CampaignsUpdate == null || response.CampaignsUpdate.CampaignInfo == null)
                    return false;

                foreach (CampaignInfo info in response.CampaignsUpdate.CampaignInfo)
                {
                    // The id comes from the campaign, else from its config, else 0.
                    long id = info.Campaign != null ? info.Campaign.campaignId : (info.Config != null ? info.Config.CampaignId : 0);
                    // An entry without a campaign body is removed as well, using the id from its
                    // config.
                    bool removed = info.Campaign == null || (info.Config != null && info.Config.State != null
                        && REMOVED_STATES.Contains(info.Config.State.ToUpperInvariant()));
                    if (removed)
                    {
                        lock (padlock)
                            campaigns.Remove(id);
                        continue;
                    }
                    Campaign campaign = CampaignDataConverter.ParseCampaign(info.Campaign, config.GameEngineFullPath, config.ClientType);
                    Campaign old = GetCampaignById(id);
                    if (old != null)
                        campaign.CalendarReminderId = old.CalendarReminderId;
                    lock (padlock)
                        campaigns[id] = campaign;
                    // App customisation campaigns also rewrite and re-read the app's
                    // configuration.
                    if (campaign.CampaignType == CampaignType.APP_CUSTOMISATION && campaign.CampaignConfigurations != null)
                    {
                        config.UpdateConfigFileFromAppCustomisationCampaign(campaign);
                        config.ReadAppCustomisedConfigFile(false);
                    }
                }
                // Saved and announced before the asset downloads so observers and storage see the
                // new campaigns without waiting for the network.
                SaveCampaigns();
                NotificationCenter.PostNotification(new ElvatorNotification.CampaignCommandReceived { sender = this });

                foreach (Campaign campaign in GetCampaigns())
                    DownloadCampaignAssets(campaign);
                // Saved again because the downloads replaced Asset objects and set bundle folders
                // on the stored campaigns.
                SaveCampaigns();
                return true;
            }
        }
        #endregion

        #region Assets
        private void DownloadCampaignAssets(Campaign campaign)
        {
            campaign.Logo = DownloadAsset(campaign.Logo);
            campaign.HeaderImage = DownloadAsset(campaign.HeaderImage);
            campaign.GameBackground = DownloadAsset(campaign.GameBackground);
            if (campaign.Contents != null)
            {
                foreach (Content content in campaign.Contents.Values)
                    DownloadContentAssets(content);
            }
            NotificationCenter.PostNotification(new ElvatorNotification.CampaignAssetsDownloadDone { sender = this, campaign = campaign });
        }

        /// <summary>
        /// Downloads the images of a content (and the bundle of a cached HTML game), telling the
        /// observers of each one that arrives.
        /// </summary>
        public void DownloadContentAssets(Content content)
        {
            // DownloadAsset returns a different object only when bytes were fetched, so each
            // reference check below fires one notification per image that actually arrived.
            Asset asset = DownloadAsset(content.Logo);
            if (asset != content.Logo)
            {
                content.Logo = asset;
                NotificationCenter.PostNotification(new ElvatorNotification.ContentLogoChanged { sender = this, id = content.Id, logo = asset });
            }
            asset = DownloadAsset(content.ContentImage);
            if (asset != content.ContentImage)
            {
                content.ContentImage = asset;
                NotificationCenter.PostNotification(new ElvatorNotification.ContentImageChanged { sender = this, id = content.Id, image = asset });
            }
            asset = DownloadAsset(content.ContentData);
            if (asset != content.ContentData)
            {
                content.ContentData = asset;
                NotificationCenter.PostNotification(new ElvatorNotification.ContentDataChanged { sender = this, id = content.Id, data = asset });
            }
            asset = DownloadAsset(content.GoodiesBagIcon);
            if (asset != content.GoodiesBagIcon)
            {
                content.GoodiesBagIcon = asset;
                NotificationCenter.PostNotification(new ElvatorNotification.ContentGoodieBagIconChanged { sender = this, id = content.Id, icon = asset });
            }
            asset = DownloadAsset(content.GoodieBagImage);
            if (asset != content.GoodieBagImage)
            {
                content.GoodieBagImage = asset;
                NotificationCenter.PostNotification(new ElvatorNotification.ContentGoodieBagImageChanged { sender = this, id = content.Id, image = asset });
            }
            // Only cached HTML games have a bundle to download.
            if (content.ContentType == ContentType.HTML_GAME && content.PlayBackType == PlayBackType.CACHED && content.HtmlBundle != null)
                DownloadHtmlBundle(content.HtmlBundle);
        }

        /// <summary>
        /// An image asset that has no bytes yet comes back as a new asset with the bytes, from the
        /// local copy or from the server; any other asset comes back as it is.
        /// </summary>
        private Asset DownloadAsset(Asset asset)
        {
            // Assets that already have bytes, are not images, or do not name an http or https url
            // are returned unchanged.
            if (asset == null || asset.HasData() || asset.Type != AssetType.IMAGE || !IsRemote(asset.Name))
                return asset;
            byte[] bytes = GetFile(asset.Name);
            // A failed download returns the same object, so callers see no change.
            return bytes == null ? asset : new Asset(asset.Name, asset.Type, bytes);
        }

        private void DownloadHtmlBundle(Asset bundle)
        {
            if (!IsRemote(bundle.Name))
                return;
            StorageController storage = ControllerRepository.GetStorageControllerInstance();
            // The bundle unpacks into a folder named like its stored file without the extension,
            // e.g. a stored game.zip unpacks to game beside it.
            string folder = Path.ChangeExtension(storage.GetStoragePath(bundle.Name), null);
            // An existing folder is reused without downloading.
            if (Directory.Exists(folder))
            {
                bundle.ZipURL = folder;
                return;
            }
            // GetFile goes through the asset cache, which writes the downloaded file to the same
            // storage path extraction reads from below.
            byte[] bytes = GetFile(bundle.Name);
            if (bytes == null)
                return;
            try
            {
                System.IO.Compression.ZipFile.ExtractToDirectory(storage.GetStoragePath(bundle.Name), folder);
                bundle.ZipURL = folder;
            }
            catch (Exception e)
            {
                // On failure ZipURL is left as it was, so AssetsNotDownloadedForHTMLCampaign keeps
                // reporting the bundle as missing.
                Debug.LogError(this, "Could not unpack the HTML bundle " + bundle.Name + ": " + e.Message);
            }
        }

        private static byte[] GetFile(string url)
        {
            return ControllerRepository.GetAssetCacheControllerInstance().GetAsset(url);
        }

        private static bool IsRemote(string url)
        {
            // The prefix check is case-sensitive.
            return !string.IsNullOrEmpty(url) && (url.StartsWith("http://") || url.StartsWith("https://"));
        }
        #endregion

        #region Storage
        private void LoadCampaigns()
        {
            StorageController storage = ControllerRepository.GetStorageControllerInstance();
            try
            {
                SerializableList<Campaign> stored = storage.GetValue(STORAGE_KEY) as SerializableList<Campaign>;
                // Nothing stored leaves the dictionary empty until the update fills it.
                if (stored == null)
                    return;
                lock (padlock)
                {
                    foreach (Campaign campaign in stored)
                        campaigns[campaign.CampaignId] = campaign;
                }
            }
            catch (ApplicationException e)
            {
                // An unreadable stored list is deleted so the next update rebuilds it.
                Debug.LogWarning(this, "Stored campaigns unreadable, removed: " + e.Message);
                storage.RemoveValue(STORAGE_KEY);
            }
        }

        private void SaveCampaigns()
        {
            // Saves a copy taken under padlock, so it can run while lookups read the dictionary.
            ControllerRepository.GetStorageControllerInstance().SetValue(STORAGE_KEY, new SerializableList<Campaign>(GetCampaigns()));
        }
        #endregion
    }
}
