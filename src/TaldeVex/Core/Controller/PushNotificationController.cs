/*
 * Registers the device for push messages, sends the device token to the server, and fires a push
 * trigger event once the UI is ready and campaigns are synched. Initialize reads the push settings
 * from config and restores a cached token, rescheduling its upload if the server never confirmed
 * it. It then subscribes to UI-ready, campaign-command and config-change notifications.
 * RegisterForPush and UnregisterFromPush go through PushNotificationManager, whose callbacks
 * update the token in the persistance store and schedule SendNotificationDetailsTask. The trigger
 * depends on flags set by two notification handlers, so it fires only after both have been seen.
 */
using System;
using MisaTro.Services;
using MisaTro.Tools;
using Elvator.Services;
using Debug = MisaTro.Services.Debug;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Native.PushNotification;
namespace TaldeVex.Core.Controller
{
	public class PushNotificationController : IBaseController
	{
		#region Constants
		private const string NOTIFICATION_SERVER_ANDROID_KEY = "PushNotificationController.Notification.Android.Server";
		private const string NOTIFICATION_APP_ID_ANDROID_KEY = "PushNotificationController.Notification.Android.AppId";
		private const string NOTIFICATION_SERVER_IOS_KEY = "PushNotificationController.Notification.IOS.Server";
		private const string NOTIFICATION_APP_ID_IOS_KEY = "PushNotificationController.Notification.IOS.AppId";
		private const string NOTIFICATION_SUPPORTED_KEY = "PushNotificationController.Notification.Supported";
		
		private const string DEVICE_TOKEN_STORAGE_KEY = "PushNotificationController.Notification.DeviceToken";
		/// <summary>
		/// A stored false means the token has not been accepted by the server yet.
		/// SendNotificationDetailsTask deletes this key on success, and Initialize reschedules only
		/// when it reads false.
		/// </summary>
		private const string DEVICE_TOKEN_SENT_STORAGE_KEY = "PushNotificationController.Notification.DeviceToken.Sent";

		private const string STORAGE_KEY_PUSH_TRIGGER_CUE_ID = "PushNotification.key.PushTriggerCueId";
		
		/// <summary>
		/// These are the exact reply texts ParseReturnCode maps; any other text counts as failure.
		/// </summary>
		private const string SUCCESS_RETURN_CODE = "SUCCESS";
		private const string IO_EXCEPTION_RETURN_CODE = "IO_EXCEPTION";
		private const string FAILURE_RETURN_CODE = "FAILED";
		#endregion
		
		#region Private Fields
		/// <summary>
		/// Overwritten from config by Initialize and OnConfigValueChanged; gates RegisterForPush
		/// and UnregisterFromPush.
		/// </summary>
		private bool notificationEnabled = true;
		
		private string pushServiceName;
		private string pushAppId;
		/// <summary>
		/// Empty until registration succeeds or a cached token is loaded. RegisterForPush registers
		/// only while this is null or empty.
		/// </summary>
		private string deviceToken;
		
		/// <summary>
		/// Store for the device token and its sent flag, separate from the storage controller used
		/// for the push cue id.
		/// </summary>
		private PersistanceController persistanceController;
		private object padLock = new object();
		
		//Related to Trigger
		private bool triggered;
		/// <summary>
		/// Last readyForEvents value; campaign-command notifications process the trigger only while
		/// it is true.
		/// </summary>
		private bool canShowUI;
		/// <summary>
		/// Set once and not reset in this class; the trigger cannot fire before it is set.
		/// </summary>
		private bool campaignSynched;
		
		/// <summary>
		/// readData makes the cue id be read from PushNotificationManager at most once.
		/// triggerQueId keeps that first value, even if it is empty.
		/// </summary>
		private bool readData;
		private string triggerQueId;
		#endregion

