/*
 * Keeps one in-memory player profile for the client, loaded from storage by Initialize or created
 * fresh, and writes it back through PersistPlayer whenever a lasting change is made. The first
 * GetPlayerInstance call runs BootStrap once. BootStrap schedules any pending personal-details
 * upload, starts a background bulk post of stored quiz answers, and syncs status and server offset
 * through either the status call or the sync call, as chosen from config. Application ids are
 * resolved lazily: from memory, then storage, then the server. Answers live in the player's map
 * under string keys from CreateAnswerKey, and the same key must be rebuilt to find or remove them.
 */
using System;
using System.Collections.Generic;
using Elvator.Services;
using UnityEngine;
using TaldeVex.Domain;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Exception;
using MisaTro.Services;
using TaldeVex.Utilities;
using MisaTro.Utilities;
using MisaTro.Tools;
using Elvator.Core;
using Elvator.Business.Convert;
using System.Threading;
using Debug = MisaTro.Services.Debug;

namespace TaldeVex.Core.Controller
{
	/// <summary>
	/// Nested tasks fetch this controller again through ControllerRepository when they run, rather
	/// than holding a reference to it.
	/// </summary>
	public class PlayerController : IBaseController
	{
		/// <summary>
		/// Storage keys for the application ids and for the whole serialized Player, both handled
		/// by the StorageController.
		/// </summary>
		private const string STORAGE_KEY_APPLICATIONID = "PlayerController.application_id";
		private const string STORAGE_KEY_PLAYER = "PlayerController.player";
		/// <summary>
		/// Compared case-insensitively with the config value under CLIENT_SYNC_API_KEY to pick the
		/// status call over the sync call.
		/// </summary>
		private const string CLIENT_STATUS_TEXT = "ClientStatus";
		private const string SMS_TEXT = "Sms";
		private const string CLIENT_SYNC_API_KEY = "PlayerController.ClientSyncAPI";
		/// <summary>
		/// Config key read in Initialize; the value fetched there replaces the default minAgeLimit
		/// of 12.
		/// </summary>
		private const string MIN_AGE_LIMIT = "PlayerController.MinAgeLimit";
        /// <summary>
        /// Persistance flag stored as false while personal details wait for upload, and removed
        /// once they are sent; a missing key is read as already sent.
        /// </summary>
        private const string HAS_SENT_PERSONAL_DETAILS_KEY = "PlayerController.HasSentPersonalDetails";
        /// <summary>
        /// Set to true by OnRegisterUdidTaskDone after a RegisterUdidTask succeeds.
        /// </summary>
        private const string HAS_REGISTERED_UDID_FOR_IOS7_KEY = "PlayerController.HasRegisteredUdidForIOS7";

		private int maxActivationRetryCount = 4;
		/// <summary>
		/// Defaults to the sync call; Initialize switches to CLIENT_STATUS only when config asks
		/// for it.
		/// </summary>
		private ClientSyncType clientSyncType = ClientSyncType.CLIENT_SYNC;
		private int minAgeLimit = 12;
		
		/// <summary>
		/// Format of the client time sent by GetClientStatus; H gives an unpadded hour, so an hour
		/// of 9 is written as T9 rather than T09.
		/// </summary>
		private const string DATE_TIME_FORMAT = "yyyy-MM-ddTH:mm:ss.fff";
		private TaldeVex.Domain.Model.Player player;
		private int activationRetryCount = 0;
		/// <summary>
		/// Makes BootStrap run once; ReSyncWithServer clears it to force a second run.
		/// </summary>
		private bool hasBootStrapped = false;
		
		// privates:
		private bool _hasSentPersonalDetails = false;
		
		#region IBaseController implementation
		
		/// <summary>
		/// Holds only the small flags; the player itself goes through the StorageController.
		/// </summary>
		protected PersistanceController persistanceController;
        /// <summary>
        /// Groups answers by game instance and start time in _PostPersistedPlayerAnswers, so each
        /// group becomes one bulk post.
        /// </summary>
        private class AnswerKey
        {
			private GameInstanceId gameInstanceId;
			private DateTime gameStartTime;

			public AnswerKey()
			{
			}
			
			public GameInstanceId GameInstanceId
			{
				get
				{
					return gameInstanceId;
				}
				set
				{
					gameInstanceId = value;
				}
			}
			
			public DateTime GameStartTime
			{
				get
				{
					return gameStartTime;
				}
				set
				{
					gameStartTime = value;
				}
			}

			public override bool Equals(object obj)
			{
				if (obj == null)
				{
					return false;
				}
				
				if (ReferenceEquals(this, obj))
				{
					return true;
				}
				
				if (obj.GetType() != typeof(AnswerKey))
				{
					return false;
				}

				AnswerKey key = (AnswerKey)obj;
				// Two keys are equal when their GameInstanceId values compare equal with == and
				// their start times match exactly; GetHashCode must stay consistent with this for
				// the dictionary lookup.
				return this.gameInstanceId == key.gameInstanceId && gameStartTime == key.gameStartTime;
			}

			// override object.GetHashCode
			public override int GetHashCode()
			{
				// A null id contributes 0, which is XORed with the start time's hash.
				return (gameInstanceId != null ? gameInstanceId.GetHashCode() : 0) ^ gameStartTime.GetHashCode();
			}

			public override string ToString()
			{
				return string.Format("[AnswerKey: gameInstanceId={0}, gameStartTime={1}]", gameInstanceId, gameStartTime);
			}
		}
		
		/// <summary>
		/// Runs the bulk post on a new thread so the caller, often BootStrap, does not wait on the
		/// network. The try covers only creating and starting the thread; exceptions raised inside
		/// _PostPersistedPlayerAnswers are not caught here.
		/// </summary>
		public void PostPersistedPlayerAnswers()
		{
			try {
				Thread thread = new Thread(new ThreadStart(() => { _PostPersistedPlayerAnswers(); }));
				thread.Start();
				AppController.Instance.debugInfo.AddThread(thread, "_PostPersistedPlayerAnswers");
			} catch (Exception ex)
			{
				UnityEngine.Debug.Log(">>Thread error");
			}
		}

