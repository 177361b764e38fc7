/*
 * Sends analytics to Google through an EasyAnalytics tracker, acting as the Google service behind
 * AnalyticsManager. GetInstance creates a single instance under a lock: it stores the ids in
 * static fields, registers the tracking id and starts a session that sets the device and
 * application id dimensions. Every send is wrapped in a named MarshallableAction and handed to
 * ThreadMarshaller to run on the UI thread, while tracker setup and session start run on the
 * calling thread. Custom dimensions are set on the tracker before the event or view they belong
 * to.
 */
using MisaTro.Services;
using Elvator.Services;

using TaldeVex.Core;
using Elvator.Core;

using TaldeVex.Core.Controller;
using MisaTro.Utilities;
using System;


namespace TaldeVex.Core.Native.Analytics
{
    public class GoogleAnalyticsManager : AnalyticsManager
    {
		#region Private Declarations
		private GoogleAnalyticsManager(EasyAnalytics easyAnalytics)
		{
			this.easyAnalytics = easyAnalytics;
		}
		
		private static GoogleAnalyticsManager instance = null;
		
		/// <summary>
		/// Kept for the instance's whole lifetime; every send goes through it.
		/// </summary>
		private readonly EasyAnalytics easyAnalytics;
		
		private static readonly object padlock = new object();
		
		private static string trackingId;
		private static string deviceId;
		private static string applicationId;
		
		private bool sessionStarted;
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets a value indicating whether the session has been started.
		/// </summary>
		/// <value><c>true</c> if session started; otherwise, <c>false</c>.</value>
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
		/// The outer null check skips the lock once the instance exists. The inner check stops a
		/// thread that was waiting on the lock from building a second instance. Arguments from
		/// calls after the first are ignored.
		/// </summary>
		public static GoogleAnalyticsManager GetInstance(string trackingId, string deviceId, string applicationId)
		{
			if (instance == null)
			{
				lock (padlock) 
				{
					if (instance != null) return instance;
					
					GoogleAnalyticsManager.trackingId = trackingId;
					GoogleAnalyticsManager.deviceId = deviceId;
					GoogleAnalyticsManager.applicationId = applicationId;
					
					_InnerGetInstance();
				}
			}
			
			return instance;
		}
		
		/// <summary>
		/// Initialized instance
		/// </summary>
		private static void _InnerGetInstance()
		{
			// Tracking and the session are set up before the instance is published in the static
			// field.
			GoogleAnalyticsManager googleAnalyticManager = new GoogleAnalyticsManager(EasyAnalytics.Instance);
			googleAnalyticManager.InitTracking(trackingId);
			// False when deviceId is empty, but the instance is still kept and later calls still
			// send.
			googleAnalyticManager.sessionStarted = googleAnalyticManager.StartSession(deviceId, applicationId);
			
			instance = googleAnalyticManager;
		}
		#endregion
		
		private void InitTracking(string trackingId)
		{
			easyAnalytics.trackerWithTrackingId(trackingId);
		}
		
		#region Public Methods
		public override void SendEvent (EventCategory category, ActionType action, string buttonName, long aValue)
		{
            // Enum arguments are sent as their member names through ToString.
            ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("SendEvent", () => easyAnalytics.sendEventWith(category.ToString(), action.ToString(), buttonName, aValue)), false);
		}

