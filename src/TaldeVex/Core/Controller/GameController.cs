/*
 * Keeps game instances in a cache keyed by GameInstanceId, saves that cache to storage, and
 * answers questions about a game's timing, price, scoring and length. GetGameInstance is the hub
 * that most getters call. On a cache miss it downloads the instance through DataController using
 * the player's application, group and config ids, adds it to the cache and persists the whole
 * cache. Initialize must run first: it restores the stored cache, drops the three practice ids and
 * schedules a cleaner that evicts games whose end time has passed. BeginGame fetches an on-demand
 * game, joins it or sets its start time, and hands it to the symmetric or asymmetric flow
 * controller.
 */
using System;
using System.Collections.Generic;
using TaldeVex.Core.Model;

using TaldeVex.Domain.Model;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Exception;

using MisaTro.Services;
using MisaTro.Tools;

using Elvator.Services;
using Elvator.Core;

namespace TaldeVex.Core.Controller
{
    public class GameController : IBaseController
    {

		public const long PRACTICE_GAME_CONFIG_ID = -1L;

		/// <summary>
		/// Fixed ids for the three practice games. All their GameIds are negative, which is what
		/// IsPracticeGame tests, so any negative GameId counts as practice, not only these three.
		/// </summary>
		public static readonly GameInstanceId SCHEDULED_PRACTICE_GAME_INSTANCE_ID = new GameInstanceId(- 100L,
				GameType.SCHEDULED);
		public static readonly GameInstanceId ASYMMETRIC_PRACTICE_GAME_INSTANCE_ID = new GameInstanceId(- 200L,
				GameType.ONDEMAND);
		public static readonly GameInstanceId SYMMETRIC_PRACTICE_GAME_INSTANCE_ID = new GameInstanceId(- 300L,
				GameType.ONDEMAND);

		/// <summary>
		/// Config key whose long value GameGetReadyOffsetDuration returns for non-practice games.
		/// </summary>
		private const string CONFIG_KEY_GAME_GET_READY_OFFSET_DURATION = "GameController.GameGetReadyOffsetDuration";

		/// <summary>
		/// Storage key under which the whole cache dictionary is stored and removed.
		/// </summary>
		private const string STORAGE_KEY_GAME_INSTANCE_CACHE = "GameController.GameInstanceCache";

		/// <summary>
		/// Milliseconds added to the current time to give a freshly cached practice game its start
		/// time.
		/// </summary>
		private const double PRACTICE_GAME_START_OFFSET = 100;

		/// <summary>
		/// Milliseconds from now, before the server offset is added, at which BeginGame starts an
		/// on-demand game that needs no joining.
		/// </summary>
		public const double SYMMETRIC_GAME_START_OFFSET = 1000;

		/// <summary>
		/// Milliseconds added once to each game length and, in scoring, once per question that has
		/// any option marked.
		/// </summary>
		private const long GAMEINSTANCE_WINNING_SCREEN_BUFFER_TIME = 1000;
        
        /// <summary>
        /// Replaced by the stored copy in Initialize when one exists. Each add in GetGameInstance
        /// and each removal through RemoveGameInstanceFromCache is followed by persisting the whole
        /// map.
        /// </summary>
        private ConcurrentDictionary<GameInstanceId, GameInstance> gameInstanceCache = new ConcurrentDictionary<GameInstanceId, GameInstance>();

        public GameController()
        {

        }

        public void Initialize()
        {
            Debug.LogInfo(this, "Initializing");

            // A missing or wrongly typed stored value leaves the empty map from the field
            // initializer in place.
            ConcurrentDictionary<GameInstanceId, GameInstance> storedGameInstanceCache = LoadGameInstanceCacheFromStorage();
            if (storedGameInstanceCache != null)
            {
                gameInstanceCache = storedGameInstanceCache;
            }

            // Practice entries are dropped at start-up so no practice instance from an earlier run
            // is served from the cache; each removal that finds an entry persists the cache.
            RemoveGameInstanceFromCache(SCHEDULED_PRACTICE_GAME_INSTANCE_ID);
            RemoveGameInstanceFromCache(ASYMMETRIC_PRACTICE_GAME_INSTANCE_ID);
            RemoveGameInstanceFromCache(SYMMETRIC_PRACTICE_GAME_INSTANCE_ID); ;

            ScheduleController scheduleController = ControllerRepository.GetScheduleControllerInstance();
            // The cleaner runs InvalidateGameCache at a fixed rate of 600000 (10 * 60 * 1000).
            scheduleController.ScheduleTaskAtFixedRate(new GameCleanerWorkerTask(), "GameCleanerWorkerTask", 10 * 60 * 1000);
        }