		/// <summary>
		/// Static, so it is shared by every PlayerController instance; GetPlayerInstance locks on
		/// it so concurrent first calls bootstrap one at a time.
		/// </summary>
		static readonly object padlock = new object();
		
		/// <summary>
		/// Walks every stored answer. Practice-game answers and answers already posted are dropped
		/// from the player's map; the rest are grouped by AnswerKey and sent as one bulk request
		/// per group. A group's answers are removed, and the player persisted, only when its post
		/// succeeds, so failed groups stay for the next run.
		/// </summary>
		public void _PostPersistedPlayerAnswers()
		{
			Debug.LogDebug(this, "PostPersistedPlayerAnswers");
			GameController gameController = ControllerRepository.GetGameControllerInstance();
			DataController dataController = ControllerRepository.GetDataControllerInstance();
			
			// When this runs from BootStrap's thread, hasBootStrapped is already set, so
			// GetPlayerInstance returns without bootstrapping again.
			TaldeVex.Domain.Model.Player player = GetPlayerInstance();
			if (player == null) {
				return;
			}
			
			Dictionary<AnswerKey, List<TaldeVex.Domain.Model.Answer>> answersMap = new Dictionary<AnswerKey, List<TaldeVex.Domain.Model.Answer>>();

			AnswerKey key;
			List<TaldeVex.Domain.Model.Answer> list;
			// Under persistAnswerLock, so no answer is persisted while the values are copied and
			// the dropped ones removed.
			lock (persistAnswerLock)
			{
				// Copies the values first because the loop removes entries from PlayerAnswers while
				// going through them.
				List<TaldeVex.Domain.Model.Answer> ansList = new List<TaldeVex.Domain.Model.Answer>(player.PlayerAnswers.Values);
			
				foreach (TaldeVex.Domain.Model.Answer answer in ansList)
				{
					if (!gameController.IsPracticeGame(answer.GameInstanceId) && !answer.Posted)
					{
						key = new AnswerKey();
						key.GameInstanceId = answer.GameInstanceId;
						key.GameStartTime = answer.GameStartTime;
					
						if (!answersMap.TryGetValue(key, out list))
						{
							list = new List<TaldeVex.Domain.Model.Answer>();
							answersMap.Add(key, list);
						}
					
						list.Add(answer);
					}
					else
					{
						// Rebuilds the key the answer was stored under by PersistPlayerAnswer, from
						// the same id, sequence number and start time.
						string answerKey = CreateAnswerKey(answer.GameInstanceId, answer.QuestionSequenceNumber, answer.GameStartTime);
						player.PlayerAnswers.Remove(answerKey);
					}
				}
			}
			
			foreach (KeyValuePair<AnswerKey, List<TaldeVex.Domain.Model.Answer>> entry in answersMap)
			{
				List<TaldeVex.Domain.Model.Answer> answers = entry.Value;
				GameInstanceId gameInstanceId = entry.Key.GameInstanceId;
				// Group and config ids come from the first answer. Every list has at least one
				// entry, because a list is created only when an answer is about to be added to it.
				long gameGroupId = answers[0].GameGroupId;
				long gameConfigId = answers[0].GameConfigId;
				
				Debug.LogInfo(this, "Posting " + answers.Count + " answers as bulk post answer [gameInstanceId=" + gameInstanceId + "]");
				bool success = dataController.TryPostBulkAnswers(GetApplicationId(),
				                                             gameGroupId, gameConfigId, gameInstanceId, answers.ToArray());

				if (success)
				{
					// only remove answers if successfull
					lock (persistAnswerLock)
					{
						foreach (TaldeVex.Domain.Model.Answer answer in answers)
						{
								string answerKey = CreateAnswerKey(answer.GameInstanceId, answer.QuestionSequenceNumber, answer.GameStartTime);
								// An answer that replaced a posted one while the post ran was not
								// posted itself, so it stays.
								TaldeVex.Domain.Model.Answer storedAnswer;
								if (player.PlayerAnswers.TryGetValue(answerKey, out storedAnswer) && storedAnswer == answer)
									player.PlayerAnswers.Remove(answerKey);
						}
						// Persisted after each successful group, so a failure in a later group does
						// not bring back answers that were already posted.
						PersistPlayer(player);
					}
				}
			}
		}
		
		/// <summary>
		/// Reads the age limit and sync API choice from config, loads the player from storage or
		/// builds a new one, stamps the configured game group id on it, and loads the
		/// personal-details flag. It does not bootstrap; that waits for the first GetPlayerInstance
		/// call.
		/// </summary>
		public void Initialize()
		{
			Debug.LogInfo(this, "Initializing");
			
			minAgeLimit = ControllerRepository.GetConfigControllerInstance().GetConfigValueInt(MIN_AGE_LIMIT);
			
			// check and init with client status communication
			string clientSyncApi = ControllerRepository.GetConfigControllerInstance().GetConfigValueText(CLIENT_SYNC_API_KEY);
			// A config value of clientstatus or CLIENTSTATUS selects CLIENT_STATUS; any other
			// text, or none, keeps CLIENT_SYNC.
			if (!string.IsNullOrEmpty(clientSyncApi) && CLIENT_STATUS_TEXT.ToLower().Equals(clientSyncApi.ToLower()))
			{
				clientSyncType = ClientSyncType.CLIENT_STATUS;
			}
			
			StorageController storageController = ControllerRepository.GetStorageControllerInstance();
			persistanceController = ControllerRepository.GetPersistanceControllerInstance();
			
			try
			{
				Debug.LogDebug(this, "Trying to load Player info from storage");
				object storageObj = storageController.GetValue(STORAGE_KEY_PLAYER);
				// A stored value of another type is ignored, which leaves player null so a new one
				// is created below.
				if (storageObj != null && storageObj is TaldeVex.Domain.Model.Player)
				{
					player = (TaldeVex.Domain.Model.Player)storageObj;
					Debug.LogDebug(this, "Player " + player + " loaded from storage");
				}
			}
			catch (ApplicationException e)
			{
				string message = "Error Reading File From Storage. Cleaning up the Storage";
				Debug.LogError(this, message, e);
				// Deleting the unreadable entry keeps the next start from failing on it again.
				storageController.RemoveValue(STORAGE_KEY_PLAYER);
			}
			
			// Making new player
			if (player == null)
			{
				Debug.LogInfo ("Making new player!");
				player = new TaldeVex.Domain.Model.Player();
			}
			// Overwritten on every start, so a loaded player always takes the current config's
			// group id.
			player.GameGroupId = ControllerRepository.GetConfigControllerInstance().GameGroupId;

			object hasSentObj = persistanceController.GetValue(HAS_SENT_PERSONAL_DETAILS_KEY);
			if (hasSentObj == null)
			{
				// No stored flag means nothing is pending, because OnSendPersonalDetailsDone
				// removes the key rather than storing true.
				_hasSentPersonalDetails = true;
			}
			else
			{
				_hasSentPersonalDetails = (bool) hasSentObj;
			}
		}
		
