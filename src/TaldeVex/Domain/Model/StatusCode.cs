using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum StatusCode
    {
        /// <summary>
        /// Success
        /// </summary>
        SUCCESS = 0,

        /// <summary>
        /// An exception occured in the event engine.
        /// </summary>
        ID_ERROR_EVENT_ENGINE = 1,

        /// <summary>
        /// The microphone has been lost (usually due to being used in another application).
        /// </summary>
        ID_ERROR_MIC_LOST = 2
    }
}