        /// <summary>
        /// Writes the cache to storage when the object is finalized, in addition to the persists
        /// after each change.
        /// </summary>
        ~GameController()
        {
            PersistGameInstanceCache();
        }

        /// <summary>
        /// Returns the instance the player controller points at, or null when it reports no next
        /// game; the lookup passes GameFormat.Default as the format.
        /// </summary>
        public GameInstance GetNextGameInstance()
        {
            
            PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
			if (playerController.GetNextGameAvailable()) {
				return GetGameInstance(playerController.GetGameInstanceId(), GameFormat.Default);
			}
			else {
				return null;
            }
        }

        /// <summary>
        /// Builds a GameInstanceId from the game id and passes no format, so the format only picks
        /// the GameType: SCHEDULED when it is null, otherwise its own type. Example: gameId 42 with
        /// a null format looks up (42, SCHEDULED). With no game id only the format is passed, which
        /// skips the cache lookup and goes straight to a download.
        /// </summary>
        public GameInstance GetGameInstanceByGameId(long? gameId, GameFormat gameFormat)
        {

            if (!gameId.HasValue)
            {
                return GetGameInstance(null, gameFormat);
            }
            else
            {
                if (gameFormat == null) {
                    return GetGameInstance(new GameInstanceId(gameId.Value, GameType.SCHEDULED), null);
                }
                else
                {
                    return GetGameInstance(new GameInstanceId(gameId.Value, gameFormat.GameType), null);
                }                
            }
        }

        /// <summary>
        /// Lookup by id alone. On a miss, an id whose GameId is 0 gives null, because
        /// DownloadGameInstance makes no request then.
        /// </summary>
        public GameInstance GetGameInstance(GameInstanceId gameInstanceId) //overload
        {
            return GetGameInstance(gameInstanceId, null);
        }

        /// <summary>
        /// Cache-first lookup. Returns null when both arguments are null or when the download
        /// yields nothing. A miss for a practice id or for either practice format throws
        /// NotSupportedException, so practice instances are only served from the cache.
        /// </summary>
        public GameInstance GetGameInstance(GameInstanceId gameInstanceId, GameFormat gameFormat)
        {
            if(gameInstanceId == null && gameFormat == null)
            {
                return null;
            }

            GameInstance gameInstance = null;
            bool hasGameInstanceCacheValue = false;
            if(gameInstanceId != null)
            {
                hasGameInstanceCacheValue = gameInstanceCache.TryGetValue(gameInstanceId, out gameInstance);
            }

            if (!hasGameInstanceCacheValue)
            {
				if (IsPracticeGame(gameInstanceId) || gameFormat == GameFormat.SymmetricPracticeGame || gameFormat == GameFormat.AsymmetricPracticeGame) {
					throw new NotSupportedException("Practice games are not supported");
				}
				else {
			        PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
			        gameInstance = DownloadGameInstance(playerController.GetApplicationId(),
                                                      playerController.GetGameGroupId(),
													  playerController.GetGameConfigId(),
													  gameInstanceId, gameFormat);
            
			        if (gameInstance != null)
			        {
			            // Keyed by the downloaded instance's own id, which is the only id
			            // available when the request came by format alone.
			            gameInstanceCache.AddOrReplace(gameInstance.GameInstanceId, gameInstance);
			            Debug.LogDebug(this, "Game [gameInstanceId=" + gameInstance.GameInstanceId + "] added to cache");

                        // A downloaded instance with a negative GameId gets a start time 100 ms
                        // from now, used both for display and for decryption.
                        if (gameInstance != null && IsPracticeGame(gameInstance.GameId))
                        {
                            gameInstance.GameStartTime = DateTime.Now.AddMilliseconds(PRACTICE_GAME_START_OFFSET);
                            gameInstance.GameStartTimeForDecryption = gameInstance.GameStartTime;
                        }

			            // The whole cache is written after every new entry.
			            PersistGameInstanceCache();
			        }				
				}
            }

            return gameInstance;

        }

