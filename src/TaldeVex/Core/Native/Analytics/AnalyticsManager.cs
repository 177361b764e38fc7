/*
 * Sends each analytics call to every enabled service. Under a lock, GetInstance builds one static
 * facade and a static array holding one per-service manager, Google or Umeng, for each entry of
 * enabledServices. Each virtual Send or Init method then forwards the same arguments to every
 * element. The per-service classes derive from this one and override those methods, so the
 * forwarded calls run service-specific code. The first successful GetInstance call alone decides
 * the services, and later arguments are ignored.
 */
using System.Collections.Generic;

namespace TaldeVex.Core.Native.Analytics
{
    public class AnalyticsManager : IAnalyticsManager
    {
		#region Private Declarations
		/// <summary>
		/// Public, and reached by the derived managers' constructors. The service array is static
		/// and shared, so a directly created instance forwards to whatever services GetInstance has
		/// set up.
		/// </summary>
		public AnalyticsManager ()
		{
		}

		/// <summary>
		/// Shared by every AnalyticsManager, derived ones included; index i holds the manager for
		/// enabledServices[i].
		/// </summary>
		private static AnalyticsManager[] analyticsManagerInstances;
		private static AnalyticsManager instance;

		private static readonly object padlock = new object();

		private bool sessionStarted;
		#endregion

		#region Properties

		/// <summary>
		/// Set only on the facade by GetInstance; per-service managers keep their own session
		/// state.
		/// </summary>
		public bool SessionStarted
		{
			get 
			{ 
				return sessionStarted;
			}
		}
		#endregion
			        
		#region Factory Method
		/// <summary>
		/// Returns the cached facade when one exists. A null or empty list creates nothing and
		/// returns null, so a later call that has services can still succeed. Example: [GOOGLE,
		/// UMENG] gives a two-slot array with the Google manager at index 0 and the Umeng manager
		/// at index 1.
		/// </summary>
		public static AnalyticsManager GetInstance(string trackingId, string deviceId, string applicationId, List<AnalyticsService> enabledServices)
		{
			lock (padlock) {
				if (instance != null)
					return instance;

				if (enabledServices != null && enabledServices.Count > 0)
				{
					if (analyticsManagerInstances == null)
						analyticsManagerInstances = new AnalyticsManager[enabledServices.Count];

					for (int i = 0 ; i < enabledServices.Count ; ++i)
					{
						if (enabledServices[i] == AnalyticsService.GOOGLE)
						{
							analyticsManagerInstances[i] = GoogleAnalyticsManager.GetInstance(trackingId, deviceId, applicationId);
						}
						else if (enabledServices[i] == AnalyticsService.UMENG)
						{
							analyticsManagerInstances[i] = GoogleMappedUmengAnalyticsManager.GetInstance();
						}
					}

					// The facade's SessionStarted is set true whether or not the Google session
					// actually started.
					instance = new AnalyticsManager();
					instance.sessionStarted = true; // partially lying, but doesn't matter
				}

				return instance;
			}
		}
		#endregion

		#region override methods

		/// <summary>
		/// Every forwarding method does nothing when no services were set up. Otherwise it calls
		/// each array element in index order with the arguments unchanged, and the overloads differ
		/// only in which parameters are enums and which are strings.
		/// </summary>
		public virtual void SendEvent (EventCategory category, ActionType action, string buttonName, long aValue)
		{
			if (analyticsManagerInstances != null && analyticsManagerInstances.Length > 0)
			{
				foreach (AnalyticsManager analyticsManagerInstance in analyticsManagerInstances)
				{
					analyticsManagerInstance.SendEvent(category, action, buttonName, aValue);
				}
			}
		}

		public virtual void SendEvent (string category, string action, string buttonName, long aValue)
		{
			if (analyticsManagerInstances != null && analyticsManagerInstances.Length > 0)
			{
				foreach (AnalyticsManager analyticsManagerInstance in analyticsManagerInstances)
				{
					analyticsManagerInstance.SendEvent(category, action, buttonName, aValue);
				}
			}
		}

