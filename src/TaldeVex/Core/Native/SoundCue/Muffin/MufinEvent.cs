/*
 * Data holder for one Mufin identification result, filled by MuffinEventListener from
 * eventId:confidence:offset text and read by MuffinManager.OnEvent.
 */
namespace TaldeVex.Core.Native.SoundCue.Muffin
{
    using TaldeVex.Domain.Model;
    using UnityEngine;

    public class MufinEvent : IEvent
    {
        private string eventId;
        private int confidenceLevel;
        private long offset;

        public MufinEvent()
        {

        }

        public string EventId
        {
            get
            {
                return eventId;
            }

            set
            {
                eventId = value;
            }
        }

        /// <summary>
        /// Compared with the trigger's RequiredConfidenceLevel using a strict greater-than.
        /// </summary>
        public int ConfidenceLevel
        {
            get
            {
                return confidenceLevel;
            }

            set
            {
                confidenceLevel = value;
            }
        }

        /// <summary>
        /// Milliseconds that MuffinManager.OnEvent subtracts from the current time to get the cue's
        /// start; 0 when unset.
        /// </summary>
        public long Offset
        {
            get
            {
                return offset;
            }

            set
            {
                offset = value;
            }
        }
    }
}
