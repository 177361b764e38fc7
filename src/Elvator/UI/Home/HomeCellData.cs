/*
 * Holds what a home carousel cell shows of a campaign: its id, its promo title and its header
 * image as a texture. A null campaign leaves the id at 0 and no title or image. Dispose destroys
 * the texture the constructor made.
 */
using UnityEngine;

using JaldaTor.Control;
using MisaTro.Unity;
using TaldeVex.Domain.Model;

namespace Elvator.UI.Home
{
    /// <summary>Cell data of a featured campaign on the home carousel.</summary>
    public class HomeCellData : UIListCellData, IHomeCellData
    {
        public HomeCellData(Campaign campaign)
        {
            if (campaign == null) return;
            CampaignId = campaign.CampaignId;
            FeatureTitle = campaign.PromoTitle;
            if (AssetConverter.IsConvertibleToTexture2D(campaign.HeaderImage))
                FeatureImage = AssetConverter.ToTexture2D(campaign.HeaderImage);
        }

        public long CampaignId { get; private set; }
        public string FeatureTitle { get; private set; }
        public Texture2D FeatureImage { get; private set; }

        public override void Dispose()
        {
            if (FeatureImage != null)
            {
                Object.Destroy(FeatureImage);
                FeatureImage = null;
            }
        }
    }
}
