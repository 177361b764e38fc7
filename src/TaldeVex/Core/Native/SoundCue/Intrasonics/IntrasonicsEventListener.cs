/*
 * Receives Intrasonics callbacks sent by native code to this component's GameObject. It parses the
 * strings into IntrasonicsEvent objects and passes each one to
 * IntrasonicsManager.GetInstance().OnEvent. Init must run before listening starts, because the
 * platform managers pass listenerCallbackRefName to native code. Confidence strings map to a
 * level, while timing and error strings are split on ':' into three fields; input that cannot be
 * parsed is dropped instead of forwarded.
 */
namespace TaldeVex.Core.Native.SoundCue.Intrasonics
{
    using UnityEngine;
    using System.Collections.Generic;
    using MisaTro.Services;
    using MisaTro.Utilities;

    public class IntrasonicsEventListener : MonoBehaviour
    {
        /// <summary>
        /// Text codes from the native side; each parse method compares the incoming field with
        /// these exactly, case included.
        /// </summary>
        private const string ERROR_ID_ERROR_EVENT_ENGINE_TEXT = "ID_ERROR_EVENT_ENGINE";
        private const string ERROR_ID_ERROR_MIC_LOST_TEXT = "ID_ERROR_MIC_LOST";
        private const string DECODER_CONFIDENCE_LEVEL_HIGH_TEXT = "ID_CONFIDENCE_HIGH";
        private const string DECODER_CONFIDENCE_LEVEL_MEDIUM_TEXT = "ID_CONFIDENCE_MEDIUM";
        private const string DECODER_CONFIDENCE_LEVEL_LOW_TEXT = "ID_CONFIDENCE_LOW";
        private const string DECODER_CONFIDENCE_LEVEL_UNKNOWN_TEXT = "ID_CONFIDENCE_UNKNOWN";
        private const string TIMING_EVENT_TYPE_ID_EVENT_TEXT = "ID_EVENT";
        /// <summary>
        /// Has no case in ParseTimingEventType; that value is reached only as the default for
        /// unrecognised text.
        /// </summary>
        private const string TIMING_EVENT_TYPE_ID_EVENT_EE_INTERRUPTED_TEXT = "ID_EVENT_EE_INTERRUPTED";
        private const string TIMING_EVENT_TYPE_ID_EVENT_EE_TIMEOUT_TEXT = "ID_EVENT_EE_TIMEOUT";
        private const string TIMING_EVENT_TYPE_ID_EVENT_EE_END_TEXT = "ID_EVENT_EE_END";
        private const string TIMING_EVENT_TYPE_ID_EVENT_EE_SYNC_TEXT = "ID_EVENT_EE_SYNC";
        private const string TIMING_EVENT_TYPE_ID_EVENT_EE_EVENT_TEXT = "ID_EVENT_EE_EVENT";

        /// <summary>
        /// Separator for timing and error payloads. A value containing ':' shifts the timestamp:
        /// "ID_EVENT:a:b:123" splits into four parts, "b" fails to parse, and the timestamp stays
        /// unset.
        /// </summary>
        private const char DEFAULT_SEP = ':';

        /// <summary>
        /// Static so the platform managers can read the name without a reference to this component;
        /// holds the name from the last Init.
        /// </summary>
        public static string listenerCallbackRefName;
        static Dictionary<string, int> td;
        static Dictionary<string, int> te;
        static Dictionary<string, int> tf;

        public void Init()
        {
            // Reads the object's current name, so any renaming must happen before Init.
            listenerCallbackRefName = gameObject.name;
            MisaTro.Services.Debug.LogDebug("listenerCallbackRefName: " + listenerCallbackRefName, MisaTro.Services.Debug.LogTag.Untagged);
        }

