/*
 * Response carrying a CampaignsUpdate; ToString places Status and the update side by side with no
 * separator.
 */
namespace Elvator.Business.Domain.Response
{
	public class GetCampaignsUpdateResponse : BaseResponse
	{
		public GetCampaignsUpdateResponse ()
		{
		}
		
		public CampaignsUpdate CampaignsUpdate {
			set;
			get;
		}
		
		public override string ToString(){
			return "GetCampaignsUpdateResponse [" + Status + CampaignsUpdate + "]"; 
		}
	}
}
