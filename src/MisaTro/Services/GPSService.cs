using UnityEngine;

namespace MisaTro.Services
{
	/// <summary>
	/// Location information encapsulated as a reusable value object.
	/// </summary>
	public class LocationInfo {

		public LocationInfo(float latitude, float longitude, float altitude) {
			Latitude = latitude;
			Longitude = longitude;
			Altitude = altitude;
		}

		public float Latitude {
			get;
			private set;
		}

		public float Longitude {
			get;
			private set;
		}

		public float Altitude {
			get;
			private set;
		}

		public override string ToString ()
		{
			return string.Format ("[LocationInfo: Latitude={0}, Longitude={1}, Altitude={2}]", Latitude, Longitude, Altitude);
		}
	}

	/// <summary>
	/// Models response returned by the LocationService.
	/// </summary>
	public class GPSResponse {
	
		public enum ReturnCode {
			/// <summary>
			/// Indicates that location was found, and therefore the Coordinates fields will have non-default
			/// values.
			/// </summary>
			LOCATION_FOUND,
			/// <summary>
			/// A permission denied was returned by the location API. Possibly the user refused a user prompt
			/// or turned off location services. Check device setting.
			/// </summary>
			PERMISSION_DENIED,
			/// <summary>
			/// A TIMEOUT would indicate that a certain amount of time elapsed before we could obtain a location.
			/// This could be possibly because a user refused a user prompt, which would mean the native location
			/// permissions window could no longer be presented. Developers must keep this in mind.
			/// </summary>
			TIMEOUT,
			SERVICE_FAILED,
		}

		/// <summary>
		/// Returns the status status.
		/// </summary>
		/// <value>The type of the return status. Location was either found OR status was not setup</value>
		public ReturnCode ReturnStatus {
			get;
			private set;
		}
			
		/// <summary>
		/// Coordinates of the location found by the GPS.
		/// </summary>
		/// <value>Possibly non-NULL. Will only get these values when return status is LOCATION_FOUND</value>
		public LocationInfo Coordinates {
			get;
			private set;
		}

		private GPSResponse() {

		}

		public static GPSResponse CreateResponse(ReturnCode returnStatus, float latitude, float longitude, float altitude) {
			GPSResponse retval = CreateResponse (returnStatus);			
            retval.Coordinates = new LocationInfo(latitude, longitude, altitude);
			return retval;
		}


		public static GPSResponse CreateResponse(ReturnCode returnStatus) {
			return new GPSResponse () {
                ReturnStatus = returnStatus,
            };
		}

        public override string ToString()
        {
            return string.Format("[GPSResponse: ReturnStatus={0}, Coordinates={1}]", ReturnStatus, Coordinates);
        }
    }
}
