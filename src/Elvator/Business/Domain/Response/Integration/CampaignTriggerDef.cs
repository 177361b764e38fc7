/*
 * Ties a numeric triggerId to its CampaignTriggerDetails; ToString nests the details' own text,
 * which prints empty when details is null.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class CampaignTriggerDef
	{
		public CampaignTriggerDef ()
		{
		}

		public long triggerId {
			get;
			set;
		}

		public CampaignTriggerDetails details {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[CampaignTriggerDef: triggerId={0}, details={1}]",triggerId,details);
		}
	}
}
