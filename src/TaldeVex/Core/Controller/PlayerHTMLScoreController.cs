/*
 * Keeps a list of HTML game scores that still have to be uploaded, stores it under one storage key
 * so it survives restarts, and uploads it from background threads. Initialize loads the list and
 * schedules the nested sync task. AddOrReplacePlayerScore appends an entry and persists it.
 * SyncPlayerScores sends every queued entry and keeps only the failures. Two locks split the work:
 * _padLock lets one upload pass run at a time, while _scoresLock guards the list itself and is
 * held only briefly, so scores can still be added while a pass is uploading.
 */
using System;
using UnityEngine;

using TaldeVex.Domain.Model;
using MisaTro.Tools;
using MisaTro.Services;
using TaldeVex.Core.Controller;
using System.Threading;
using Debug = MisaTro.Services.Debug;

namespace TaldeVex.Core.Controller
{
	public class PlayerHTMLScoreController : IBaseController
	{
		#region Constants
		/// <summary>
		/// Single key holding the whole serialized list; PersistPlayerScore overwrites it and
		/// ClearPlayerScoreCacheStore deletes it.
		/// </summary>
		private const string STORAGE_KEY_PLAYER_SCORE_CACHE = "PlayerHTMLScore.PlayerScore";
		#endregion

		#region Private Fields
		/// <summary>
		/// Entries not yet accepted by the server. New entries are only appended at the end, and
		/// the merge in SyncPlayerScores depends on that. Initialize sets it to a non-null list,
		/// and each finished sync pass replaces it with a new list.
		/// </summary>
		private SerializableList<PlayerHTMLScore> _playerScores;
		#endregion

		#region Constructors
		public PlayerHTMLScoreController ()
		{	
		}
		//Synchronized variables

		private object _padLock = new object ();
		/// <summary>
		/// Guards reads and writes of _playerScores and the persist that follows them. It is held
		/// only while copying, appending or merging, not across network calls.
		/// </summary>
		private object _scoresLock = new object ();
		#endregion
		#region IBaseController implementation
		/// <summary>
		/// Must run before AddOrReplacePlayerScore, which would fail on the still-null list; a sync
		/// pass run before it just returns false.
		/// </summary>
		public void Initialize ()
		{	
			Debug.LogInfo (this, "PlayerHTMLScoreController Initialized");
			// try to load player scores from store.
			_playerScores = LoadPlayerScoreCacheFromStore ();

			DebugPlayerHTMLScore ();

			//Initiate a AsynchTask
			ControllerRepository.GetScheduleControllerInstance ().ScheduleTask (new PlayerHTMLScoreSynchTask (), "PlayerHTMLScoreSynchTask");

		}
		#endregion

