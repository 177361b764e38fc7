using UnityEngine;

namespace MisaTro.Services
{
	/// <summary>
	/// Centralized place for storing all application level notifications.
	/// </summary>
	public static class JalnomexNotification {
	
		public enum EventType {
			DEFAULT,
			VIEW,
			ACTION,
		}
		
		public class AnalyticsEventOccured : Notification {
			public EventType eventType;
			public string sourceIdentifier; //view specific identifier
		}

		/// <summary>
		/// Posted when device orientation changes.
		/// </summary>
		public class DeviceOrientationChanged : Notification {
			public ScreenOrientation newOrientation;
		}

		/// <summary>
		/// Posting when network goes on/off.
		/// </summary>
		public class NetworkAvailabilityChanged : Notification {
			public NetworkAvailability availability;
		}

		/// <summary>
		/// Describes whether the device has network connectivity.
		/// </summary>
		public enum NetworkAvailability {
			ViaLocalAreaNetwork        ,
			ViaCarrierDataNetwork      ,
			None                       
		}
	}
}
