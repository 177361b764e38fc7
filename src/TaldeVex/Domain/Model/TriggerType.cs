using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum TriggerType
    {
        /// <summary>
        /// Audio trigger by client
        /// </summary>
        AUDIOCUE,

        /// <summary>
        /// Augmented Reality
        /// </summary>
        AR,

        /// <summary>
        /// Audio trigger by server on "download" command from client
        /// </summary>
        ONDOWNLOAD,

        /// <summary>
        /// Audio trigger by server on streaming begin
        /// </summary>
        ALWAYS, 

        /// <summary>
        /// Audio/Message rebranding trigger during preview (by server period)
        /// </summary>
        ONREBRAND,

        /// <summary>
        /// Trigger by Rule Engine
        /// </summary>
        FEATURE,

        MODEL,

        AR_META,

        PUSH,

        AUDIOCUE_MUFIN,

        UNKNOWN = 99
    }
}
