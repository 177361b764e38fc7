/*
 * Pairs a campaign id with a state string; ToString prints both, with a null state shown as empty.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class CampaignConfig
	{
		public CampaignConfig ()
		{
			
		}
		
		public long CampaignId{
			set;
			get;
		}
		
		public string State{
			set;
			get;
		}
		
		public override string ToString (){
			return string.Format ("[CampaignConfig: CampaignId={0}, State={1}]", CampaignId, State);
		}
		
	}
}