		/// <summary>
		/// Makes a request only when there is an id with a non-zero GameId or an ONDEMAND format;
		/// otherwise it returns null without calling DataController. Any exception from the
		/// download is logged as a warning and becomes null, so callers cannot tell a failed
		/// download from an unavailable game.
		/// </summary>
		private GameInstance DownloadGameInstance(string applicationId, 
                                                  long gameGroupId,
                                                    long gameConfigId,
                GameInstanceId gameInstanceId, GameFormat gameFormat) 
        {
			Debug.LogDebug(this, "Downloading game [id=" + gameInstanceId + "]...");
            
			DataController dataController = ControllerRepository.GetDataControllerInstance();
			GameInstance gameInstance = null;
			if ((gameInstanceId != null && gameInstanceId.GameId != 0)
					|| (gameFormat != null && gameFormat.GameType == GameType.ONDEMAND)) {
				try {
                    gameInstance = dataController.DownloadGameInstance(applicationId,
                                                                      gameGroupId,
							  											gameConfigId,
																		gameInstanceId, gameFormat);

				}
                catch (Exception e) {
					Debug.LogWarning(this, e.ToString());
					return null;
				}
			}

            if (gameInstance != null)
            {
                Debug.LogDebug(this, "Game [gameInstanceId=" + gameInstance.GameInstanceId + "] downloaded successfully");
            }

            return gameInstance;
		}

        public DateTime GetEndgameSequenceStartTime(GameInstanceId gameInstanceId)
        {
            return GetGameInstance(gameInstanceId).Endgame.EndgameStartTime;
        }
        public int GetWinningPyramid(GameInstanceId gameInstanceId)
        {
            return GetGameInstance(gameInstanceId).Endgame.WinningPyramid;
        }

		/// <summary>
		/// Any negative GameId marks a practice game, and a null id is not practice. Example: -200
		/// is practice, while 0 and 15 are not.
		/// </summary>
		public bool IsPracticeGame(GameInstanceId gameInstanceId) {
			if (gameInstanceId == null) {
				return false;
			}
			else {
				return gameInstanceId.GameId < 0L;
            }
        }
        public bool IsPracticeGame(long gameId)
        {
            return gameId < 0L;
        }


        /// <summary>
        /// Unlike the other getters, returns null instead of reading a field when no instance is
        /// found.
        /// </summary>
        public bool? GetEncrypted(GameInstanceId gameInstanceId)
        {
            GameInstance gameInstance = GetGameInstance(gameInstanceId);
            if (gameInstance == null)
            {
                return null;
            }
            else
            {
                return gameInstance.Encrypted;
            }
        }

        public long GetGameConfigId(GameInstanceId gameInstanceId) {
			return GetGameInstance(gameInstanceId).GameConfigId;
        }

        /// <summary>
        /// Practice games are free without a lookup; for the rest the instance's FreeGame flag
        /// decides.
        /// </summary>
        public bool GetGameFree(GameInstanceId gameInstanceId)
        {
			if (IsPracticeGame(gameInstanceId)) {
				return true;
			}
			else {
                GameInstance gameInstance = GetGameInstance(gameInstanceId);

				return gameInstance.FreeGame;
            }
        }

        public long GetJoinGameDuration(GameInstanceId gameInstanceId)
        {
            return GetGameInstance(gameInstanceId).JoinGameDuration;
        }
        public bool GetHasEndgameSequence(GameInstanceId gameInstanceId)
        {
            return GetGameInstance(gameInstanceId).HasEndgameSequence;
        }
        