		public override void SendEvent (string category, string action, string buttonName, long aValue)
		{
			ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("SendEvent", () => easyAnalytics.sendEventWith(category, action, buttonName, aValue)), false);
		}

		public override void SendEvent (EventCategory category, string action, string buttonName, long aValue)
		{
			ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("SendEvent", () => easyAnalytics.sendEventWith(category.ToString(), action, buttonName, aValue)), false);
		}

		public override void SendEventWithCustomDimension (EventCategory category, ActionType action, string buttonName, long aValue, CustomDimensionType customDimensionType, string dimensionValue)
		{
			UnityEngine.Debug.Log("SendEventWithCustomDimension - CustomDimensionType" + customDimensionType);

			// The dimension action is queued before SendEvent queues the event, so as long as the
			// marshaller keeps order, the dimension is set when the event goes out.
			ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("SendEventWithCustomDimension", () => easyAnalytics.setCustomDimension((int)customDimensionType, dimensionValue)), false);
			SendEvent(category, action, buttonName, aValue);
		}
        
		public override void SendEventWithCustomDimensions (EventCategory category, ActionType action, string buttonName, long aValue, CustomDimension[] customDimensions)
		{
			SendCustomDimensions (customDimensions);
			SendEvent (category, action, buttonName, aValue);
		}

		public override void SendEventWithCustomDimensions (EventCategory category, string action, string buttonName, long aValue, CustomDimension[] customDimensions)
		{
			SendCustomDimensions (customDimensions);
			SendEvent (category, action, buttonName, aValue);
		}

		public override void SendEventWithCustomDimensions (string category, string action, string buttonName, long aValue, CustomDimension[] customDimensions)
		{
			SendCustomDimensions (customDimensions);
			SendEvent (category, action, buttonName, aValue);
		}

		/// <summary>
		/// A null or empty array queues nothing, and null entries are skipped. All dimensions are
		/// set inside one action, each at the index given by its Type's integer value.
		/// </summary>
		private void SendCustomDimensions(CustomDimension[] dimensions)
		{
			if (dimensions == null || dimensions.Length == 0)
				return;

			ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("SendEventWithCustomDimension", () => 
			                                                                      {
				foreach (CustomDimension dimension in dimensions)
				{
					if (dimension != null)
						easyAnalytics.setCustomDimension((int)dimension.Type, dimension.Value);
				}
			}), false);
		}

		
		public override void SendView(string page)
		{
			ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("SendView", () => easyAnalytics.sendView(page)), false);
		}
		
		public override void SendViewWithCustomDimension(string page, CustomDimensionType customDimensionType, string dimensionValue)
		{
			// Setting the dimension and sending the view share one action, so they run back to
			// back on the UI thread.
			ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("SendViewWithCustomDimension", 
			                                                                      () => 
			                                                                      {
				easyAnalytics.setCustomDimension((int)customDimensionType, dimensionValue);
				easyAnalytics.sendView(page);
			}), false);
		}
		
		public override void SendViewWithCustomDimensions(string page, CustomDimension[] customDimensions)
		{
			SendCustomDimensions (customDimensions);
			SendView(page);
		}


		/// <summary>
		/// An empty device id ends session start before any dimension is set. Otherwise the UDID
		/// dimension is always set, the application id only when non-empty, and the tracker's
		/// start-session flag is turned on.
		/// </summary>
		private bool StartSession(string uniqueDeviceID, string applicationId)
		{
			if (string.IsNullOrEmpty(uniqueDeviceID)) 
            {
                Debug.LogError(this, "Device Unique Id cannot be empty. Quiting Analytics");
				return false;
			}            
			
			easyAnalytics.setCustomDimension((int)CustomDimensionType.UDID, uniqueDeviceID);
			if (!string.IsNullOrEmpty (applicationId)) 
			{
				easyAnalytics.setCustomDimension((int)CustomDimensionType.APPLICATION_ID, applicationId);
			}
			easyAnalytics.setStartSession(true);
	 
			Debug.LogDebug(this, "Sent StartSession Complete :");
			return true;
		}

		public override void InitPlayer (string applicationId, int? age, Domain.Model.Player.GenderChoice genderChoice)
		{
			// The log line writes "null" for a missing application id or age. On the UI thread,
			// the application id and age are set only when present, while gender is always set, as
			// its enum name.
			Debug.LogInfo (this, "Initiating player with applicationId [" + (string.IsNullOrEmpty (applicationId) ? "null" : applicationId) +"], age [" + (age == null ? "null" : age.ToString()) + "]");

			ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("InitPlayer", 
			                                                                      () => 
			 {
				if (!string.IsNullOrEmpty (applicationId))
				{
					easyAnalytics.setCustomDimension((int)CustomDimensionType.APPLICATION_ID, applicationId);
				}

				if (age != null)
				{
					easyAnalytics.setCustomDimension((int)CustomDimensionType.AGE, age.Value.ToString());
				}
				easyAnalytics.setCustomDimension((int)CustomDimensionType.GENDER, genderChoice.ToString());
			 }), false);
		} 

        public override void SendException(string description, bool fatal)
        {
            ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("SendException", 
                                                                                                () =>
                                                                                                {
                                                                                                    easyAnalytics.sendException(description, fatal);
                                                                                                }), false);
        }
		#endregion 
    }
}