		#region IBaseController implementation
		/// <summary>
		/// Must run before RegisterForPush, which uses the server name, app id and enabled flag
		/// read here. It must also run before the token callbacks, which need
		/// persistanceController.
		/// </summary>
		public void Initialize ()
		{
			Debug.LogInfo (this, "PushNotificationController Controller Initialized");
			
			// We need to access ConfigController and check if PushNotification is supported and if it is retrieve the
			pushServiceName = ControllerRepository.GetConfigControllerInstance().GetConfigValueText(NOTIFICATION_SERVER_ANDROID_KEY);
			
			pushAppId = ControllerRepository.GetConfigControllerInstance().GetConfigValueText(NOTIFICATION_APP_ID_ANDROID_KEY);
			
			notificationEnabled =  ControllerRepository.GetConfigControllerInstance().GetConfigValueBoolean(
				NOTIFICATION_SUPPORTED_KEY);
			
			persistanceController = ControllerRepository.GetPersistanceControllerInstance();
			object cachedDeviceToken = persistanceController.GetValue(DEVICE_TOKEN_STORAGE_KEY);
			
			if (cachedDeviceToken != null) {
				object cachedDeviceTokenSent = persistanceController.GetValue(DEVICE_TOKEN_SENT_STORAGE_KEY);
				deviceToken = (string)cachedDeviceToken;
				// A token whose sent flag is missing counts as already sent; only a stored false
				// schedules the upload again. The cast expects the stored value to be a bool.
				if (cachedDeviceTokenSent != null && !(bool)cachedDeviceTokenSent) {
					ControllerRepository.GetScheduleControllerInstance().ScheduleTask(new SendNotificationDetailsTask((string)cachedDeviceToken, 
					                                                                                      pushServiceName), "SendNotificationDetailsTask");
				}
			}
			//Check for Trigger Event from push notifications	
			//1. CanShowUI notification
			//2. Campaign Command Recieve notification
			MisaTro.Services.NotificationCenter.AddObserver(new NotificationCenter.NotificationHandler(OnUIReadyForEventsChanged), typeof(ElvatorNotification.UIReadyForEventsChanged));	
			MisaTro.Services.NotificationCenter.AddObserver(new NotificationCenter.NotificationHandler(OnCampaignCommandReceived), typeof(ElvatorNotification.CampaignCommandReceived));




			//Listen Config Changed
			MisaTro.Services.NotificationCenter.AddObserver(new NotificationCenter.NotificationHandler(OnConfigValueChanged), typeof(ElvatorNotification.OnConfigValuesChanged));	

		}
		#endregion
		
		public void RegisterForPush() {
			// Make Push Registration
			// if push notification is supported
			// and deviceToken is null 
			// since deviceToken is null only the first time is called, this will ensure that registration will only
			// be called once.
			if (notificationEnabled && string.IsNullOrEmpty(deviceToken)) {
				// The manager answers through RemoteRegistrationSucceeded with a reply text and
				// the new token.
				PushNotificationManager.GetInstance().RegisterForPush(pushAppId, RemoteRegistrationSucceeded, pushServiceName);
			}
		}
		
		/// <summary>
		/// Unregisters only when enabled. A successful reply clears the token, so the next
		/// RegisterForPush registers again.
		/// </summary>
		public void UnregisterFromPush() {
			if (notificationEnabled) {
				PushNotificationManager.GetInstance().UnregisterFromPush(RemoteUnregistrationSucceeded, pushServiceName);
			}
		}
		
		// we need to take this notification data save the device token
		// and send the push details to the server
		public void RemoteRegistrationSucceeded(string returnCodeText, string deviceToken) 
		{
			// Parse DeviceToken into local data.
			ReturnCode returnCode =  ParseReturnCode(returnCodeText);
			// A reply other than SUCCESS, or an empty token, leaves the current token and storage
			// untouched.
			if (returnCode == ReturnCode.SUCCESS && !string.IsNullOrEmpty(deviceToken))
			{
				// Persist deviceToken to Storage
				this.deviceToken = deviceToken;
				persistanceController.SetValue(DEVICE_TOKEN_STORAGE_KEY, deviceToken);
				// The false flag is stored before the task is scheduled. If the upload never
				// completes, Initialize schedules it again on the next start.
				persistanceController.SetValue(DEVICE_TOKEN_SENT_STORAGE_KEY, false);
				
			    // We need to make a request to the server to send push notification details.
				
				
				ControllerRepository.GetScheduleControllerInstance().ScheduleTask(new SendNotificationDetailsTask(deviceToken, 
				                                                                                      pushServiceName), "SendNotificationDetailsTask");
				
			}
		}
		