		/// <summary>
		/// Starts a thread whose only job is to call GetPlayerInstance, which triggers the one-time
		/// BootStrap away from the caller's thread.
		/// </summary>
		public void InitPlayer()
		{
			try {
				Thread thread = new Thread(new ThreadStart(() => { GetPlayerInstance(); }));
				thread.Start();
				AppController.Instance.debugInfo.AddThread(thread, "GetPlayerInstance");
			} catch (Exception ex)
			{
				UnityEngine.Debug.Log(">>Thread error");
			}
		}
		#endregion
		
		#region private
		/// <summary>
		/// Sets the flag first, then schedules any unsent personal details, starts the answer-post
		/// thread, runs the client sync, and posts an update notice if the server flagged one.
		/// Failures in posting and syncing are logged rather than thrown, so the remaining steps
		/// still run.
		/// </summary>
		private void BootStrap()
		{
			if (hasBootStrapped)
			{
				// Noop
				return;
			}
			
			Debug.LogInfo (this, "Bootstraping");
			// Setting the flag before any work means nested GetPlayerInstance calls from
			// GetClientSync return at once instead of recursing.
			hasBootStrapped = true;
			
			// Sends the personal details because, they might not have been set when the network was not available.
			if (player != null &&!_hasSentPersonalDetails)
			{
				// Schedule this to happen in the future when app is available
				ITask sendPersonalDetailsTask = new SendPersonalDetailsTask(this.player.Dob, this.player.Gender, OnSendPersonalDetailsDone);
				ControllerRepository.GetScheduleControllerInstance().ScheduleTask(sendPersonalDetailsTask, "SendPersonalDetailsTask");
			}
			
			if (player != null)
			{
				try
				{
					// Returns straight away; the post itself runs on its own thread.
					PostPersistedPlayerAnswers();
				}
				catch (Exception e)
				{
					Debug.LogError("Post persisted answer failed with exception [" + e.Message + "]");
				}
			}
			
			try
			{
				// Runs synchronously on this thread; a BlackoutException rethrown by the sync
				// calls ends up in the catch below.
				GetClientSync ();
			}
			catch (Exception e)
			{
				Debug.LogError("Client sync failed with exception [" + e.Message + "]");
			}
			
			// Uses the update state just refreshed by the sync, or the stored one if the sync
			// returned early.
			if (player.GameClientUpdated != ClientUpdateState.NONE)
			{
				string updateMessage = "New Version of application available. Update ....";
				Debug.LogDebug(updateMessage);
				NotificationCenter.PostNotification(new ElvatorNotification.AppUpdateAvailable() { sender = this, state = player.GameClientUpdated, message = player.GameClientUpdateMessage, url = player.GameClientUrl });
			}
			else
			{
				Debug.LogInfo (this, "Bootstraping Complete");
			}
		}
		
		public ClientUpdateState ClientUpdateState
		{
			// Goes through GetPlayerInstance, so reading this property can trigger BootStrap.
			get { return this.GetPlayerInstance().GameClientUpdated; }
		}
		
		public void OnRegisterUdidTaskDone(System.Object args)
		{
			persistanceController.SetValue(HAS_REGISTERED_UDID_FOR_IOS7_KEY, true);
		}
		
		/// <summary>
		/// Clears the flag and reruns the whole bootstrap, including another answer post and client
		/// sync; RegisterWithEmail calls it after a successful registration.
		/// </summary>
		private void ReSyncWithServer()
		{
			hasBootStrapped = false;
			BootStrap();
		}

		/// <summary>
		/// Every caller passes through BootStrap under the lock; after the first run it simply
		/// returns the field.
		/// </summary>
		private TaldeVex.Domain.Model.Player GetPlayerInstance() {
			lock (padlock)
			{
				BootStrap();
				return player;
			}
		}
		
		/// <summary>
		/// Reads the field directly without bootstrapping, unlike GetPlayerInstance.
		/// </summary>
		private TaldeVex.Domain.Model.Player Player
		{
			get { return player; }
		}
		
		/// <summary>
		/// Picks the status call or the sync call by clientSyncType, and persists the player only
		/// when that call reports that it copied server data.
		/// </summary>
		private bool GetClientSync()
		{
			bool persistPlayer = false;
			if (clientSyncType == ClientSyncType.CLIENT_STATUS)
			{
				persistPlayer = GetClientStatus(GetPlayerInstance());
			}
			else
			{
				persistPlayer = GetClientSync(GetPlayerInstance());
			}
			
			if (persistPlayer)
			{
				PersistPlayer(GetPlayerInstance());
			}
			
			return persistPlayer;
		}
		
		private enum ClientSyncType
		{
			CLIENT_STATUS,
			CLIENT_SYNC
		}
		
