/*
 * Looks up the device location on the UI thread and exposes the result through GPSResponse.
 */
using MisaTro.Services;

namespace TaldeVex.Domain.Request
{
	public class GPSRequest : BaseRequest
	{
		public GPSRequest() 
		{
		}
        public GPSResponse GPSResponse
		{
            get;
            private set;
		}

		
        /// <summary>
        /// Returns as soon as the action is queued, so the worker thread ends first. Completion
        /// shows only as Status becoming SUCCESS, and no failure status is ever set here.
        /// </summary>
        protected override void ExecuteAsync()
        {
            ThreadMarshaller.Instance.CallMethodOnUIThread(new MisaTro.Services.MarshallableAction("GPS.Locate", () => {
                GeoLocation.GetGeoLocation((gpsResponse) => {
	                GPSResponse = gpsResponse;
	                Status = RequestStatus.SUCCESS;
	            });
            }));
        }
		
    	public class ReturnCodes : BaseRequest.ReturnCodes
		{		
		}
		
		public new class RequestStatus : ServerRequestStatus
		{			
		}
	}
}
