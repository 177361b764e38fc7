/*
 * Holds one detection reported by the Mufin SDK: the matched event id, its confidence level and an
 * offset. It is passed on to the managers as an IEvent.
 */
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Native.SoundCue.Muffin
{
    /// <summary>
    /// Class representing a Mufin event
    /// </summary>
    public class MufinEvent : IEvent
    {
        #region Properties

        public string EventId
        {
            get;
            set;
        }

        public int ConfidenceLevel
        {
            get;
            set;
        }

        public long Offset
        {
            get;
            set;
        }
        #endregion
    }
}
