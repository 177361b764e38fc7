/*
 * Creates and hands out one shared sound cue manager, picking the Mufin or Intrasonics
 * implementation on the first request and storing the callback that receives trigger events.
 * GetInstance checks the static instance, then takes a lock and checks again, so concurrent first
 * calls build only one manager. The first call fixes both the SDK type and the callback. Later
 * calls return that same object and ignore their arguments. Concrete subclasses supply listening,
 * trigger bookkeeping and event handling through the abstract members.
 */
using System;
using TaldeVex.Core.Native.SoundCue.Intrasonics;
using TaldeVex.Core.Native.SoundCue.Muffin;
using TaldeVex.Domain.Model;
using UnityEngine;

namespace TaldeVex.Core.Native.SoundCue
{
    /// <summary>
    /// Acts as proxy to decide which sound cue SDK to use  "Muffin" or "Intrasonic"
    /// </summary>
    public abstract class SoundCueManager
    {
        #region Public Static Methods

        /// <summary>
        /// Returns an instance of the SoundCueManager.
        /// It can be instantiated as an Intrasonics manager or a Mufin manager
        /// </summary>
        /// <returns>A concrete extension of the SoundCueManager</returns>
        public static SoundCueManager GetInstance(SoundCueType soundCuetype, Action<TriggerEvent> eventCallback)
        {
            if (instance != null) return instance;
            lock (padlock)
            {
                // Checked again under the lock because another thread may have created the manager
                // while this one waited.
                if (instance != null) return instance;
                instance = _getInstance(soundCuetype, eventCallback);
            }
            return instance;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Public field rather than a property; nothing in this class sets or reads it, so its
        /// value is left to the subclasses.
        /// </summary>
        public bool isListening;

        /// <summary>
        /// Gets the sound cue decoding confidence level.
        /// </summary>
        /// <value>The sound cue decoding confidence level.</value>
        public DecoderConfidenceLevel DecoderConfidenceLevel { get; protected set; }

        #endregion

        #region Private Static Variables

        private static readonly object padlock = new object();

        /// <summary>
        /// Shared across all callers; written only inside the lock in GetInstance and never reset
        /// here.
        /// </summary>
        private static SoundCueManager instance;

        #endregion

        #region Protected Variables

        /// <summary>
        /// Assigned once by _getInstance right after the concrete manager is obtained; null until
        /// then.
        /// </summary>
        protected Action<TriggerEvent> eventCallback;

        #endregion

        #region Abstract Overrides

        /// <summary>
        /// Starts listening for triggers. Overriden by child
        /// </summary>
        public abstract void StartListening();

        /// <summary>
        /// Stops listening for triggers. Overriden by child
        /// </summary>
        public abstract void StopListening();

        /// <summary>
        /// Adds triggers to check for the detected Events
        /// </summary>
        /// <param name="triggerEnvolope">Trigger envolope.</param>
        public abstract void AddTrigger(TriggerMetaEnvolope triggerEnvolope);

        /// <summary>
        /// Removes a trigger from the list or campaign.
        /// </summary>
        /// <param name="triggerEnvolope">Trigger envolope.</param>
        public abstract void RemoveTrigger(TriggerMetaEnvolope triggerEnvolope);

        /// <summary>
        /// Alerts the manager that an event has been detected.
        /// </summary>
        /// <param name="actualEvent">Actual event.</param>
        public abstract void OnEvent(IEvent actualEvent);

        #endregion

        #region Private Statuc Methods

        /// <summary>
        /// Creates the concrete manager for the given sound cue type.
        /// </summary>
        /// <returns>The concrete manager.</returns>
        /// <param name="soundCueType">Sound cue type.</param>
        /// <param name="eventCallback">Event callback.</param>
        private static SoundCueManager _getInstance(SoundCueType soundCueType, Action<TriggerEvent> eventCallback)
        {
            SoundCueManager soundCueManager = null;
            // Any type other than Mufin, not only Intrasonics, falls through to the Intrasonics
            // manager.
            if (soundCueType == SoundCueType.Mufin)
                soundCueManager = MuffinManager.GetInstance();
            else
                soundCueManager = IntrasonicsManager.GetInstance();

            // Assigned after the concrete manager is obtained, so this callback replaces any value
            // the instance held before.
            soundCueManager.eventCallback = eventCallback;
            return soundCueManager;
        }

        #endregion
    }
}
