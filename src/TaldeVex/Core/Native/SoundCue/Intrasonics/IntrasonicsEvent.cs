/*
 * Plain data holders for one Intrasonics callback. IntrasonicsEvent carries an EventCategory that
 * says which payload is filled: TimingEventInfo for timing events, ErrorInfo for errors,
 * DecoderConfidenceLevel for confidence changes. The other payloads keep their defaults.
 * IntrasonicsEventListener builds these objects from native strings, and IntrasonicsManager reads
 * them by category.
 */
namespace TaldeVex.Core.Native.SoundCue.Intrasonics
{
    using TaldeVex.Domain.Model;
    using System;

    /// <summary>
    /// Built from a "type:value:timestamp" string; unset fields keep their defaults, so
    /// TimingEventTimestamp is DateTime.MinValue when the timestamp was missing or not numeric.
    /// </summary>
    public class TimingEventInfo
    {
        private TimingEventType timingEventType;
        /// <summary>
        /// Holds the cue id that IntrasonicsManager copies into TriggerEvent.TriggerCueId for
        /// ID_EVENT.
        /// </summary>
        private string timingEventValue;
        private DateTime timingEventTimestamp;

        public TimingEventInfo()
        {

        }

        public TimingEventType TimingEventType
        {
            get
            {
                return timingEventType;
            }

            set
            {
                timingEventType = value;
            }
        }

        public string TimingEventValue
        {
            get
            {
                return timingEventValue;
            }
            set
            {
                this.timingEventValue = value;
            }
        }

        public DateTime TimingEventTimestamp
        {
            get
            {
                return timingEventTimestamp;
            }
            set
            {
                this.timingEventTimestamp = value;
            }
        }
    }

    /// <summary>
    /// Same three-part layout as TimingEventInfo: code, description and epoch timestamp; a
    /// timestamp that did not parse stays DateTime.MinValue.
    /// </summary>
    public class ErrorInfo
    {
        private ErrorCode errorCode;
        private string errorDesc;
        private DateTime errorTimestamp;

        public ErrorInfo()
        {

        }

        /// <summary>
        /// Keeps default(ErrorCode) when the code field was empty, since only a non-empty field is
        /// parsed.
        /// </summary>
        public ErrorCode ErrorCode
        {
            get
            {
                return errorCode;
            }

            set
            {
                errorCode = value;
            }
        }

        public string ErrorDesc
        {
            get
            {
                return errorDesc;
            }

            set
            {
                errorDesc = value;
            }
        }

        public DateTime ErrorTimestamp
        {
            get
            {
                return errorTimestamp;
            }

            set
            {
                errorTimestamp = value;
            }
        }
    }

    /// <summary>
    /// The listener sets only the payload that matches EventCategory, so reading TimingEventInfo or
    /// ErrorInfo for another category gives null.
    /// </summary>
    public class IntrasonicsEvent : IEvent
    {
        private EventCategory eventCategory;
        private DecoderConfidenceLevel decoderConfidenceLevel;
        private TimingEventInfo timingEventInfo;
        private ErrorInfo errorInfo;

        public IntrasonicsEvent()
        {

        }

        public TimingEventInfo TimingEventInfo
        {
            get
            {
                return timingEventInfo;
            }
            set
            {
                this.timingEventInfo = value;
            }
        }

        public ErrorInfo ErrorInfo
        {
            get
            {
                return errorInfo;
            }
            set
            {
                this.errorInfo = value;
            }
        }

        public EventCategory EventCategory
        {
            get
            {
                return eventCategory;
            }

            set
            {
                eventCategory = value;
            }
        }

        public DecoderConfidenceLevel DecoderConfidenceLevel
        {
            get
            {
                return decoderConfidenceLevel;
            }

            set
            {
                decoderConfidenceLevel = value;
            }
        }
    }
}
