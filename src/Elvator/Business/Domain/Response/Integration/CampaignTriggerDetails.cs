/*
 * Holds one campaign trigger's settings, every one a string, including requiredConfidenceLevel,
 * triggerOffset and blackOutPeriod, so any numeric use of them needs parsing first.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class CampaignTriggerDetails
	{
		public CampaignTriggerDetails ()
		{
		}

		public string triggerType {
			get;
			set;
		}

		public string triggerCueId {
			get;
			set;
		}

		public string meta1 {
			get;
			set;
		}

		public string meta2 {
			get;
			set;
		}

		public string arType {
			get;
			set;
		}

		public string requiredConfidenceLevel {
			get;
			set;
		}

		public string triggerOffset {
			get;
			set;
		}

		public string blackOutPeriod {
			get;
			set;
		}

		public override string ToString ()
		{
			// Eight arguments fill {0} to {7} in order; null values print as empty text.
			return string.Format ("[CampaignTriggerDetails: TriggerType={0}, TriggerCueId={1}, Meta1={2}, " +
				"Meta2={3}, ArType={4}, RequiredConfidenceLevel={5}, TriggerOffset={6}, blackOutPeriod={7} ]",
				triggerType, triggerCueId, meta1, meta2, arType, requiredConfidenceLevel, triggerOffset, blackOutPeriod);
		}
	}
}
