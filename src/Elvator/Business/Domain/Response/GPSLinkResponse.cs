/*
 * Response carrying one link string; ToString prints LinkURL but not the inherited Status.
 */
namespace Elvator.Business.Domain.Response
{
	public class GPSLinkResponse : BaseResponse
	{
		public GPSLinkResponse ()
		{
		}
		
		public string LinkURL {
			set;
			get;
		}
		
		public override string ToString(){
			return string.Format("[GPSLinkResponse: LinkURL={0}]", LinkURL);
		} 
	}
}