		public virtual void SendEvent (EventCategory category, string action, string buttonName, long aValue)
		{
			if (analyticsManagerInstances != null && analyticsManagerInstances.Length > 0)
			{
				foreach (AnalyticsManager analyticsManagerInstance in analyticsManagerInstances)
				{
					analyticsManagerInstance.SendEvent(category, action, buttonName, aValue);
				}
			}
		}

		public virtual void SendEventWithCustomDimension (EventCategory category, ActionType action, string buttonName, long aValue, CustomDimensionType customDimensionType, string dimensionValue)
		{
			if (analyticsManagerInstances != null && analyticsManagerInstances.Length > 0)
			{
				foreach (AnalyticsManager analyticsManagerInstance in analyticsManagerInstances)
				{
					analyticsManagerInstance.SendEventWithCustomDimension (category, action, buttonName, aValue, customDimensionType, dimensionValue);	
				}
			}
		}

		public virtual void SendEventWithCustomDimensions(EventCategory category, ActionType action, string buttonName, long aValue, CustomDimension[] customDimensions)
		{
			if (analyticsManagerInstances != null && analyticsManagerInstances.Length > 0)
			{
				foreach (AnalyticsManager analyticsManagerInstance in analyticsManagerInstances)
				{
					analyticsManagerInstance.SendEventWithCustomDimensions(category, action, buttonName, aValue, customDimensions);	
				}
			}
		}

		public virtual void SendEventWithCustomDimensions(EventCategory category, string action, string buttonName, long aValue, CustomDimension[] customDimensions)
		{
			if (analyticsManagerInstances != null && analyticsManagerInstances.Length > 0)
			{
				foreach (AnalyticsManager analyticsManagerInstance in analyticsManagerInstances)
				{
					analyticsManagerInstance.SendEventWithCustomDimensions(category, action, buttonName, aValue, customDimensions);	
				}
			}
		}

		public virtual void SendEventWithCustomDimensions(string category, string action, string buttonName, long aValue, CustomDimension[] customDimensions)
		{
			if (analyticsManagerInstances != null && analyticsManagerInstances.Length > 0)
			{
				foreach (AnalyticsManager analyticsManagerInstance in analyticsManagerInstances)
				{
					analyticsManagerInstance.SendEventWithCustomDimensions(category, action, buttonName, aValue, customDimensions);	
				}
			}
		}
		
		public virtual void SendView(string page)
		{
			if (analyticsManagerInstances != null && analyticsManagerInstances.Length > 0)
			{
				foreach (AnalyticsManager analyticsManagerInstance in analyticsManagerInstances)
				{
					analyticsManagerInstance.SendView(page);
				}
			}
		}
		
		public virtual void SendViewWithCustomDimension(string page, CustomDimensionType customDimensionType, string dimensionValue)
		{
			if (analyticsManagerInstances != null && analyticsManagerInstances.Length > 0)
			{
				foreach (AnalyticsManager analyticsManagerInstance in analyticsManagerInstances)
				{
					analyticsManagerInstance.SendViewWithCustomDimension(page, customDimensionType, dimensionValue);
				}
			}
		}
		
		public virtual void SendViewWithCustomDimensions(string page, CustomDimension[] customDimensions)
		{
			if (analyticsManagerInstances != null && analyticsManagerInstances.Length > 0)
			{
				foreach (AnalyticsManager analyticsManagerInstance in analyticsManagerInstances)
				{
					analyticsManagerInstance.SendViewWithCustomDimensions(page, customDimensions);
				}
			}
		}
		
		public virtual void InitPlayer(string applicationId, int? age, Domain.Model.Player.GenderChoice genderChoice)
		{
			if (analyticsManagerInstances != null && analyticsManagerInstances.Length > 0)
			{
				foreach (AnalyticsManager analyticsManagerInstance in analyticsManagerInstances)
				{
					analyticsManagerInstance.InitPlayer(applicationId, age, genderChoice);
				}
			}
		}	 

        public virtual void SendException(string description, bool fatal)
        {
            if (analyticsManagerInstances != null && analyticsManagerInstances.Length > 0)
            {
                foreach (AnalyticsManager analyticsManagerInstance in analyticsManagerInstances)
                {
                    analyticsManagerInstance.SendException(description, fatal);
                }
            }            
        }
		#endregion
    }
}