		/// <summary>
		/// Sends the application id, client type, version and current epoch millis. From the reply
		/// it copies activation, the update notice, URLs, server offset, age and region version
		/// into the local player. Returns false and copies nothing when there is no application id
		/// or no reply.
		/// </summary>
		private bool GetClientSync(TaldeVex.Domain.Model.Player player)
		{
			Debug.LogDebug(this, "Get Client Sync Called");
			
			ConfigController configController = ControllerRepository.GetConfigControllerInstance();

			// May download the application ids from the server when none are held in memory or
			// storage.
			ApplicationIds applicationIds = GetApplicationIds();
			
			string clientType = configController.ClientType;
			string clientVersion = configController.ClientVersion;
			long clientTime = DateTimeUtils.EpochCurrentMillis();
			
			if (applicationIds == null || applicationIds.ApplicationId == null)
			{
				return false;
			}
			
			string applicationId = applicationIds.ApplicationId;
			DataController dataController = ControllerRepository.GetDataControllerInstance();
			
			// Cleared before the call, so an early return leaves SyncWithServer false, which
			// GetServerTime reads as an old offset.
			player.SyncWithServer = false;
			// Fetchs all the game ids, config id and whether or not, the player is activated on the server (only on temporary basis, just to make life easy by bring this functionality from player app).
			TaldeVex.Domain.Model.Player serverPlayer = dataController.GetClientSync(applicationId, clientType, clientVersion, clientTime);
			if (serverPlayer == null)
			{
				return false;
			}
			
			// Only Activated in sync up when client hasnt yet been activated, activation happens firmly on the client side (for now).
			if (!player.Activated && serverPlayer.Activated)
			{
				player.Activated = serverPlayer.Activated;
			}
			
			
			player.GameClientUpdated = serverPlayer.GameClientUpdated;
			player.ApplicationUrl = serverPlayer.ApplicationUrl;
			player.ServerOffset = serverPlayer.ServerOffset;
			player.GameClientUpdateMessage = serverPlayer.GameClientUpdateMessage;
			player.GameClientUrl = serverPlayer.GameClientUrl;
			
			// After a successful sync the time is treated as in step, so GetServerOffset returns
			// the new offset.
			player.TimeSyncRequired = false;
			player.SyncWithServer = true;
			
			// A server age of -1 means the server has no age, so the local one is kept; any other
			// differing age replaces it and notifies listeners.
			if (serverPlayer.Age != -1 && player.Age != serverPlayer.Age)
			{
				player.Age = serverPlayer.Age;
				NotificationCenter.PostNotification(new ElvatorNotification.PlayerAgeChanged() { age = player.Age });
			}

			player.RegionVersion = serverPlayer.RegionVersion;
			NotificationCenter.PostNotification(new ElvatorNotification.OnClientSyncComplete() { regionVersion = player.RegionVersion });
			
			return true;
		}
		
		/// <summary>
		/// Sends the game group id, the local time string and the current server offset. From a
		/// reply it copies balance, activation, SMS details, game ids, timing limits, the update
		/// notice, sampling values and region version. Unlike GetClientSync, it sets Activated in
		/// both directions and leaves ServerOffset and Age untouched.
		/// </summary>
		private bool GetClientStatus(TaldeVex.Domain.Model.Player player)
		{
			Debug.LogDebug(this, "Get Client Status Called");
			
			ConfigController configController = ControllerRepository.GetConfigControllerInstance();

			ApplicationIds applicationIds = GetApplicationIds();
			long gameGroupId = player.GameGroupId;
			
			string clientType = configController.ClientType;
			string clientVersion = configController.ClientVersion;
			
			// Local time without the offset applied, formatted with DATE_TIME_FORMAT.
			string clientTime = DateTime.Now.ToString(DATE_TIME_FORMAT);
			long serverOffset = player.ServerOffset;
			
			if (applicationIds == null || applicationIds.ApplicationId == null)
			{
				return false;
			}

			string applicationId = applicationIds.ApplicationId;
			DataController dataController = ControllerRepository.GetDataControllerInstance();
			
			player.SyncWithServer = false;
			// Fetchs all the game ids, config id and whether or not, the player is activated on the server (only on temporary basis, just to make life easy by bring this functionality from player app).
			try {
			TaldeVex.Domain.Model.Player serverPlayer = dataController.GetClientStatus(applicationId, gameGroupId, clientType, clientVersion, clientTime, serverOffset);
			if (serverPlayer != null)
			{
				player.Balance = serverPlayer.Balance;
				player.RegisteredForFreeGame = serverPlayer.RegisteredForFreeGame;
				player.Activated = serverPlayer.Activated;
				player.SmsShortCode = serverPlayer.SmsShortCode;
				player.SmsKeyword = serverPlayer.SmsKeyword;
				player.SmsMessageBody = serverPlayer.SmsMessageBody;
				player.NextGameAvailable = serverPlayer.NextGameAvailable;
				player.GameConfigId = serverPlayer.GameConfigId;
				player.CurrentGameId = serverPlayer.CurrentGameId;
				player.TimeSyncRequired =  serverPlayer.TimeSyncRequired;
				player.SyncHttpTimeoutInMillis = serverPlayer.SyncHttpTimeoutInMillis;
				player.MaxNetworkLatencyInMillis = serverPlayer.MaxNetworkLatencyInMillis;

				player.GameClientUpdated = serverPlayer.GameClientUpdated;
				player.GameClientUpdateMessage = serverPlayer.GameClientUpdateMessage;
				player.GameClientUrl = serverPlayer.GameClientUrl;
				player.ApplicationUrl = serverPlayer.ApplicationUrl;
				
				player.CheckSuccessPercent = serverPlayer.CheckSuccessPercent;
				player.PostAnswerPercent = serverPlayer.PostAnswerPercent;
				
				player.RandomValue = serverPlayer.RandomValue;
				player.InSample = serverPlayer.InSample;

				player.JoinGameEnd = serverPlayer.JoinGameEnd;
				
				player.SyncWithServer = true;
				player.RegionVersion = serverPlayer.RegionVersion;

				return true;
			}
			}
			catch (BlackoutException e)
			{
				// Records when the blackout ends on the player before rethrowing, so code further
				// up can read BlackoutEnd.
				player.BlackoutEnd = dataController.BlackoutEnd;
				throw e;
			}
			
			// Reached only when the server returned no player.
			return false;
		}
		