		/// <summary>
		/// Appends a new entry at the end of the list. The record is built outside the lock.
		/// </summary>
		public  void AddOrReplacePlayerScore (string applicationId, string campaignId, string campaignVersion, string score, string scoreFormat)
		{
			UnityEngine.Debug.Log ("PlayerHTMLScoreController.AddOrReplacePlayerScore");
			PlayerHTMLScore ps = new PlayerHTMLScore ();
			ps.ApplicationId = applicationId;
			ps.CampaignId = campaignId;
			ps.CampaignVersion = campaignVersion;
			ps.Score = score;
			// Calling ToString here means a null scoreFormat throws before anything is added or
			// stored.
			ps.ScoreFormat = scoreFormat.ToString ();
			// Appending and persisting under _scoresLock keeps a concurrent sync merge from
			// replacing the list between the two steps.
			lock (_scoresLock) {
				_playerScores.Add (ps);
				PersistPlayerScore ();
				DebugPlayerHTMLScore ();
			}
		}
		/// <summary>
		/// AddOrReplacePlayerScore calls this under _scoresLock, so the merge in SyncPlayerScores
		/// cannot swap or grow the list mid-loop.
		/// </summary>
		private void DebugPlayerHTMLScore ()
		{
			UnityEngine.Debug.Log ("DebugPlayerScores START");
			foreach (PlayerHTMLScore ps in _playerScores) {
				UnityEngine.Debug.Log ("PlayerScores:" + ps.ToString ());
			}
			UnityEngine.Debug.Log ("DebugPlayerScores FINISH");
		}
		/// <summary>
		/// Starts one extra upload pass on a new thread and ignores its result, so a pass that
		/// fails here is not retried by this call. It still waits on _padLock behind any pass
		/// already running.
		/// </summary>
		public void CampaignsSyncImmediateOnce ()
		{
			new System.Threading.Thread(
			
				new ThreadStart(() => {
				SyncPlayerScores();

				}
				)).Start();
		}
		/// return true if the synch is completed, false if need another synching. 
		private bool SyncPlayerScores ()
		{
			// Returns true after a pass over a non-empty list, even if some uploads failed, since
			// those stay queued. Returns false when the list is null or empty, or when an
			// exception escapes before the merge; in that case _playerScores is left as it was.
			lock (_padLock) {
				SerializableList<PlayerHTMLScore> notUpdatedScores = null;
				bool sync = false;
				try {
					if (_playerScores != null && _playerScores.Count > 0) {
						Debug.LogWarning ("PlayerHTMLScoreController SyncPlayerScores: HTMLPLAYERSCORES NETWORK UPDATE: START: " + _playerScores.Count, Debug.LogTag.Untagged);

						notUpdatedScores = new SerializableList<PlayerHTMLScore> ();
						SerializableList<PlayerHTMLScore> pendingScores;
						lock (_scoresLock) {
							// Uploads work on this copy so the lock is released during network
							// calls and AddOrReplacePlayerScore can keep appending.
							pendingScores = new SerializableList<PlayerHTMLScore> (_playerScores);
						}
						for (int i=0; i < pendingScores.Count; i++) {
							PlayerHTMLScore ps = pendingScores [i];
							Debug.LogDebug ("PlayerHTMLScoreController UPLOAD: " + ps.ToString (), Debug.LogTag.Untagged);
							ServerResponse response = ControllerRepository.GetDataControllerInstance ()
							.SendHTMLGameScore (ps.ApplicationId, ps.CampaignId, ps.CampaignVersion, ps.Score, ps.ScoreFormat);
							// Any reply whose text is not exactly SUCCESS, including no reply,
							// keeps the entry for a later pass.
							if (response == null || !"SUCCESS".Equals (response.ToString ())) {
								Debug.LogDebug ("PlayerHTMLScoreController UPLOAD FAIL " + ps.ToString (), Debug.LogTag.Untagged);
								notUpdatedScores.Add (ps);
							} else {
								Debug.LogDebug ("PlayerHTMLScoreController UPLOAD SUCCESS " + ps.ToString (), Debug.LogTag.Untagged);
							}
						}
						//At the end. We will have here the list with not updated playerScores
						lock (_scoresLock) {
							// Entries appended while uploading sit past the snapshot's length,
							// because the list only grows at the end, and they are carried over
							// unsent. Example: a snapshot of 3 where the second upload fails, plus
							// 1 entry added meanwhile, leaves a list of 2: the failed one, then
							// the new one.
							for (int i=pendingScores.Count; i < _playerScores.Count; i++)
								notUpdatedScores.Add (_playerScores [i]);
							_playerScores = notUpdatedScores;
							//Persist the notSynched playerScores. 
							PersistPlayerScore ();
						}

						Debug.LogWarning ("PlayerHTMLScoreController SyncPlayerScores: HTMLPLAYERSCORES NETWORK UPDATE: FINISH", Debug.LogTag.Untagged);
						sync = true;
					}
				} catch (Exception ae) {
					UnityEngine.Debug.LogError ("ERROR >>>>>>> PlayerHTMLScoreController: SyncPlayerScores: There is an error synchronizing the campaigns. Exception is [" + ae + "]");
					// Returning before the merge keeps every entry queued, including ones already
					// sent, so those are sent again on the next pass.
					return false;
				}
				return sync;
			}
		}

		/// <summary>
		/// Loads the player score cache from store.
		/// </summary>
		private SerializableList<PlayerHTMLScore> LoadPlayerScoreCacheFromStore ()
		{
			// Never returns null. A missing value or one of another type yields an empty list, and
			// a read that throws also deletes the stored value first.
			try {
				//Retrieving data from storage
				object content = ControllerRepository.GetStorageControllerInstance ().GetValue (STORAGE_KEY_PLAYER_SCORE_CACHE);
				if (content != null && content is SerializableList<PlayerHTMLScore>) {
					Debug.LogWarning (this, "PlayerHTMLScoreController Reading the PLAYERSCORE data from storage. SUCCESS");
					return (SerializableList<PlayerHTMLScore>)content;
				}
			} catch {//INCASE of exception, delete the cached playerScores and return a new list. 
				Debug.LogWarning (this, "PlayerHTMLScoreController Error reading the PLAYERSCORE data from storage. Removing the player score cache");
				ClearPlayerScoreCacheStore ();
			}
			//return a new PlayerScore
			return new SerializableList<PlayerHTMLScore> ();
		}
		/// <summary>
		/// Writes the whole current list under the single key, or removes the key when the list is
		/// null. Callers other than the finalizer hold _scoresLock while calling it.
		/// </summary>
		private void PersistPlayerScore ()
		{
			UnityEngine.Debug.Log ("PlayerHTMLScoreController.Persist");
			if (_playerScores == null) { //CACHE is empty, removing last copy in Store
				UnityEngine.Debug.Log ("PlayerHTMLScoreController.Persist : Cache is empty. Clearing the Storage just in case");
				ClearPlayerScoreCacheStore ();
			} else { //new PlayerScore. Synch, Saving ...
				UnityEngine.Debug.Log ("PlayerHTMLScoreController.Persist PLAYERSCORE SAVE TO CACHE");
				
				ControllerRepository.GetStorageControllerInstance ()
					.SetValue (STORAGE_KEY_PLAYER_SCORE_CACHE, _playerScores);
			}
		}
		private  void ClearPlayerScoreCacheStore ()
		{
			Debug.LogInfo ("PlayerHTMLScoreController : Trying to Remove PLAYERSCORE Cache from Storage", Debug.LogTag.Untagged);

			ControllerRepository.GetStorageControllerInstance ().RemoveValue (STORAGE_KEY_PLAYER_SCORE_CACHE);
		}
		/// <summary>
		/// Saves the list one last time when the controller is collected. This runs on the
		/// finalizer thread without taking _scoresLock.
		/// </summary>
		~PlayerHTMLScoreController ()
		{
			Debug.LogInfo ("PlayerHTMLScoreController: PersistPlayerScore PLAYERSCORE", Debug.LogTag.Untagged);
			PersistPlayerScore ();
		}