		public void RemoteUnregistrationSucceeded(string returnCodeText) 
		{
			// Parse DeviceToken into local data.
			ReturnCode returnCode = ParseReturnCode(returnCodeText);
			// On success the stored and in-memory token are cleared; any other reply keeps both.
			if (returnCode == ReturnCode.SUCCESS) {
				persistanceController.RemoveValue(DEVICE_TOKEN_STORAGE_KEY);
				deviceToken = null;
			}
		}

		/// <summary>
		/// Only logs the cue id the manager currently reports; nothing is stored or triggered.
		/// </summary>
		public void getExtars ()
		{
			UnityEngine.Debug.LogError ("getting trigger cue Id");
			string triggerPushCueId = PushNotificationManager.GetInstance ().getPushTriggerCueId ();
			UnityEngine.Debug.LogError (" trgger cue id is : " + triggerPushCueId);

		}


		/// <summary>
		/// The trigger fires successfully at most once: triggered takes the result of
		/// EventTriggered, so a false result lets a later UI-ready or campaign notification try
		/// again. If the first cue id read is empty, the trigger never fires. The event carries a
		/// cue id fetched again from the manager, not the cached triggerQueId.
		/// </summary>
		private void ProcessPushTrigger () {
			if (!readData)
				ReadTriggerQueId ();
		
				if (!String.IsNullOrEmpty (triggerQueId) && campaignSynched && !triggered && readData) {
					//Triger the event
					TriggerEvent triggerEvent = new TriggerEvent ();
					triggerEvent.TriggerTimeStamp = DateTime.Now;
					triggerEvent.TriggerType = TriggerType.PUSH;
					triggerEvent.TriggerCueId = PushNotificationManager.GetInstance().getPushTriggerCueId();
				
					triggered = ControllerRepository.GetTriggerServicesControllerInstance ().EventTriggered (triggerEvent);

			}

		}
		
		/// <summary>
		/// Double-checked: the flag is tested again inside padLock, so handlers racing here read
		/// the cue id only once.
		/// </summary>
		private void ReadTriggerQueId () {
			lock (padLock) {
				//Check again
				if (readData)
					return;
				triggerQueId = PushNotificationManager.GetInstance ().getPushTriggerCueId ();
				readData = true;
			}
		}
		// This are the listeners for trigger start

		private void OnUIReadyForEventsChanged (MisaTro.Services.Notification notification) {
			// The new readiness is stored even when false, and a false value then blocks
			// processing from OnCampaignCommandReceived.
			canShowUI = ((ElvatorNotification.UIReadyForEventsChanged)notification).readyForEvents;
			if (canShowUI){
				ProcessPushTrigger (); // Trigger it
			}
		}
		private void OnCampaignCommandReceived (MisaTro.Services.Notification notification) {
			campaignSynched = true; // the CampaignCommandReceived is only sent when the campaigns are empty or synched, so we can start the scan
			// Example: if the campaign command comes first while the UI is not ready, only the
			// flag is set, and the later UI-ready notification fires the trigger. In the reverse
			// order, this call fires it.
			if (canShowUI){
				ProcessPushTrigger (); // Trigger it
			}
		}



		/// <summary>
		/// Re-reads all three settings when any of these keys changed; other config changes are
		/// ignored.
		/// </summary>
		private void OnConfigValueChanged (MisaTro.Services.Notification notification) {
			ElvatorNotification.OnConfigValuesChanged notif = ((ElvatorNotification.OnConfigValuesChanged) notification);
			ConcurrentDictionary <string,string> changedConfigValues = notif.changedConfigValues;
			if (changedConfigValues.ContainsKey(NOTIFICATION_SERVER_ANDROID_KEY)
			    || changedConfigValues.ContainsKey(NOTIFICATION_APP_ID_ANDROID_KEY)
			    || changedConfigValues.ContainsKey(NOTIFICATION_SUPPORTED_KEY)			) {
				// We need to access ConfigController and check if PushNotification is supported and if it is retrieve the
				pushServiceName = ControllerRepository.GetConfigControllerInstance().GetConfigValueText(NOTIFICATION_SERVER_ANDROID_KEY);
				
				pushAppId = ControllerRepository.GetConfigControllerInstance().GetConfigValueText(NOTIFICATION_APP_ID_ANDROID_KEY);
				
				notificationEnabled =  ControllerRepository.GetConfigControllerInstance().GetConfigValueBoolean(
					NOTIFICATION_SUPPORTED_KEY);
			}
		}

