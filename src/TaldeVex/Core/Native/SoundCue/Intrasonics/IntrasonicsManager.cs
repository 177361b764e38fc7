/*
 * Base class and lazily built per-platform singleton for Intrasonics sound-cue detection, choosing
 * the Android, iOS or default subclass by runtime platform. Triggers are not tracked. OnEvent
 * turns each ID_EVENT timing event into an AUDIOCUE TriggerEvent for eventCallback, records
 * confidence changes in DecoderConfidenceLevel, and logs errors.
 */
namespace TaldeVex.Core.Native.SoundCue.Intrasonics
{
    using TaldeVex.Domain.Model;
    using UnityEngine;

    public abstract class IntrasonicsManager : SoundCueManager
    {
        private const int INTRASONIC_RETRY_INTERVAL = 2000;
        private static IntrasonicsManager instance;

        protected IntrasonicsManager()
        {
        }

        private static readonly object padlock = new object();

        /// <summary>
        /// Double-checked locking: the inner check stops a thread that waited on the lock from
        /// building a second instance.
        /// </summary>
        public static IntrasonicsManager GetInstance()
        {
            if (instance == null)
            {
                lock (padlock)
                {
                    if (instance != null)
                    {
                        return instance;
                    }

                    instance = _getInstance();
                }
            }

            return instance;
        }

        private static IntrasonicsManager _getInstance()
        {
            IntrasonicsManager intrasonicsManager = null;
            if (Application.platform == RuntimePlatform.Android)
                        intrasonicsManager = new AndroidIntrasonicsManager();
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
                        intrasonicsManager = new IOSIntrasonicsManager();
            else
                        intrasonicsManager = new DefaultIntrasonicsManager();

            return intrasonicsManager;
        }

		/// <summary>
		/// Events are not filtered by registered triggers, so adding and removing do nothing and
		/// every ID_EVENT is reported.
		/// </summary>
		public override void AddTrigger (TriggerMetaEnvolope triggerEnvolope)
		{
			// NOOP
		}
		public override void RemoveTrigger (TriggerMetaEnvolope triggerEnvolope)
		{
			// NOOP
		}

        public override void OnEvent(IEvent actualEvent)
        {
            if (actualEvent == null)
            {
                return ;
            }

            // Other IEvent types are ignored without logging.
            if (actualEvent is IntrasonicsEvent)
            {
                IntrasonicsEvent intrasonicsEvent = (IntrasonicsEvent) actualEvent;

                switch (intrasonicsEvent.EventCategory)
                {
                    case EventCategory.TIMING:
                        // Only ID_EVENT raises a trigger; the EE_ variants and INTERRUPTED reach
                        // the break without effect.
                        if (intrasonicsEvent.TimingEventInfo.TimingEventType == TimingEventType.ID_EVENT)
                        {
                            TriggerEvent triggerEvent = new TriggerEvent();
                            // The time comes from the native payload, not from arrival, and is
                            // DateTime.MinValue when the payload's timestamp did not parse.
                            triggerEvent.TriggerTimeStamp = intrasonicsEvent.TimingEventInfo.TimingEventTimestamp;
                            triggerEvent.ActualEvent = actualEvent;

                            triggerEvent.TriggerType = TriggerType.AUDIOCUE;
                            // The payload's middle field becomes the cue id.
                            triggerEvent.TriggerCueId = intrasonicsEvent.TimingEventInfo.TimingEventValue;

                            // eventCallback is inherited from SoundCueManager; with none set, the
                            // event is dropped.
                            if (eventCallback != null)
                            {
                                eventCallback(triggerEvent);
                            }
                        }
                        break;
                    case EventCategory.CONFIDENCE:
                        // Stored in the inherited DecoderConfidenceLevel; confidence changes raise
                        // no callback.
                        DecoderConfidenceLevel = intrasonicsEvent.DecoderConfidenceLevel;
                        break;
                    case EventCategory.ERROR:
                        // The listener sets ErrorInfo for every ERROR event; ErrorDesc is null
                        // when the description field was empty.
                        MisaTro.Services.Debug.LogError("Intrasonic Error [" + intrasonicsEvent.ErrorInfo.ErrorDesc + "]", 
                            MisaTro.Services.Debug.LogTag.Untagged);
                        break;
                }
			}
        }
	}
}