		public ApplicationIds GetApplicationIds()
		{
			// Goes through GetPlayerInstance first, which can run BootStrap.
			return GetApplicationIds(GetPlayerInstance(), STORAGE_KEY_APPLICATIONID);
		}
		
		/// <summary>
		/// Searches in order: the player's in-memory ids, then storage under storagePath, then the
		/// server, using group id, device id, site group key and client type. A server result is
		/// saved both in memory and in storage. A server error is logged and null is returned; a
		/// blackout is recorded and rethrown.
		/// </summary>
		private ApplicationIds GetApplicationIds(TaldeVex.Domain.Model.Player player, string storagePath)
		{
			Debug.LogDebug(this, "Get ApplicationId Called");
			if (player == null)
			{
				Debug.LogError("Player is null.");
				throw new ArgumentNullException("player");
			}
			
			ApplicationIds applicationIds = null;
			
			if (player != null && player.ApplicationIds != null)
			{
				// Success - Return from instance
				applicationIds = player.ApplicationIds;
				Debug.LogDebug("Application Id " + applicationIds + " found in the memory");
				
				return applicationIds;
			}
			
			StorageController storageController = ControllerRepository.GetStorageControllerInstance();
			try
			{
				Debug.LogDebug("Trying load Application Id from storage");
				object storageObj = storageController.GetValue(storagePath);
				if (storageObj != null && storageObj is ApplicationIds)
				{
					// Success - Return From Storage
					applicationIds = (ApplicationIds)storageObj;
					Debug.LogDebug("Application Id = " + applicationIds.ApplicationId + " found in the storage");
					player.ApplicationIds = applicationIds;
					
					return applicationIds;
				}
			}
			catch (ApplicationException e)
			{
				string message = "Error Reading File From Storage. Cleaning up the Storage";
				Debug.LogError(this, message, e);
				// A corrupt stored entry is removed, and the lookup falls through to the server
				// download.
				storageController.RemoveValue(storagePath);
			}
			
			DataController dataController = ControllerRepository.GetDataControllerInstance();
			try
			{
				Debug.LogDebug(this, "Trying to download Application Id from server");
				applicationIds = dataController.GetApplicationIdsFromServer(
					player.GameGroupId,
					ControllerRepository.GetDeviceControllerInstance().GetUniqueDeviceId(),
					ControllerRepository.GetConfigControllerInstance().SiteGroupKey,
					ControllerRepository.GetConfigControllerInstance().ClientType);
				if (applicationIds != null)
				{
					// Success - Return From Server
					player.ApplicationIds = applicationIds;
					storageController.SetValue (storagePath, applicationIds);
				}
			}
			catch (BlackoutException e) 
			{
				player.BlackoutEnd = dataController.BlackoutEnd;
				throw e;
			}
			catch (ServerErrorException e)
			{
				// Leaves applicationIds null, which GetClientSync and GetClientStatus treat as no
				// sync.
				Debug.LogWarning(this, "found server exception. Could not download application id from the server. " + "Exception = \n" + e);
			}
			
			return applicationIds;
		}
		
		/// <summary>
		/// Writes the whole player, stored answers included, under STORAGE_KEY_PLAYER; every change
		/// that must survive a restart comes through here.
		/// </summary>
		private void PersistPlayer(TaldeVex.Domain.Model.Player player)
		{
			Debug.LogDebug(this, "Trying to Store " + player);

			StorageController storageController = ControllerRepository.GetStorageControllerInstance();
			storageController.SetValue(STORAGE_KEY_PLAYER, player);
		}
		
		#endregion
		
		#region Public APIs
		
        /// <summary>
        /// Task that sends the device id together with the application id. It returns false when no
        /// id is available or the call fails, and calls onDone only on success.
        /// </summary>
        private class RegisterUdidTask : MisaTro.Tools.ITask
        {
            private System.Action<object> _onDone;
            
            public RegisterUdidTask(System.Action<object> onDone)
            {
                _onDone = onDone;
            }

            public bool Execute()
            {
                DataController dataController = ControllerRepository.GetDataControllerInstance();
                PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
                string udid = ControllerRepository.GetDeviceControllerInstance().GetUniqueDeviceId();
                // GetApplicationId may contact the server; an empty result stops the task before
                // any request is made.
                if (string.IsNullOrEmpty(playerController.GetApplicationId()))
                {
                    Debug.LogWarning("Trying to register udid without an application id. Probably internet is off?");
                    return false;
                }
    
                bool success = false;
                try
                {
                    Debug.LogInfo(this, "Sending udid to server; udid [" + udid + "]");
                    success = dataController.RegisterUdid(playerController.GetApplicationId(), udid);
                    if (success && _onDone != null)
                    {
                        _onDone(null);
                    }
                }
                catch (System.Exception e)
                {
                    string message = "Could not register udid on server. Exception: " + e;
                    Debug.LogWarning(this, message, e);
                }

                return success;
            }
        }
        
        /// <summary>
        /// Captures dob and gender when it is created and sends them when executed. Gender is sent
        /// as Male or Female text and stays null for any other choice, such as UNSET.
        /// </summary>
        private class SendPersonalDetailsTask : ITask
        {
            private const string MALE = "Male";
            private const string FEMALE = "Female";

            private readonly TaldeVex.Domain.Model.Player.GenderChoice genderChoice;
            private readonly DateTime dob;
            private readonly string gender;

            private System.Action<object> _onDone;
            
