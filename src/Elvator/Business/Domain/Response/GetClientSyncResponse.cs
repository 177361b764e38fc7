/*
 * Response carrying ClientSyncDetails; ToString prints Status and the details, with null details
 * shown as empty.
 */
using Elvator.Business.Domain.Response.Integration;

namespace Elvator.Business.Domain.Response
{
	public class GetClientSyncResponse : BaseResponse
	{
		public GetClientSyncResponse ()
		{
		}
		
		public ClientSyncDetails Details {
			set;
			get;
		}
		
		public override string ToString(){
			return string.Format( "[GetClientSyncResponse: status={0}, details={1}]", Status,Details ); 
		}
	}
}
