/*
 * Response carrying one CampaignDef under the lowercase property campaign; ToString prints Status
 * and the campaign.
 */
using Elvator.Business.Domain.Response.Integration;

namespace Elvator.Business.Domain.Response{
	public class GetCampaignResponse : BaseResponse{
	
		public GetCampaignResponse () {
		}
		
		public Integration.CampaignDef campaign{
			set;
			get;
		}
		
		public override string ToString() {
			return string.Format( "[GetCampaignResponse: Status={0}, Campaign={1}]", this.Status, campaign ); 
		}
	}
}