            public SendPersonalDetailsTask(DateTime dob, TaldeVex.Domain.Model.Player.GenderChoice gender, System.Action<object> onDone)
            {
                this.dob = dob;
                this.genderChoice = gender;
                if (gender == TaldeVex.Domain.Model.Player.GenderChoice.MALE)
                {
                    this.gender = MALE;
                }
                else if (gender == TaldeVex.Domain.Model.Player.GenderChoice.FEMALE)
                {
                    this.gender = FEMALE;
                }
                _onDone = onDone;
            }

            public bool Execute()
            {
                DataController dataController = ControllerRepository.GetDataControllerInstance();
                PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
                if (string.IsNullOrEmpty(playerController.GetApplicationId()))
                {
                    Debug.LogWarning("Trying to update personal data without an application id. Probably internet is off?");
                    return false;
                }

                bool success = false;
                try
                {
                    Debug.LogInfo(this, "Sending personal details to server with dob [" + dob + "]");
                    // The date of birth is sent in DateTimeUtils' short date format.
                    success = dataController.UpdatePersonalDetails(playerController.GetApplicationId(), DateTimeUtils.ShortDateFormat(dob), gender);
                    if (success && _onDone != null)
                    {
                        // Analytics is set up only when the update succeeded and a callback
                        // exists; Age is passed as it stands and may be null for an unactivated
                        // player.
                        ControllerRepository.GetAnalyticsControllerInstance().InitPlayer(playerController.GetApplicationId(), playerController.Age, genderChoice);
                        // Lets anyone litsening know that the personal details have been sent.
                        _onDone(null);
                    }
                }
                catch (System.Exception e)
                {
                    string message = "Could not update server with personal details. Exception: " + e;
                    Debug.LogWarning(this, message, e);
                }

                return success;
            }
        }

		/// <summary>
		/// On a SUCCESS response, stores the e-mail and persists the player, then starts two
		/// background threads: one reruns bootstrap to resync with the server, the other syncs the
		/// basket. The server response is returned whatever it is.
		/// </summary>
		public ServerResponse RegisterWithEmail(String emailAddress, String password, bool? optIn, bool isSigningIn)
		{
			DataController dataController = ControllerRepository.GetDataControllerInstance();
			ServerResponse result = dataController.Register(GetApplicationId(), emailAddress, password, RegistrationType.EMAIL, optIn, isSigningIn);

			// Matches on the response's string form.
			if ("SUCCESS".Equals(result.ToString())) {
				player.EmailAddress = emailAddress;
				PersistPlayer(player);
				
				try {
				Thread thread = new Thread(new ThreadStart(() => { ReSyncWithServer(); }));
				thread.Start();
				AppController.Instance.debugInfo.AddThread(thread, "ReSyncWithServer");
				} catch (Exception ex)
				{
					UnityEngine.Debug.Log(">>Thread error");
				}
				
				try {
				Thread thread = new Thread(new ThreadStart(() => { ControllerRepository.GetBasketControllerInstance().SynchBasket(); }));
				thread.Start();
				AppController.Instance.debugInfo.AddThread(thread, "SynchBasket");
				} catch (Exception ex)
				{
					UnityEngine.Debug.Log(">>Thread error");
				}
			}
			return result;
		}
		
		public bool IsRegistered()
		{
			// Registration is judged only by a non-empty stored e-mail address.
			return !String.IsNullOrEmpty (player.EmailAddress);
		}
		
		public String GetEmailAddress()
		{
			return player.EmailAddress;
		}
		
		public int CalculateAge(DateTime dob)
		{
			// Subtracts dob from the server-adjusted current time and reads the resulting ticks as
			// a date counted from year 1, so year minus one gives whole years. Example: an
			// interval of 20 years and 3 months lands in year 21, giving 20.
			int age = new DateTime(DateTime.Now.AddMilliseconds(player.ServerOffset).Subtract(dob).Ticks).Year-1;
			return age;
		}

		public bool ValidateAge(int age)
		{
			// With the default limit of 12, an age of 11 fails and 12 passes.
			if(age < minAgeLimit)
			{
				Debug.LogWarning(this, "Player doesnt meet the minimum age limit");
				return false;
			}
			return true;
		}
		
		public TaldeVex.Domain.Model.Player.GenderChoice PlayerGender
		{
			get
			{
				return player.Gender;
			}
			set 
			{
				player.Gender = value;
			}
		}
		
		public DateTime PlayerDOB
		{
			get
			{
				return player.Dob;
			}
			set 
			{
				player.Dob = value;
			}
		}
		
		/// <summary>
		/// Puts gender, age and activation back to their unset values and persists them; the age of
		/// -1 makes Age report null.
		/// </summary>
		public void ResetActivation()
		{
			player.Gender = TaldeVex.Domain.Model.Player.GenderChoice.UNSET;
			player.Age = -1;
			player.Activated = false;
			PersistPlayer(player);
		}
		
