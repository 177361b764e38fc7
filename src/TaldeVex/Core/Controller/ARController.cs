/*
 * Turns Vuforia recognition events into trigger events for the trigger services controller. It
 * also keeps the list of AR dataset files whose parts are all in the asset cache. That list is
 * rebuilt on a background thread at Initialize and again on each campaign command notification.
 * The rebuild fills a local list and publishes it with a single assignment, so readers get either
 * the old list or the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Elvator.Services;
using MisaTro.Services;
using TaldeVex.Core.Native.AR;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// Turns what the camera recognises (Vuforia targets, cloud results) into trigger events, and
    /// lists the AR datasets of the campaigns (downloaded for the Vuforia listener to load).
    /// </summary>
    public class ARController : IBaseController
    {
        /// <summary>
        /// Index 0 is the .xml that names a dataset. Every extension listed here must be cached
        /// before the dataset counts.
        /// </summary>
        private static readonly string[] DATASET_FILES = { ".xml", ".dat" };
        private List<string> vuforiaDataSets = new List<string>();

        public ARController()
        {
        }

        /// <summary>
        /// The urls of the downloaded datasets (.xml) of the campaigns' AR triggers.
        /// </summary>
        public List<string> VuforiaDataSets
        {
            // A copy, so callers can't change the list the controller holds.
            get { return new List<string>(vuforiaDataSets); }
        }

        public void Initialize()
        {
            Debug.LogInfo(this, "Initializing");
            NotificationCenter.AddObserver(OnCampaignCommandReceived, typeof(ElvatorNotification.CampaignCommandReceived));
            StartUpdateDataSets();
        }

        public void OnEvent(IEvent actualEvent)
        {
            VuforiaEvent vuforiaEvent = actualEvent as VuforiaEvent;
            // Events of other kinds, and events without an identifier, are dropped.
            if (vuforiaEvent == null || string.IsNullOrEmpty(vuforiaEvent.UniqueIdentifier))
                return;
            TriggerEvent triggerEvent = new TriggerEvent();
            // An event carrying metadata becomes AR_META, any other becomes AR.
            triggerEvent.TriggerType = vuforiaEvent.MetaData != null ? TriggerType.AR_META : TriggerType.AR;
            triggerEvent.TriggerCueId = vuforiaEvent.UniqueIdentifier;
            // An unset timestamp (MinValue) is replaced by the time of handling.
            triggerEvent.TriggerTimeStamp = vuforiaEvent.Timestamp == DateTime.MinValue ? DateTime.Now : vuforiaEvent.Timestamp;
            triggerEvent.ActualEvent = vuforiaEvent;
            triggerEvent.StatusInfo = new StatusInfo { StatusCode = StatusCode.SUCCESS };
            ControllerRepository.GetTriggerServicesControllerInstance().EventTriggered(triggerEvent);
        }

        private void OnCampaignCommandReceived(Notification notification)
        {
            StartUpdateDataSets();
        }

        private void StartUpdateDataSets()
        {
            Thread thread = new Thread(() =>
            {
                // A failure is logged and leaves the previous list in place, because the field is
                // assigned only at the end of UpdateDataSets.
                try { UpdateDataSets(); }
                catch (Exception e) { Debug.LogWarning(this, "AR data sets not updated", e); }
            }) { IsBackground = true, Name = "ARDataSets" };
            thread.Start();
            Elvator.Core.AppController.Instance.debugInfo.AddThread(thread, "ARDataSets");
        }

        /// <summary>
        /// A dataset is the .xml named by Meta1 of an AR trigger, with its .dat beside it.
        /// </summary>
        private void UpdateDataSets()
        {
            List<string> dataSets = new List<string>();
            AssetCacheController cache = ControllerRepository.GetAssetCacheControllerInstance();
            foreach (Campaign campaign in ControllerRepository.GetCampaignsControllerInstance().GetCampaigns())
            {
                if (campaign.Triggers == null)
                    continue;
                foreach (CampaignTrigger trigger in campaign.Triggers)
                {
                    // Skips triggers that are not AR, Meta1 values not ending in .xml (in any
                    // case), and datasets already listed.
                    if ((trigger.TriggerType != TriggerType.AR && trigger.TriggerType != TriggerType.AR_META)
                        || string.IsNullOrEmpty(trigger.Meta1) || !trigger.Meta1.EndsWith(DATASET_FILES[0], StringComparison.OrdinalIgnoreCase)
                        || dataSets.Contains(trigger.Meta1))
                        continue;
                    // For example, Meta1 "targets.xml" gives stem "targets", so both "targets.xml"
                    // and "targets.dat" must be in the cache.
                    string stem = trigger.Meta1.Substring(0, trigger.Meta1.Length - DATASET_FILES[0].Length);
                    if (DATASET_FILES.All(ext => cache.GetAsset(stem + ext) != null))
                        dataSets.Add(trigger.Meta1);
                }
            }
            // A single reference assignment publishes the finished list.
            vuforiaDataSets = dataSets;
        }
    }
}
