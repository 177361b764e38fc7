/*
 * Bundles a campaign, the trigger that fired and its time for one path-following session; the
 * constructor sets all three values, and code outside this class cannot reassign them.
 */
using System;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
    public class PathFollowingSessionContext
    {
        public PathFollowingSessionContext(Campaign campaign, CampaignTrigger trigger, DateTime triggerTime)
        {
            Campaign = campaign;
            Trigger = trigger;
            TriggerTime = triggerTime;
        }
        public Campaign Campaign { get; private set; }
        public CampaignTrigger Trigger { get; private set; }
        /// <summary>
        /// Passed in unchanged; nothing here converts it or checks whether it is local or UTC.
        /// </summary>
        public DateTime TriggerTime { get; private set; }
    }
}
