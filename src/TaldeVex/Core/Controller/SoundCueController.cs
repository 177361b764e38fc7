/*
 * Picks a sound cue SDK from config, falling back to Intrasonics, and creates that SDK's Unity
 * listener object while its static callback name is still null. It registers the audio triggers of
 * the campaigns with the SDK manager, and does so again whenever a campaign command arrives. Every
 * heard cue, and every simulated one from TestTrigger, goes to TriggerServicesController.
 * Listening starts at Initialize only when the config enables it. StartListening and StopListening
 * keep the manager's flag and IsListening in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elvator.Services;
using MisaTro.Services;
using TaldeVex.Core.Native.SoundCue;
using TaldeVex.Core.Native.SoundCue.Intrasonics;
using TaldeVex.Core.Native.SoundCue.Muffin;
using TaldeVex.Domain.Model;
using UnityEngine;
using Debug = MisaTro.Services.Debug;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// Listens for audio cues through the sound cue SDK the config names (SoundCueController.SoundCueType,
    /// Intrasonics or Mufin), registers the campaigns' audio triggers with it and sends each heard
    /// cue to the TriggerServicesController.
    /// </summary>
    public class SoundCueController : IBaseController
    {
        private const string CONFIG_KEY_SOUND_CUE_TYPE = "SoundCueController.SoundCueType";

        private SoundCueManager soundCueManager;
        /// <summary>
        /// Triggers already handed to the manager. Each is added only once, so re-running
        /// RegisterTriggers after a campaign command skips triggers that are equal by
        /// CampaignTrigger equality.
        /// </summary>
        private readonly HashSet<CampaignTrigger> registeredTriggers = new HashSet<CampaignTrigger>();

        public SoundCueController()
        {
        }

        public DecoderConfidenceLevel DecoderConfidenceLevel
        {
            // Reading this before Initialize throws, because soundCueManager is only set there.
            get { return soundCueManager.DecoderConfidenceLevel; }
        }

        public bool IsListening { get; private set; }

        public void Initialize()
        {
            Debug.LogInfo(this, "Initializing");
            ConfigController config = ControllerRepository.GetConfigControllerInstance();
            SoundCueType type = SoundCueType.Intrasonics;
            try
            {
                // Parsing ignores case, so "mufin" selects Mufin. A null config value raises
                // ArgumentNullException and an unknown one raises ArgumentException; both are
                // caught and keep the Intrasonics default.
                type = (SoundCueType)Enum.Parse(typeof(SoundCueType), config.GetConfigValueText(CONFIG_KEY_SOUND_CUE_TYPE), true);
            }
            catch (ArgumentException)
            {
            }
            if (type == SoundCueType.Mufin && MuffinEventListener.listenerCallbackRefName == null)
                new GameObject("_MuffinEventListener").AddComponent<MuffinEventListener>().Init();
            if (type == SoundCueType.Intrasonics && IntrasonicsEventListener.listenerCallbackRefName == null)
                new GameObject("_IntrasonicsEventListener").AddComponent<IntrasonicsEventListener>().Init();
            soundCueManager = SoundCueManager.GetInstance(type, OnTriggerEvent);

            // Registering before subscribing covers the campaigns already loaded. Each later
            // CampaignCommandReceived notification re-runs the registration.
            RegisterTriggers();
            NotificationCenter.AddObserver(OnCampaignCommandReceived, typeof(ElvatorNotification.CampaignCommandReceived));
            if (config.enableAudioListening)
                StartListening();
        }

        public void StartListening()
        {
            soundCueManager.StartListening();
            soundCueManager.isListening = IsListening = true;
        }

        public void StopListening()
        {
            soundCueManager.StopListening();
            soundCueManager.isListening = IsListening = false;
        }

        /// <summary>
        /// Acts as if the cue had been heard offsetMs ago.
        /// </summary>
        public bool TestTrigger(TriggerType triggerType, string triggerCueId, int offsetMs)
        {
            TriggerEvent triggerEvent = new TriggerEvent();
            triggerEvent.TriggerType = triggerType;
            triggerEvent.TriggerCueId = triggerCueId;
            // The offset is subtracted, so offsetMs 500 stamps the event 500 ms before now, as if
            // the cue had been heard half a second ago.
            triggerEvent.TriggerTimeStamp = DateTime.Now.AddMilliseconds(-offsetMs);
            triggerEvent.StatusInfo = new StatusInfo { StatusCode = StatusCode.SUCCESS };
            return ControllerRepository.GetTriggerServicesControllerInstance().EventTriggered(triggerEvent);
        }

        private void OnTriggerEvent(TriggerEvent triggerEvent)
        {
            Debug.LogInfo(this, "Audio cue heard: " + triggerEvent.TriggerType + " " + triggerEvent.TriggerCueId);
            ControllerRepository.GetTriggerServicesControllerInstance().EventTriggered(triggerEvent);
        }

        private void OnCampaignCommandReceived(Notification notification)
        {
            RegisterTriggers();
        }

        /// <summary>
        /// Hands the audio triggers of the campaigns, with their metadata (e.g. Mufin fingerprint
        /// files), to the sound cue manager.
        /// </summary>
        private void RegisterTriggers()
        {
            foreach (Campaign campaign in ControllerRepository.GetCampaignsControllerInstance().GetCampaigns())
            {
                if (campaign.Triggers == null)
                    continue;
                foreach (CampaignTrigger trigger in campaign.Triggers.Where(t => t.TriggerType == TriggerType.AUDIOCUE || t.TriggerType == TriggerType.AUDIOCUE_MUFIN))
                {
                    // The lock guards the set against concurrent registration runs. Add returns
                    // false for a trigger that is already registered, and that trigger is skipped.
                    lock (registeredTriggers)
                    {
                        if (!registeredTriggers.Add(trigger))
                            continue;
                    }
                    TriggerMetaEnvolope envelope = new TriggerMetaEnvolope();
                    envelope.Trigger = trigger;
                    // Null or empty meta fields are dropped. For example, Meta1 "x" with Meta2 ""
                    // gives a one-item list.
                    envelope.MetaData = new[] { trigger.Meta1, trigger.Meta2 }.Where(m => !string.IsNullOrEmpty(m)).ToList();
                    envelope.LastTriggerTime = DateTime.MinValue;
                    soundCueManager.AddTrigger(envelope);
                }
            }
        }
    }
}