        public int GetQuestionCount(GameInstanceId gameInstanceId)
        {
            return GetGameInstance(gameInstanceId).Questions.Length;
        }
        
        public GameType GetGameType(GameInstanceId gameInstanceId)
        {
            return GetGameInstance(gameInstanceId).GameType;
        }
        public bool GetSymmetric(GameInstanceId gameInstanceId)
        {
            return GetGameInstance(gameInstanceId).Symmetric;
        }
        public bool GetAnswerLockingEnabled(GameInstanceId gameInstanceId)
        {
            return GetGameInstance(gameInstanceId).AnswerLockingEnabled;
        }

		/// <summary>
		/// Practice games always count as paid. For others this only checks that the player's
		/// balance is above zero, not anything about the given game.
		/// </summary>
		public bool GetGamePaid(GameInstanceId gameInstanceId) {
			if (IsPracticeGame(gameInstanceId)) {
				return true;
			}
			else {
                PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
				return playerController.PlayerBalance > 0;
            }
        }

        /// <summary>
        /// True for practice games; otherwise true only when the game is free and the player is
        /// flagged as registered for a free game.
        /// </summary>
        public bool RegisteredForFreeGame(GameInstanceId gameInstanceId)
        {
			if (IsPracticeGame(gameInstanceId)) {
				return true;
			} else {
                PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();

                if (GetGameInstance(gameInstanceId).FreeGame)
                {
                    if (playerController.PlayerRegisteredForFreeGame)
                    {
                        return true;
                    }
                    else {
						return false;
                    }
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Clears the in-memory map and removes the stored copy, without going through
        /// PersistGameInstanceCache.
        /// </summary>
        public void ResetGameCache ()
        {
            Debug.LogWarning(this, "Resetting the Game Cache all the stored game intances will be lost");
            gameInstanceCache.Clear();
            ClearGameInstanceCacheStore();
        }

        /// <summary>
        /// Persists only when an entry was actually removed, so removing an absent id causes no
        /// storage write.
        /// </summary>
        public void RemoveGameInstanceFromCache(GameInstanceId gameInstanceId)
        {
            if (gameInstanceCache.Remove(gameInstanceId))
            {
                Debug.LogDebug(this, "Game Instance [gameInstanceId=" + gameInstanceId + "] has been removed from gameInstanceCache");
                PersistGameInstanceCache();
            }
        }

        /// <summary>
        /// Evicts games whose end time, converted to client time by subtracting the server offset,
        /// is already past. Example: an offset of 2000 ms and a server end time of 10:00:05 give
        /// 10:00:03 client time, so the game is evicted once the local clock passes that. Returns
        /// false without touching the cache while no server offset is known, and true otherwise.
        /// </summary>
        private bool InvalidateGameCache()
        {
            Debug.LogInfo(this, "GameInstance Invalidation Process Starting.......");

            PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
            long? serverOffset =  playerController.GetServerOffset();

            if (serverOffset != null)
            {
                // Ids are gathered first and removed after the loop, so the map is not changed
                // while it is being enumerated; each removal persists the cache.
                List<GameInstanceId> gameInstanceToRemove = new List<GameInstanceId>();

                foreach (KeyValuePair<GameInstanceId, GameInstance> cursor in gameInstanceCache)
                {
                    GameInstanceId id = cursor.Key;
                    GameInstance gameInstance = cursor.Value;

                    DateTime gameEndTime = gameInstance.GameEndTime;
                    if (gameEndTime.AddMilliseconds(-serverOffset.Value).CompareTo(DateTime.Now) < 0)
                    {
                        gameInstanceToRemove.Add(id);
                    }

                }

                foreach(GameInstanceId gameInstanceId in gameInstanceToRemove)
                {
                    RemoveGameInstanceFromCache(gameInstanceId);
                }

                return true;
            }

            return false;
        }

        private void ClearGameInstanceCacheStore()
        {
            Debug.LogDebug(this, "Trying to Remove Game Instance Cache from Storage");
            StorageController storageController = ControllerRepository.GetStorageControllerInstance();
            storageController.RemoveValue(STORAGE_KEY_GAME_INSTANCE_CACHE);
        }

        /// <summary>
        /// An empty map removes the storage key instead of storing an empty dictionary, so the next
        /// load yields null and Initialize keeps a fresh map.
        /// </summary>
        public void PersistGameInstanceCache()
        {
            Debug.LogDebug(this, "Trying to Store Game Instance Cache");
            StorageController storageController = ControllerRepository.GetStorageControllerInstance();

            if (gameInstanceCache.Count == 0)
            {
                Debug.LogDebug(this, "Game Instance Cache is empty. Clearing the Storage just in case");
                ClearGameInstanceCacheStore();
            }
            else
            {
                storageController.SetValue(STORAGE_KEY_GAME_INSTANCE_CACHE, gameInstanceCache);
            }
        }

        /// <summary>
        /// Returns the stored value only if it has exactly this dictionary type; anything else,
        /// including a missing key, gives null.
        /// </summary>
        private ConcurrentDictionary<GameInstanceId, GameInstance> LoadGameInstanceCacheFromStorage()
        {
            StorageController storageController = ControllerRepository.GetStorageControllerInstance();
            object storageValue = storageController.GetValue(STORAGE_KEY_GAME_INSTANCE_CACHE);

            if (storageValue != null && storageValue is ConcurrentDictionary<GameInstanceId, GameInstance>)
            {
                return (ConcurrentDictionary<GameInstanceId, GameInstance>)storageValue;
            }

            return null;
        }

		/// <summary>
		/// Client time is server time minus the server offset in milliseconds. Example: server time
		/// 12:00:10 with an offset of 3000 gives 12:00:07. Throws InvalidOperationException when no
		/// offset is known, so every non-practice start or end time needs the time sync to have
		/// completed.
		/// </summary>
		public DateTime ConvertToClientTime(DateTime serverTime) {
			Debug.LogDebug (this, "ConvertToClientTime called with serverTime [" + serverTime.ToString () + "]");
			PlayerController playerController = ControllerRepository.GetPlayerControllerInstance ();
			long? serverOffset = playerController.GetServerOffset ();
		
			if (serverOffset.HasValue) {
				return serverTime.AddMilliseconds (-serverOffset.Value);
			} else {
				String exceptionMessage = "Time Sync Error";
				Debug.LogError (this, exceptionMessage);
				throw new InvalidOperationException (exceptionMessage);
			}
		}

		/// <summary>
		/// Practice games get no get-ready offset; others read a long from config under the key
		/// above.
		/// </summary>
		public long GameGetReadyOffsetDuration(GameInstanceId gameInstanceId) {
			if (IsPracticeGame(gameInstanceId)) {
				return 0L;
			} else {
				ConfigController configController = ControllerRepository.GetConfigControllerInstance ();
				return configController.GetConfigValueLong (CONFIG_KEY_GAME_GET_READY_OFFSET_DURATION);
			}
		}

        /// <summary>
        /// Practice start times are used as stored, since GetGameInstance set them from the local
        /// clock; other start times are held in server time and converted.
        /// </summary>
        public DateTime GetGameStartTime(GameInstanceId gameInstanceId)
        {
			if (IsPracticeGame(gameInstanceId)) {
				return GetGameInstance(gameInstanceId).GameStartTime;
			}
			else {
                return ConvertToClientTime(GetGameInstance(gameInstanceId).GameStartTime);
            }
        }

        /// <summary>
        /// Returns the stored value without any time conversion.
        /// </summary>
        public DateTime GetGameStartTimeForDecryption(GameInstanceId gameInstanceId)
        {
            return GetGameInstance(gameInstanceId).GameStartTimeForDecryption;
        }

        /// <summary>
        /// For practice games the result is start plus GetGameLength, which for practice is the
        /// stored end minus the stored start. For other games it is the converted server end time.
        /// </summary>
        public DateTime GetGameEndTime(GameInstanceId gameInstanceId)
        {
            GameInstance gameInstance = GetGameInstance(gameInstanceId);


			if (IsPracticeGame(gameInstanceId)) {
				DateTime gameStartTime = gameInstance.GameStartTime;
				return gameStartTime.AddMilliseconds((double) GetGameLength(gameInstanceId));
			}
			else {
                return ConvertToClientTime(gameInstance.GameEndTime);
            }
        }

        /// <summary>
        /// Only TOTAL_TIME_LEFT_INMILLIS is computed; SCORE_BASED yields -1 and any other format
        /// yields null.
        /// </summary>
        public long? GetScore(GameInstanceId gameInstanceId, List<Answer> playerAnswers,
                              ScoreFormat scoreFormat)
        {
			switch (scoreFormat) {
			case ScoreFormat.TOTAL_TIME_LEFT_INMILLIS:
				return CalculateTotalTimeLeftInMillis(gameInstanceId, playerAnswers);
			case ScoreFormat.SCORE_BASED:
				return -1;
			default:
				return null;
			}
        }

		/// <summary>
		/// Null when the id, the instance, its questions or the answers are missing, or when there
		/// are no answers. Walks by question index, reading playerAnswers at the same index as each
		/// question, and skips any pair with a null side.
		/// </summary>
		private long? CalculateTotalTimeLeftInMillis(GameInstanceId gameInstanceId, List<Answer> playerAnswers) {
			if (gameInstanceId == null) {
                return null;
            }
			GameInstance gameInstance = GetGameInstance(gameInstanceId);
			if (gameInstance == null || gameInstance.Questions == null
					|| playerAnswers == null || playerAnswers.Count == 0) {
                return null;
            }

			long totalTimeLeftInMillis = 0L;
			Answer playerAnswer = null;
			Question question = null;
			for (int i = 0; i < gameInstance.Questions.Length; i++) {
				playerAnswer = playerAnswers[i];
				question = gameInstance.Questions[i];
				if (playerAnswer != null && question != null) {
                    // Any marked option adds the 1000 ms buffer whether or not the answer
                    // succeeded, and a successful answer also adds the time it left unused.
                    // Example: AnswerDuration 10000, TimeTaken 3000, Answer1Correct and Success
                    // true give 1000 + 7000 = 8000.
                    if(playerAnswer.Answer1Correct || playerAnswer.Answer2Correct || playerAnswer.Answer3Correct)
                    {
                        totalTimeLeftInMillis += GAMEINSTANCE_WINNING_SCREEN_BUFFER_TIME;
                    }

					if (playerAnswer.Success.HasValue) {
						if (playerAnswer.Success.Value) {
							totalTimeLeftInMillis += question.AnswerDuration - playerAnswer.TimeTaken;
						}
					}
				}
			}

			
			return totalTimeLeftInMillis;
        }

		/// <summary>
		/// Null when the instance is missing. Practice games use end minus start directly.
		/// Otherwise the length is the join duration, plus each question's length, plus both
		/// endgame durations when an endgame exists, plus the 1000 ms buffer. Example: join 5000
		/// and two questions of 12000 each, with no endgame, give 5000 + 24000 + 1000 = 30000.
		/// </summary>
		public long? GetGameLength(GameInstanceId gameInstanceId) {
			GameInstance gameInstance = GetGameInstance(gameInstanceId);
			if (gameInstance == null) {
				Debug.LogWarning(this, "GameInstance Is null. Cannot Calculate the length.");
				return null;
			}
			
			if (IsPracticeGame(gameInstanceId)) {
				return (long) (gameInstance.GameEndTime.Subtract(gameInstance.GameStartTime)).TotalMilliseconds;
			}
			Debug.LogDebug(this, "Calculating length for " + gameInstance);
			long gameLength = 0;

			// for every question
			gameLength += gameInstance.JoinGameDuration;
			foreach (Question question in gameInstance.Questions) {
				gameLength += QuestionController.GetQuestionLength(question);
			}
            
            if (gameInstance.HasEndgameSequence && gameInstance.Endgame != null)
            {
				gameLength += gameInstance.Endgame.EndgameDuration;
            	gameLength += gameInstance.Endgame.EndgameFinalPageDuration;
            }

            gameLength += GAMEINSTANCE_WINNING_SCREEN_BUFFER_TIME;

			return gameLength;
		}

		/// <summary>
		/// Throws NoGameException when nothing is found and GameFormatException for any type other
		/// than ONDEMAND.
		/// </summary>
		public void BeginGame(long? gameId, GameFormat gameFormat) {
			Debug.LogInfo(this, "BeginGame");
			GameInstance gameInstance = GetGameInstanceByGameId(gameId, gameFormat);
			
			if (gameInstance == null) {
				throw new NoGameException("Could not download game");
			}
			if (gameInstance.GameType != GameType.ONDEMAND) {
				String msg = "Illegal game type exception. Expected Ondemand Game. Found Game Type [" + gameInstance.GameType + "]";
				throw new GameFormatException(msg);
			}
			// Games that require joining get their start time from the server in JoinGame. Others
			// start SYMMETRIC_GAME_START_OFFSET after now, stored in server time by adding the
			// offset (0 when unknown). Example: an offset of 2000 stores now + 3000, which
			// GetGameStartTime turns back into now + 1000.
			if (gameInstance.JoiningRequired) {
				JoinGame (gameInstance);
			}
			else {
				long? serverOffset = ControllerRepository.GetPlayerControllerInstance().GetServerOffset();
				gameInstance.GameStartTime = DateTime.Now.AddMilliseconds(SYMMETRIC_GAME_START_OFFSET + serverOffset.GetValueOrDefault());
			}
			
			// The instance's Symmetric flag picks which flow controller takes over.
			if (gameInstance.Symmetric) {
				GameFlowControllerSymmetric gameFlowControllerSymmetric = ControllerRepository.GetGameFlowControllerSymmetricInstance();
				gameFlowControllerSymmetric.InitGameInstance(gameInstance);
			}
			else {
				GameFlowControllerAsymmetric gameFlowControllerAsymmetric = ControllerRepository.GetGameFlowControllerAsymmetricInstance();
				gameFlowControllerAsymmetric.InitGameInstance(gameInstance);
			}
		}

		/// <summary>
		/// Needs a non-empty application id and a join result that carries a start time; otherwise
		/// it throws. On success the server's start time and address replace the instance's own
		/// values and GameJoined is set.
		/// </summary>
		private void JoinGame(GameInstance gameInstance) {
			PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
			DataController dataController = ControllerRepository.GetDataControllerInstance();

			string exceptionMessage = null;
			if (gameInstance == null) {
				exceptionMessage = "No game found with gameInstanceId [" + gameInstance.GameInstanceId + "]. Cannot Join Game.";
				
				throw new JoinGameException (exceptionMessage);
			}

            string applicationId = playerController.GetApplicationId();
            long gameGroupId = playerController.GetGameGroupId();
			if (String.IsNullOrEmpty (applicationId)) {
				exceptionMessage = "Application Id not found. Cannot Join Game";
				throw new ApplicationIdNotFoundException (exceptionMessage);
			}

            JoinGameData joinGameData;
			if (!dataController.TryJoinGame (applicationId, gameGroupId, gameInstance.GameInstanceId, out joinGameData)) {
				throw new JoinGameException ("Join game failed.");
			}

			if (joinGameData == null || !joinGameData.GameStartTime.HasValue) {
				throw new JoinGameException ("Join game failed.");
			}

            gameInstance.GameStartTime = joinGameData.GameStartTime.Value;
            gameInstance.ServerAddress = joinGameData.ServerAddress;
			gameInstance.GameJoined = true;
		}

        /// <summary>
        /// Scheduled from Initialize. It reaches the controller through the repository and reports
        /// InvalidateGameCache's result, which is false while no server offset is known.
        /// </summary>
        private class GameCleanerWorkerTask : ITask
        {

            public GameCleanerWorkerTask()
            {
            }

            public bool Execute()
            {
                return ControllerRepository.GetGameControllerInstance().InvalidateGameCache();
            }
        }
        


    }


}
