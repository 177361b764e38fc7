using System;
using System.Collections.Generic;

using MisaTro.Services;
using MisaTro.Unity;

using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;
using UnityEngine;

namespace TaldeVex.Backend.Com
{
    public class CampaignCom : BaseCom
    {
        private enum eEventScripts
        {
            EES_DEFAULT = 0,
            EES_ERROR
        }

        private object _padLock = new object();

        public CampaignCom() : base()
        {
        }

        public override void Initialize()
        {
            MisaTro.Services.Debug.LogInfo("Initialize", MisaTro.Services.Debug.LogTag.Untagged);
        }

        /// <summary>
        /// Tries to get any existing id of a reminder for a campaign. The id will be null otherwise.
        /// </summary>
        /// <param name="campaignId">The identifier of the campaign we want to the check the reminder for</param>
        /// <param name="reminderId">The variable being written to with the id of the  existing reminder for the campaign</param>
        /// <returns>True if this campaign already has a calendar reminder</returns>
        public bool TryGetReminderIdForCampaign(long campaignId, out string reminderId)
        {
            try
            {
                return ControllerRepository.GetCampaignsControllerInstance().TryGetReminderIdForCampaign(campaignId, out reminderId);
            }
            catch (System.Exception e)
            {
                MisaTro.Services.Debug.LogError("Failed with exception = " + e, MisaTro.Services.Debug.LogTag.Untagged);
                reminderId = null;
                return false;
            }
        }

        /// <summary>
        /// Sets a calendar reminder for a campaign
        /// </summary>
        /// <param name="campaignId">The identifier of the campaign we want to set the reminder for</param>
        /// <returns>True if the reminder was added successfully</returns>
        public bool SetReminderForCampaign(long campaignId)
        {
            try
            {
                return ControllerRepository.GetCampaignsControllerInstance().SetReminderForCampaign(campaignId);
            }
            catch (System.Exception e)
            {
                MisaTro.Services.Debug.LogError("Failed with exception = " + e, MisaTro.Services.Debug.LogTag.Untagged);
                throw;
            }
        }

        public List<Campaign> GetFeaturedCampaigns()
        {
            return new List<Campaign>(
                    ControllerRepository.GetCampaignsControllerInstance().GetFeaturedCampaigns()
                );
        }
    }
}