        /// <summary>
        /// Receiver when decoder confidence has changed
        /// </summary>
        public void onIntrasonicsDecoderConfidenceChange(string decoderConfidenceStr)
        {
            MisaTro.Services.Debug.LogDebug("IntrasonicsEventListener:onIntrasonicsDecoderConfidenceChange: " + decoderConfidenceStr, 
                MisaTro.Services.Debug.LogTag.Untagged);
            // Null or empty input is ignored; any other text becomes an event, and unrecognised
            // text maps to UNKNOWN.
            if (!string.IsNullOrEmpty(decoderConfidenceStr))
            {
                IntrasonicsEvent intrasonicsEvent = new IntrasonicsEvent();
                intrasonicsEvent.EventCategory = EventCategory.CONFIDENCE;
                intrasonicsEvent.DecoderConfidenceLevel = ParseDecoderConfidenceLevel(decoderConfidenceStr);
                IntrasonicsManager.GetInstance().OnEvent(intrasonicsEvent);
            }
        }

        /// <summary>
        /// Receiver for timing events from Intrasonics SDK
        /// </summary>
        public void onIntrasonicsDecoderEvent(string decoderEventText)
        {
            UnityEngine.Debug.Log("IntrasonicsEventListener:onIntrasonicsDecoderEvent: " + decoderEventText);
            TimingEventInfo timingEventInfo = null;
            // ParseTimingEventInfo returns null for fewer than three fields, and that null stops
            // the event below.
            if (!string.IsNullOrEmpty(decoderEventText))
            {
                timingEventInfo = ParseTimingEventInfo(decoderEventText);
            }

            if (timingEventInfo != null)
            {
                IntrasonicsEvent intrasonicEvent = new IntrasonicsEvent();
                intrasonicEvent.EventCategory = EventCategory.TIMING;
                intrasonicEvent.TimingEventInfo = timingEventInfo;
                IntrasonicsManager.GetInstance().OnEvent(intrasonicEvent);
            }
        }

        /// <summary>
        /// Receiver for error events from Intrasonics SDK
        /// </summary>
        public void onIntrasonicsDecoderError(string decoderErrorText)
        {
            MisaTro.Services.Debug.LogDebug("IntrasonicsEventListener:onIntrasonicsDecoderError: " + decoderErrorText, 
                MisaTro.Services.Debug.LogTag.Untagged);
            // No separate null check is needed because ParseErrorInfo returns null for null or
            // empty text.
            ErrorInfo errorInfo = ParseErrorInfo(decoderErrorText);
            if (errorInfo != null)
            {
                IntrasonicsEvent intrasonicEvent = new IntrasonicsEvent();
                intrasonicEvent.EventCategory = EventCategory.ERROR;
                intrasonicEvent.ErrorInfo = errorInfo;
                IntrasonicsManager.GetInstance().OnEvent(intrasonicEvent);
            }
        }

