/*
 * Pairs a CampaignConfig with a CampaignDef, the unit that CampaignsUpdate lists; ToString shows
 * both, printing null parts empty.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class CampaignInfo
	{
		public CampaignInfo ()
		{
		}

		public CampaignConfig Config {
			get;
			set;
		}
		public CampaignDef Campaign {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[CampaignInfo: Config={0}, Campaign={1}]",Config,Campaign);
		}
	}
}