		/// <summary>
		/// Execute starts an upload pass. If the network is down or the pass reports false,
		/// synchPending stays true, and the next network notification other than None starts
		/// another pass.
		/// </summary>
		public class PlayerHTMLScoreSynchTask : ITask
		{
			//Synchronized variables

			public static bool synchPending;
			/// <summary>
			/// Both flags are static and shared by every task instance. connectedToInternet starts
			/// true so the first pass is tried before any network notification arrives.
			/// </summary>
			public static bool connectedToInternet = true;

			/// <summary>
			/// Per instance, unlike the flags, so it only serializes passes started by this task
			/// object.
			/// </summary>
			private object _padLock = new object ();

			public PlayerHTMLScoreSynchTask ()
			{
				UnityEngine.Debug.Log ("PlayerHTMLScoreSynchTask.()");
				// The network handler registered here is the only retry path after a failed pass.
				MisaTro.Services.NotificationCenter.AddObserver (new NotificationCenter.NotificationHandler (OnNetworkAvailabilityChanged),
				                                                   typeof(MisaTro.Services.JalnomexNotification.NetworkAvailabilityChanged));
			}
			#region ITask implementation

			/// <summary>
			/// Runs the pass on a new thread so the scheduler is not held by network calls. A
			/// thread that fails to start is only logged, and synchPending remains true.
			/// </summary>
			public bool Execute ()
			{
				UnityEngine.Debug.Log ("PlayerHTMLScoreSynchTask.Execute");
				synchPending = true;
				try {
					System.Threading.Thread t = new System.Threading.Thread (
						new ThreadStart (() => {
							SyncPlayerScores ();
						}
						));

					t.Start ();

					Elvator.Core.AppController.Instance.debugInfo.AddThread (t, "SyncPlayerScores");
				} catch(Exception) {
					UnityEngine.Debug.Log (">>Thread error");
				}
				//Return allways true, if internet fails, synch will be executed in "OnNetworkAvailabilityChanged"
				return true;
			}
			#endregion

			private void SyncPlayerScores ()
			{
				// Checking synchPending under the lock means a thread queued behind a successful
				// pass returns without uploading.
				lock (_padLock) {
					if (!synchPending)
						return;

					if (connectedToInternet) {
						UnityEngine.Debug.Log ("PlayerHTMLScoreSynchTask.SyncPlayerScores()");
						// Only a true result clears synchPending, so an empty list keeps it set
						// and the next network change runs the pass again.
						synchPending = !ControllerRepository.GetPlayerHTMLScoreController ().SyncPlayerScores ();
					} else {
						UnityEngine.Debug.Log ("PlayerHTMLScoreSynchTask.SyncPlayerScores(): NO INTERNET, won't sync PlayerHTMLScore.");
						synchPending = true;
					}
				}
			}

			private void OnNetworkAvailabilityChanged (MisaTro.Services.Notification notification)
			{
				JalnomexNotification.NetworkAvailabilityChanged networkAvailabilityChanged = (JalnomexNotification.NetworkAvailabilityChanged)notification;
				// Any availability other than None counts as connected.
				if (networkAvailabilityChanged.availability == JalnomexNotification.NetworkAvailability.None) {
					connectedToInternet = false;
				} else {
					connectedToInternet = true;
					if (synchPending) { 
						//!!!!!!!!!!!!!!Do not, re enter this method to avoid deadlocks!!!!!!!!!!!!!!!!!
						try {
							// Starts a new thread instead of calling SyncPlayerScores inline, so
							// the notification handler never waits on _padLock behind a running
							// pass.
							System.Threading.Thread t = new System.Threading.Thread (
								new ThreadStart (() => {
									SyncPlayerScores ();
								}
								));
							
							t.Start ();
							
							Elvator.Core.AppController.Instance.debugInfo.AddThread (t, "SyncPlayerScores");
						} catch(Exception) {
							UnityEngine.Debug.Log (">>Thread error");
						}
					}
				}
			}
		}
	}
}
