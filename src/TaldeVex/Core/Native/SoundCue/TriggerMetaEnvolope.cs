using System;
using TaldeVex.Domain.Model;
using System.Collections.Generic;

namespace TaldeVex.Core.Native.SoundCue
{
	/// <summary>
	///  Class which holds each trigger with its metadata and last trigger time
	/// </summary>
	public class TriggerMetaEnvolope
	{
        #region Properties

        /// <summary>
        /// Gets or sets the meta data
        /// </summary>
        /// <value>The meta data.</value>
        public List<string> MetaData { get; set; }

        /// <summary>
        /// Gets or sets the trigger.
        /// </summary>
        /// <value>The trigger.</value>
        public CampaignTrigger Trigger { get; set; }

        /// <summary>
        /// Gets or sets the last time each trigger was triggered
        /// </summary>
        /// <value>The last trigger time.</value>
        public DateTime LastTriggerTime { get; set; }

        #endregion
    }
}
