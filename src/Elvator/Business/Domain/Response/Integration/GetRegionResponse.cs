/*
 * Response carrying one Region; ToString prints the region but not Status.
 */
using TaldeVex.Domain.Model;

namespace Elvator.Business.Domain.Response.Integration
{
	public class GetRegionResponse : BaseResponse
	{
		public GetRegionResponse ()
		{
		}

		public Region Region {
			set;
			get;
		}

		public override string ToString(){
			return string.Format("[GetRegionResponse: Region={0}]", Region);
		}
	}
}
