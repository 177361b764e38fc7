/*
 * A lazily created singleton that passes location requests to an adapter. The adapter must be
 * assigned before GetGeoLocation is called, or it throws. The result arrives only through the
 * callback.
 */
using System;

namespace MisaTro.Services
{
	public class GeoLocation
	{
		private static GeoLocation _sharedInstance = null;

		private static System.Object _LOCK = new System.Object();
		public static GeoLocation Instance {
			get {
				lock(_LOCK){
					if (_sharedInstance == null) {
						_sharedInstance = new GeoLocation ();
					}
					return _sharedInstance;

				}
			}
		}
	
		public IGeoLocation Adapter {
			set;
			get;
		}
		
		public static void GetGeoLocation(Action<GPSResponse> onGeoLocationDone) {
			
			if (GeoLocation.Instance.Adapter == null) {
				throw new InvalidOperationException ("Cannot use geolocation service yet. Adapter has not been set. Race condition?");
			}
			
			GeoLocation.Instance.Adapter.GetGeoLocation (onGeoLocationDone);
		}
	}
}