        /// <summary>
        /// Needs at least three fields; extra fields are ignored. "ID_EVENT:42:123" gives type
        /// ID_EVENT, value "42" and the timestamp DateTimeUtils.GetDateTimeFromEpoch(123), while
        /// "ID_EVENT:42" gives null.
        /// </summary>
        private TimingEventInfo ParseTimingEventInfo(string timingEventInfoText)
        {
            if (!string.IsNullOrEmpty(timingEventInfoText))
            {
                string[] eiParms = timingEventInfoText.Split(DEFAULT_SEP);
                if (eiParms.Length > 2)
                {
                    TimingEventInfo timingEventInfo = new TimingEventInfo();
                    // Empty fields are skipped and keep defaults, so an empty type leaves
                    // default(TimingEventType) rather than the INTERRUPTED fallback.
                    if (!string.IsNullOrEmpty(eiParms[0]))
                    {
                        timingEventInfo.TimingEventType = ParseTimingEventType(eiParms[0]);
                    }

                    if (!string.IsNullOrEmpty(eiParms[1]))
                    {
                        timingEventInfo.TimingEventValue = eiParms[1];
                    }

                    // A timestamp that is not numeric or out of range fails TryParse and stays
                    // DateTime.MinValue; the event is still returned.
                    long timeStamp;
                    if (!string.IsNullOrEmpty(eiParms[2]) &&
                        long.TryParse(eiParms[2], out timeStamp))
                    {
                        timingEventInfo.TimingEventTimestamp = DateTimeUtils.GetDateTimeFromEpoch(timeStamp);
                    }

                    return timingEventInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Same rules as ParseTimingEventInfo: code, description and epoch timestamp, at least
        /// three fields, and empty fields skipped.
        /// </summary>
        private ErrorInfo ParseErrorInfo(string errorInfoText)
        {
            if (!string.IsNullOrEmpty(errorInfoText))
            {
                string[] eiParms = errorInfoText.Split(DEFAULT_SEP);
                if (eiParms.Length > 2)
                {
                    ErrorInfo errorInfo = new ErrorInfo();
                    if (!string.IsNullOrEmpty(eiParms[0]))
                    {
                        errorInfo.ErrorCode = ParseErrorCode(eiParms[0]);
                    }

                    if (!string.IsNullOrEmpty(eiParms[1]))
                    {
                        errorInfo.ErrorDesc = eiParms[1];
                    }

                    long timeStamp;
                    if (!string.IsNullOrEmpty(eiParms[2]) &&
                        long.TryParse(eiParms[2], out timeStamp))
                    {
                        errorInfo.ErrorTimestamp = DateTimeUtils.GetDateTimeFromEpoch(timeStamp);
                    }

                    return errorInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Exact matches only. Every unrecognised string returns INTERRUPTED, so it still yields a
        /// timing event, which IntrasonicsManager ignores because it acts only on ID_EVENT.
        /// </summary>
        private TimingEventType ParseTimingEventType(string timingEventTypeText)
        {
            switch (timingEventTypeText)
            {
                case TIMING_EVENT_TYPE_ID_EVENT_TEXT:
                    return TimingEventType.ID_EVENT;
                case TIMING_EVENT_TYPE_ID_EVENT_EE_TIMEOUT_TEXT:
                    return TimingEventType.ID_EVENT_EE_TIMEOUT;
                case TIMING_EVENT_TYPE_ID_EVENT_EE_END_TEXT:
                    return TimingEventType.ID_EVENT_EE_END;
                case TIMING_EVENT_TYPE_ID_EVENT_EE_SYNC_TEXT:
                    return TimingEventType.ID_EVENT_EE_SYNC;
                case TIMING_EVENT_TYPE_ID_EVENT_EE_EVENT_TEXT:
                    return TimingEventType.ID_EVENT_EE_EVENT;
                default:
                    return TimingEventType.ID_EVENT_EE_INTERRUPTED;
            }
        }

        /// <summary>
        /// Only the mic-lost text is recognised; every other string, the engine-error text
        /// included, maps to ID_ERROR_EVENT_ENGINE.
        /// </summary>
        private ErrorCode ParseErrorCode(string errorCodeText)
        {
            switch (errorCodeText)
            {
                case ERROR_ID_ERROR_MIC_LOST_TEXT:
                    return ErrorCode.ID_ERROR_MIC_LOST;
                default:
                    return ErrorCode.ID_ERROR_EVENT_ENGINE;
            }
        }

        /// <summary>
        /// Unrecognised text, including the UNKNOWN constant, returns UNKNOWN.
        /// </summary>
        private DecoderConfidenceLevel ParseDecoderConfidenceLevel(string decoderConfidenceLevelText)
        {
            switch (decoderConfidenceLevelText)
            {
                case DECODER_CONFIDENCE_LEVEL_HIGH_TEXT:
                    return DecoderConfidenceLevel.HIGH;
                case DECODER_CONFIDENCE_LEVEL_MEDIUM_TEXT:
                    return DecoderConfidenceLevel.MEDIUM;
                case DECODER_CONFIDENCE_LEVEL_LOW_TEXT:
                    return DecoderConfidenceLevel.LOW;
                default:
                    return DecoderConfidenceLevel.UNKNOWN;
            }
        }
    }
}