		/// <summary>
		/// Returns the stored cue id as an untyped object, which callers must cast.
		/// </summary>
		private object ReadPushTriggerCueIdFromStorage () {
		
			object o = ControllerRepository.GetStorageControllerInstance().GetValue(STORAGE_KEY_PUSH_TRIGGER_CUE_ID);
			
			return o;
		}
		/// <summary>
		/// Saves whatever cue id the manager currently reports under the cue id key in the storage
		/// controller.
		/// </summary>
		public  void persistPushTriggerCueIdInStorage () {
			
			string pushTriggerCueId = PushNotificationManager.GetInstance().getPushTriggerCueId();
			
			ControllerRepository.GetStorageControllerInstance().SetValue(STORAGE_KEY_PUSH_TRIGGER_CUE_ID, pushTriggerCueId);
		}
		
		/// <summary>
		/// Deletes the cue id key from the storage controller.
		/// </summary>
		private void removePushTriggerCueIdFromStorage (string pushTriggerCueId) {
			
			ControllerRepository.GetStorageControllerInstance().RemoveValue(STORAGE_KEY_PUSH_TRIGGER_CUE_ID);
		}
		
		/// <summary>
		/// Matching is exact and case-sensitive. Null or any other text, such as FAILED, maps to
		/// FAILURE.
		/// </summary>
		private ReturnCode ParseReturnCode(string returnCodeText)
		{
			switch(returnCodeText)
			{
			case SUCCESS_RETURN_CODE:
				return ReturnCode.SUCCESS;
			case IO_EXCEPTION_RETURN_CODE:
				return ReturnCode.IO_EXCEPTION;
			default:
				return ReturnCode.FAILURE;
			}
		}
		
		/// <summary>
		/// Scheduled after a fresh registration and by Initialize for an unconfirmed cached token.
		/// It captures the token and server name when created, so later config changes do not
		/// affect it.
		/// </summary>
		private class SendNotificationDetailsTask : ITask
		{
			private readonly string deviceToken;
			private readonly string pushServiceName;
			
			public SendNotificationDetailsTask (string deviceToken, string pushServiceName)
			{
				this.deviceToken = deviceToken;
				this.pushServiceName = pushServiceName;
			}
			#region ITask implementation
			/// <summary>
			/// Returns true only when the server call reports success. An empty token returns false
			/// without calling the server, and an ApplicationException is logged and also gives
			/// false; other exception types are not caught here.
			/// </summary>
			public bool Execute ()
			{
				bool sent = false;
				try {
					Debug.LogInfo(this, "Sending Push Notification Details deviceToken [" + deviceToken + "] and pushServerName [" + pushServiceName + "]");
					string appId = ControllerRepository.GetPlayerControllerInstance().GetApplicationId();
					if (!string.IsNullOrEmpty(deviceToken)) {
						sent = ControllerRepository.GetDataControllerInstance().SendPushNotificationDetails(appId, deviceToken, pushServiceName);
					}
				} catch (ApplicationException ex) {
					string errorMessage = "Could not send Push Notification Details  deviceToken [" +  deviceToken + "] and pushServerName [" + pushServiceName + "]. Exception: " + ex;
					Debug.LogWarning(this, errorMessage, ex);
				}
				if (sent) {
					// Initialize reads the removed flag as already sent, so the upload is not
					// scheduled again.
					ControllerRepository.GetPersistanceControllerInstance().RemoveValue(DEVICE_TOKEN_SENT_STORAGE_KEY);
				}
				return sent;
			}
			#endregion
		}
	}
}