		public bool ValidateGenderChoice(TaldeVex.Domain.Model.Player.GenderChoice gender)
		{
			if (gender == TaldeVex.Domain.Model.Player.GenderChoice.UNSET)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Checks the age from dob, then the gender when config requires it and the player is being
		/// activated. On success it stores the details, persists them, marks them unsent, schedules
		/// the upload and notifies about the age. Dob and age are set in memory before the gender
		/// check and are not persisted if that check fails.
		/// </summary>
		public bool UpdatePersonalData(DateTime dob, TaldeVex.Domain.Model.Player.GenderChoice gender, bool isActivated)
		{
			int age = CalculateAge(dob);
			if (!ValidateAge(age)) {
				return false;
			} else {
				player.Dob = dob;
				player.Age = age;
			}
			
			if (ControllerRepository.GetConfigControllerInstance().IsGenderRequired) {
				// The gender is enforced only when activating; a player who is not activated may
				// save UNSET.
				if (isActivated && !ValidateGenderChoice(gender)) {
					return false;
				}
			}
			
			player.Gender = gender;
			player.Activated = isActivated;

			PersistPlayer(player);
			
			// Set the flag to  true is being set to false temporarily as the server is probably not found, so we need to fire the SendPersonalDetailsTask so that it is sent later
			_hasSentPersonalDetails = false;
			persistanceController.SetValue(HAS_SENT_PERSONAL_DETAILS_KEY, false);
			// Schedule this to happen in the future when app is available
			ITask sendPersonalDetailsTask = new SendPersonalDetailsTask(this.player.Dob, this.player.Gender, OnSendPersonalDetailsDone);
			ControllerRepository.GetScheduleControllerInstance().ScheduleTask(sendPersonalDetailsTask, "SendPersonalDetailsTask");
			
			NotificationCenter.PostNotification(new ElvatorNotification.PlayerAgeChanged() { age = player.Age });
			
			return true;
		}
		
		public void OnSendPersonalDetailsDone(System.Object args)
		{
			_hasSentPersonalDetails = true;
			// Removing the key, rather than storing true, is what Initialize reads back as already
			// sent.
			persistanceController.RemoveValue(HAS_SENT_PERSONAL_DETAILS_KEY);
		}

		public void UpdateClient()
		{
			// Clearing the flag stops BootStrap and GetUpdateMessage from reporting the update
			// again.
			player.GameClientUpdated = ClientUpdateState.NONE;
			PersistPlayer (player);
		}
		
		public UpdateMessage GetUpdateMessage()
		{				
			if (player.GameClientUpdated != ClientUpdateState.NONE)
			{
				string message = "New Version of application available. Update ....";
				Debug.LogDebug(this, message);
				return new UpdateMessage(player.GameClientUpdated, player.GameClientUpdateMessage, player.GameClientUrl);
			}
			
			// Null means no update is pending.
			return null;
		}
		
		public bool IsActivatedOnClient()
		{
			Debug.LogDebug(this, "Checking whether the player is activated on the client side");
			return player.Activated;
		}
		
		public void SetPlayerActivated(System.Boolean activated)
		{
			// The change stays in memory; this method does not persist it.
			TaldeVex.Domain.Model.Player p = GetPlayerInstance();
			if (p != null)
				p.Activated = activated;
		}
		
		public bool GetActivationRetryLimitReached
		{
			get {
				// Reached once the count equals the maximum; with a maximum of 4, a count of 3
				// gives false and 4 gives true.
				return maxActivationRetryCount <= activationRetryCount;
			}
		}
		
		/// <summary>
		/// Combines game id, game type, sequence number and the start time's default ToString text.
		/// Any change here stops stored answers from being found, because every lookup and removal
		/// rebuilds keys the same way.
		/// </summary>
		private String CreateAnswerKey(GameInstanceId gameInstanceId, int questionSequenceNumber, DateTime gameStartTime)
		{
			return "[" + gameInstanceId.GameId + "][" + gameInstanceId.GameType + "][" + questionSequenceNumber + "][" + 
				gameStartTime.ToString() + "]";
		}

		/// <summary>
		/// Separate from padlock; serializes answer writes so the check, replace and persist happen
		/// as one step.
		/// </summary>
		System.Object persistAnswerLock = new System.Object();
		public void PersistPlayerAnswer(TaldeVex.Domain.Model.Answer answer)
		{
			lock (persistAnswerLock)
			{
				Debug.LogDebug(this, "Persisting player's answer [" + answer + "]");
				TaldeVex.Domain.Model.Player player = GetPlayerInstance();
				String answerKey = CreateAnswerKey(answer.GameInstanceId, answer.QuestionSequenceNumber, answer.GameStartTime);
				
				TaldeVex.Domain.Model.Answer persistedAnswer;
				// An existing answer whose Success is already set is kept, and the incoming one is
				// dropped.
				if (player.PlayerAnswers.TryGetValue(answerKey, out persistedAnswer) && persistedAnswer != null)
				{
					if (persistedAnswer.Success != null)
					{
						Debug.LogWarning("backend has finished accepting answers. Not persiting the answer from frontend");
						return;
					}
				}
				
				// Replaces an earlier unjudged answer to the same question in the same game.
				player.PlayerAnswers.AddOrReplace(answerKey, answer);
				
				// Persisting later maybe with a timer to reduce the number of persists
				PersistPlayer (player);
			}
		}
		
		public void RemovePersistedPlayerAnswers(GameInstanceId gameInstanceId, DateTime gameStartTime)
		{
			Debug.LogDebug(this, "Removing persisted player answers [gameInstanceId=" + gameInstanceId + "]");
			TaldeVex.Domain.Model.Player player = GetPlayerInstance();

			// Covers sequence numbers 0 through 99 only; answers with higher numbers are not
			// removed.
			for (int questionSequenceNumber = 0; questionSequenceNumber < 100; questionSequenceNumber++)
			{
				String answerKey = CreateAnswerKey(gameInstanceId, questionSequenceNumber, gameStartTime);
				player.PlayerAnswers.Remove(answerKey);
			}
			
			PersistPlayer(player);
		}
		
		public TaldeVex.Domain.Model.Answer GetPlayerAnswer(GameInstanceId gameInstanceId, int questionSequenceNumber, DateTime gameStartTime)
		{
			TaldeVex.Domain.Model.Player player = GetPlayerInstance();
			String answerKey = CreateAnswerKey(gameInstanceId, questionSequenceNumber, gameStartTime);
			
			TaldeVex.Domain.Model.Answer answer;
			// Returns null both when no key matches and when the stored value is null.
			if (!player.PlayerAnswers.TryGetValue(answerKey, out answer))
			{
				// Returns null
				return null;
			}
			
			// Can return null as well.
			return answer;
		}
		
		/// <summary>
		/// Reads the field without bootstrapping; returns null when there is no player or when the
		/// last status reply said a time sync is required.
		/// </summary>
		public long? GetServerOffset()
		{
			Debug.LogDebug(this, "Get Server offset Called.");
			
			if (player == null) 
			{
				// This should rarely happen!!
				return null;
			}
			
			Debug.LogDebug(this, "Get Server got player instance.");
			
			if (player.TimeSyncRequired)
			{
				Debug.LogDebug(this, "Player is not in sync with server");
				return null;
			}
			
			return player.ServerOffset;
		}
		
		public int PlayerBalance
		{
			get{
				// Both accessors go through GetPlayerInstance; the setter changes memory only and
				// does not persist.
				return GetPlayerInstance().Balance;
			}
			set
			{
				GetPlayerInstance().Balance = value;
			}
		}
		
		public bool PlayerRegisteredForFreeGame
		{
			get
			{
				return GetPlayerInstance().RegisteredForFreeGame;
			}
			set
			{
				GetPlayerInstance().RegisteredForFreeGame = value;
			}
		}
		
		public long GetGameGroupId()
		{
			return GetPlayerInstance().GameGroupId;
		}
		
		public long GetGameConfigId()
		{
			return GetPlayerInstance().GameConfigId;
		}
		
		public GameInstanceId GetGameInstanceId()
		{
			// Always builds a SCHEDULED instance id from CurrentGameId.
			return new GameInstanceId(GetPlayerInstance().CurrentGameId, GameType.SCHEDULED);
		}
		
		/// <summary>
		/// With returnTempId false, defers to GetApplicationId, which may contact the server. With
		/// true, it reads only memory and returns a fixed placeholder when no ids are held.
		/// </summary>
		public string GetApplicationId(bool forceGet, bool returnTempId)
		{
			if (!returnTempId)
			{
				return GetApplicationId();
			}
			
			if (player == null || player.ApplicationIds == null)
			{
				return "tempPlayerId";
			}
			else
			{
				return player.ApplicationIds.ApplicationId;
			}
		}
		
		/// <summary>
		/// Checks the field first to avoid bootstrapping, then GetPlayerInstance, which may load
		/// ids during sync, then the full storage and server lookup; returns null if all of them
		/// fail.
		/// </summary>
		public string GetApplicationId()
		{
			if (player != null && player.ApplicationIds != null)
			{
				return player.ApplicationIds.ApplicationId;
			}
			
			TaldeVex.Domain.Model.Player p = GetPlayerInstance();
			if (p != null && p.ApplicationIds != null)
			{
				return p.ApplicationIds.ApplicationId;
			}
			
			ApplicationIds appids = GetApplicationIds();

			return appids == null? null:appids.ApplicationId;
		}
		
		/// <summary>
		/// Looks up a Player property by name through reflection on the raw field and returns its
		/// text. Returns null for an empty name, a missing player or a null value.
		/// </summary>
		public String GetPlayerPropertyWithName(String propertyName)
		{
			if (String.IsNullOrEmpty(propertyName)) 
			{
				return null;
			}
			
			TaldeVex.Domain.Model.Player p = Player;
			if (p == null) 
			{
				return null;
			}
			
			object valueObj = ReflectionUtils.GetPropertyWithName<TaldeVex.Domain.Model.Player, object>(p, propertyName);
			if (valueObj == null)
			{
				return null;
			}
			
			return valueObj.ToString();
		}
		
		public bool GetNextGameAvailable()
		{
			return GetPlayerInstance().NextGameAvailable;
		}

		public void ResetPlayer()
		{
			// do nothing at the moment.
		}
		
		public long GetCurrentGameId()
		{
			return GetPlayerInstance().CurrentGameId;
		}

		public bool? DataMigrated
		{
			get
			{
				return player.DataMigrated;
			}
			set
			{
				// A null value or a missing player leaves everything unchanged; otherwise the
				// value is stored and persisted.
				if (player != null && value != null)
				{
					player.DataMigrated = value.Value;
					
					PersistPlayer(player);
				}
			}
		}
		
		public string MigrationData
		{
			get
			{
				return player.MigrationData;
			}
			set
			{		
				// Persisted on every set.
				player.MigrationData = value;
				PersistPlayer(player);
			}
		}
		
		public bool NewPlayer
		{
			get
			{
				return player.NewPlayer;
			}
			set
			{
				player.NewPlayer = value;
				PersistPlayer(player);
			}
		}

		public int? Age
		{
			get
			{
				if (player == null) 
				{
					return null;
				}
				
				// Null while the age is unset (negative) or the player is not activated; for
				// example the -1 left by ResetActivation reads as null.
				if (player.Age < 0 || !player.Activated) 
				{
					return null;
				}
				
				return player.Age;
			}
		}

		public String MovieUrl
		{
			get
			{
				String moviesUrl = ControllerRepository.GetConfigControllerInstance().MoviesUrl;
				if (!String.IsNullOrEmpty(moviesUrl))
				{
					// Placeholders in the configured movies URL are filled from this player
					// controller; an empty or null URL is returned as it is.
					moviesUrl = CampaignPropertyPlaceHolderHelper.ReplacePlaceHolders(moviesUrl, null, ControllerRepository.GetPlayerControllerInstance(), null);
				}
				return moviesUrl;
			}
		}

		/// <summary>
		/// Starts from clientTime or, when that is absent, from now. With no player the time is
		/// returned unchanged as CLIENT. Otherwise ServerOffset milliseconds are added, and the
		/// result says whether the offset came from a successful sync in this session or was
		/// carried over from an earlier one. Example: 10:00:00 with an offset of 1500 gives
		/// 10:00:01.5.
		/// </summary>
		public ServerTimeFormat GetServerTime(DateTime? clientTime, out DateTime serverTime)
		{
			if(clientTime.HasValue)
				serverTime = clientTime.Value;
			else
				serverTime = DateTime.Now;
			
			if (player == null)
			{
				return ServerTimeFormat.CLIENT;
			}

			if (player.SyncWithServer)
			{
				serverTime = serverTime.AddMilliseconds(player.ServerOffset);
				return ServerTimeFormat.WITH_CURRENT_OFFSET;
			}

			serverTime = serverTime.AddMilliseconds(player.ServerOffset);
			return ServerTimeFormat.OLD_OFFSET_BASED;
		}
		#endregion
	}
}
