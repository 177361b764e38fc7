using UnityEngine;
using MisaTro.Services;
using static MisaTro.Services.JalnomexNotification;


namespace MisaTro.Unity 
{
	/// <summary>
	/// A MonoBehaviour which checks network connectivity by polling. Enabled to broadcast.
	/// </summary>
	public class NetworkMonitor : MonoBehaviour
	{
#region MEMBERS

		private bool 	initialized;
		private float 	timer;
		public 	float 	pollIntervalSeconds = 2.0f;

#endregion

#region PROPERTIES

		public NetworkAvailability LatestAvailability { private set; get; }

#endregion

#region PUBLIC

		/// <summary>
		/// Performs initial network status check.
		/// </summary>
		public void Init()
		{
			if (initialized)
			{
				return;
			}

			LatestAvailability 	= GetNetworkState();
			initialized 		= true;
		}

#endregion

#region PRIVATE

		/// <summary>
		/// Gets the network state.
		/// </summary>
		/// <returns>The network state.</returns>
		private NetworkAvailability GetNetworkState()
		{
			// Abort has there is no point using any other notification
            if ( Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
            {
                return NetworkAvailability.ViaLocalAreaNetwork;
            }

            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return NetworkAvailability.ViaCarrierDataNetwork;

                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return NetworkAvailability.ViaLocalAreaNetwork;
            }

            return NetworkAvailability.None;
		}

#endregion

#region UTILITY

		/// <summary>
		/// Returns true if there is an internet connection; false if there is none.
		/// Only a snapshot since the last Update.
		/// </summary>
		/// <returns><c>true</c>, if there is an internet connection, <c>false</c> if there is none</returns>
		public bool IsInternetConnected()
		{
			NetworkAvailability latestAvailability = GetNetworkState();

			if (LatestAvailability == NetworkAvailability.None)
			{
				return false;
			} 
			else 
			{
				return true;
			}
		}
#endregion

#region MONOBEHAVIOUR LIFECYCLE

		public void Update()
		{
			timer += Time.deltaTime;

			if (timer < pollIntervalSeconds)
			{
				return;
			}

			timer = 0.0f;

            if (!initialized)
            {
                Init();
            }

            NetworkAvailability currentNetworkAvailability 	= GetNetworkState();

			// is there a change in the network state.
			if (LatestAvailability == currentNetworkAvailability)
			{
				return;	
			}

			LatestAvailability = currentNetworkAvailability;

			NotificationCenter.PostNotification(new NetworkAvailabilityChanged { availability = LatestAvailability });
		}

#endregion
	}
}
