/*
 * The app's gateway to the game-engine server. Every call builds a URL on
 * ConfigController.GameEngineFullPath ("<path>/<area>/<call>/applicationId=<id>?key=value&..."),
 * sends it through MisaTro.Services.Web as a blocking request (callers run on worker threads),
 * converts the JSON reply into its Elvator.Business.Domain.Response class with MiniJson and
 * TypeStrengthener, and maps Status.ReturnCode to what the caller expects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using MisaTro.Services;
using MisaTro.Utilities;

using Elvator.Business.Domain.Response;
using Elvator.Business.Domain.Response.Integration;

using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
	/// <summary>
	/// Initialize must run before any server call, because Url reads configController and would
	/// throw NullReferenceException while it is still null.
	/// </summary>
	public class DataController : IBaseController
	{
		#region Constants
		/// <summary>
		/// Passed as the retry argument of every Web request, including the raw asset download.
		/// </summary>
		private const int RETRIES = 1;
		/// <summary>
		/// Return codes are compared by ordinal string equality; only player sync, status and
		/// application-id calls pass replies through CheckBlackout for RETRY.
		/// </summary>
		private const string SUCCESS = "SUCCESS";
		private const string RETRY = "RETRY";
		#endregion

		#region Nested types
		/// <summary>
		/// The outcome of the password calls; ToLoginActionResult folds several server codes into
		/// INVALID_LOGIN_DETAILS.
		/// </summary>
		public enum LoginActionResult
		{
			SUCCESS,
			INVALID_LOGIN_DETAILS,
			FAILED
		}
		#endregion

		/// <summary>
		/// Set only by Initialize; every URL starts with its GameEngineFullPath.
		/// </summary>
		private ConfigController configController;

		public DataController()
		{
		}

		/// <summary>
		/// End of the server's blackout, as told by the last RETRY reply.
		/// </summary>
		public DateTime BlackoutEnd { get; private set; }

		public void Initialize()
		{
			Debug.LogInfo(this, "Initializing");
			configController = ControllerRepository.GetConfigControllerInstance();
		}

		#region Player
		/// <summary>
		/// CheckBlackout runs before the status test, so a RETRY reply throws BlackoutException
		/// with BlackoutEnd set, rather than ServerErrorException. A SUCCESS reply with an empty
		/// application id still throws.
		/// </summary>
		public ApplicationIds GetApplicationIdsFromServer(long gameGroupId, string udid, string siteGroupKey, string clientType)
		{
			var response = Call<GetApplicationIdResponse>(Url("player", "getApplicationId", null,
				"gameGroupId", gameGroupId, "udid", udid, "siteGroupKey", siteGroupKey, "clientType", clientType), null);
			CheckBlackout(response);
			if (response.Status.ReturnCode != SUCCESS || string.IsNullOrEmpty(response.ApplicationId)) {
				throw new ServerErrorException("Application id not given: " + response.Status.ReturnCode);
			}
			return new ApplicationIds() { ApplicationId = response.ApplicationId, ShortApplicationId = response.ShortApplicationId };
		}

		/// <summary>
		/// Returns null for any code other than SUCCESS and RETRY, or when details are missing;
		/// RETRY has already thrown in CheckBlackout.
		/// </summary>
		public Player GetClientSync(string appId, string clientType, string clientVersion, long clientTimeEpochMs)
		{
			var response = Call<GetClientSyncResponse>(Url("player", "getClientSync", appId,
				"clientType", clientType, "clientVersion", clientVersion, "clientTime", clientTimeEpochMs), null);
			CheckBlackout(response);
			if (response.Status.ReturnCode != SUCCESS || response.Details == null) {
				return null;
			}
			ClientSyncDetails details = response.Details;
			var player = new Player();
			player.Activated = details.Activated;
			player.Age = details.Age;
			player.ServerOffset = details.ServerTimeOffset;
			// Update is parsed case-insensitively; an empty or unknown value becomes NONE.
			player.GameClientUpdated = ParseEnum(details.Update, ClientUpdateState.NONE);
			player.GameClientUrl = details.UpdateUrl;
			// Both the game-client URL and the application URL come from the one UpdateUrl of the
			// sync reply.
			player.ApplicationUrl = details.UpdateUrl;
			player.GameClientUpdateMessage = details.UpdateMessage;
			player.RegionVersion = details.regionVersion;
			return player;
		}

		/// <summary>
		/// Unlike GetClientSync, clientTime travels as caller-formatted text here, and the server's
		/// boolean update flag maps to UPDATE or NONE.
		/// </summary>
		public Player GetClientStatus(string appId, long gameGroupId, string clientType, string clientVersion, string clientTime, long serverOffset)
		{
			var response = Call<GetClientStatusResponse>(Url("player", "getClientStatus", appId, "gameGroupId", gameGroupId,
				"clientType", clientType, "clientVersion", clientVersion, "clientTime", clientTime, "serverOffset", serverOffset), null);
			CheckBlackout(response);
			if (response.Status.ReturnCode != SUCCESS) {
				return null;
			}
			var player = new Player();
			player.Balance = response.Balance;
			player.RegisteredForFreeGame = response.RegisteredForFreeGame;
			player.Activated = response.Activated;
			player.SmsShortCode = response.SmsShortCode;
			player.SmsKeyword = response.SmsKeyword;
			player.SmsMessageBody = response.SmsMessageBody;
			player.SmsIOSMessageBody = response.SmsIOSMessageBody;
			player.NextGameAvailable = response.NextGameAvailable;
			player.GameConfigId = response.GameConfigId;
			player.CurrentGameId = response.CurrentGameId;
			player.TimeSyncRequired = response.TimeSyncRequired;
			player.SyncHttpTimeoutInMillis = response.SyncHttpTimeoutInMillis;
			player.MaxNetworkLatencyInMillis = response.MaxNetworkLatencyInMillis;
			player.GameClientUpdated = response.GameClientUpdated ? ClientUpdateState.UPDATE : ClientUpdateState.NONE;
			player.GameClientUpdateMessage = response.GameClientUpdateMessage;
			player.GameClientUrl = response.GameClientUrl;
			player.ApplicationUrl = response.ApplicationUrl;
			player.CheckSuccessPercent = response.CheckSuccessPercent;
			player.PostAnswerPercent = response.PostAnswerPercent;
			player.RandomValue = response.RandomValue;
			player.InSample = response.InSample;
			player.JoinGameEnd = response.JoinGameEnd;
			player.Age = response.Age;
			return player;
		}

		/// <summary>
		/// The bool calls return true only for SUCCESS. They do not check for blackout, so a RETRY
		/// reply returns false like any other code.
		/// </summary>
		public bool RegisterUdid(string appId, string udid)
		{
			return IsSuccess(Call<BaseResponse>(Url("player", "registerUdid", appId, "udid", udid), null));
		}

		public bool UpdatePersonalDetails(string appId, string dobShortDate, string gender)
		{
			return IsSuccess(Call<BaseResponse>(Url("player", "updatePersonalDetails", appId),
				Body("dob", dobShortDate, "gender", gender)));
		}

		/// <summary>
		/// Body keeps null values, so an optIn of null is sent as a null field instead of being
		/// left out; the registration type goes as its enum name.
		/// </summary>
		public ServerResponse Register(string appId, string email, string pwd, RegistrationType registrationType, bool? optIn, bool isSigningIn)
		{
			var response = Call<BaseResponse>(Url("player", "register", appId),
				Body("email", email, "password", pwd, "registrationType", registrationType, "optIn", optIn, "signIn", isSigningIn));
			return ToServerResponse(response.Status.ReturnCode);
		}

		/// <summary>
		/// Password calls go through ToLoginActionResult, so any code it does not list, RETRY
		/// included, becomes FAILED.
		/// </summary>
		public LoginActionResult ChangePassword(string appId, string email, string oldPwd, string newPwd)
		{
			var response = Call<BaseResponse>(Url("player", "changePassword", appId),
				Body("email", email, "oldPassword", oldPwd, "newPassword", newPwd));
			return ToLoginActionResult(response.Status.ReturnCode);
		}

		public LoginActionResult RetrievePassword(string appId, string email)
		{
			var response = Call<BaseResponse>(Url("player", "retrievePassword", appId), Body("email", email));
			return ToLoginActionResult(response.Status.ReturnCode);
		}

		public bool BindOrUnbindSocialNetwork(string appId, string socialUserId, string token, RegistrationType network, bool bind)
		{
			// One method serves both endpoints; bind picks the call name and the body is the same.
			return IsSuccess(Call<BaseResponse>(Url("player", bind ? "bindSocialNetwork" : "unbindSocialNetwork", appId),
				Body("socialUserId", socialUserId, "token", token, "registrationType", network)));
		}

		public bool SendPushNotificationDetails(string appId, string token, string service)
		{
			return IsSuccess(Call<BaseResponse>(Url("player", "pushNotificationDetails", appId), Body("token", token, "service", service)));
		}
		#endregion

		#region Campaigns and basket
		/// <summary>
		/// The parsed reply is returned as is, and callers read its Status themselves. Null ids and
		/// versions are left out of the query.
		/// </summary>
		public GetCampaignsUpdateResponse GetCampaignsUpdate(string appId, long? campaignId, string version, string testMode)
		{
			return Call<GetCampaignsUpdateResponse>(Url("campaign", "getCampaignsUpdate", appId,
				"campaignId", campaignId, "version", version, "testMode", testMode), null);
		}

		public ServerResponse SendHTMLGameScore(string appId, string campaignId, string version, string score, string format)
		{
			var response = Call<BaseResponse>(Url("campaign", "sendHTMLGameScore", appId),
				Body("campaignId", campaignId, "version", version, "score", score, "format", format));
			return ToServerResponse(response.Status.ReturnCode);
		}

		public GetRegionResponse GetRegion(string appId, string regionVersion)
		{
			// With a null regionVersion no query is added and the URL ends at the application id.
			return Call<GetRegionResponse>(Url("region", "getRegion", appId, "regionVersion", regionVersion), null);
		}

		public GetBasketSynchResponse GetBasketSynch(string appId, string synchTimeStamp)
		{
			return Call<GetBasketSynchResponse>(Url("basket", "getBasketSynch", appId, "synchTimeStamp", synchTimeStamp), null);
		}

		public RedeemCouponResponse AddBasketItem(string appId, long campaignId, long contentId, long triggerId, string triggerTime)
		{
			return Call<RedeemCouponResponse>(Url("basket", "addBasketItem", appId),
				Body("campaignId", campaignId, "contentId", contentId, "triggerId", triggerId, "triggerTime", triggerTime));
		}

		/// <summary>
		/// Delivers the coupon of a basket item (redemptionKey null) or redeems it with the key.
		/// data receives the reply text.
		/// </summary>
		public RedeemCouponResponse RedeemCoupon(string appId, long campaignId, BasketItemCacheId id, string redemptionKey, ref string data, string contentSetId)
		{
			string reply;
			var response = Call<RedeemCouponResponse>(Url("basket", "redeemCoupon", appId), Body("campaignId", campaignId,
				"serialId", id.SerialId, "contentId", id.ContentId, "redemptionKey", redemptionKey, "contentSetId", contentSetId), out reply);
			// data is assigned only after Call returns; when Call throws, the caller's string
			// keeps its old value.
			data = reply;
			return response;
		}

		public ServerResponse EnterCompetition(string appId, long campaignId, BasketItemCacheId id, string email)
		{
			var response = Call<BaseResponse>(Url("basket", "enterCompetition", appId),
				Body("campaignId", campaignId, "serialId", id.SerialId, "contentId", id.ContentId, "email", email));
			return ToServerResponse(response.Status.ReturnCode);
		}

		public GPSLinkResponse GetGPSBasedLink(string appId, long campaignId, BasketItemCacheId id, MisaTro.Services.LocationInfo coords)
		{
			// A null coords omits both latitude and longitude; otherwise ToText formats the
			// doubles with the invariant culture.
			return Call<GPSLinkResponse>(Url("basket", "getGPSBasedLink", appId, "campaignId", campaignId,
				"serialId", id.SerialId, "contentId", id.ContentId,
				"latitude", coords == null ? null : (object)coords.Latitude, "longitude", coords == null ? null : (object)coords.Longitude), null);
		}
		#endregion

		#region Games
		public GameInstance DownloadGameInstance(string appId, long gameGroupId, long gameConfigId, GameInstanceId gameInstanceId, GameFormat gameFormat)
		{
			// No blackout check here: a RETRY reply fails the status test and throws
			// ServerErrorException like any other failure.
			var response = Call<GetNextGameResponse>(Url("game", "getNextGame", appId, "gameGroupId", gameGroupId, "gameConfigId", gameConfigId,
				"gameId", gameInstanceId == null ? null : (object)gameInstanceId.GameId,
				"gameType", gameFormat == null ? null : (object)gameFormat.GameType,
				"gameCategory", gameFormat == null ? null : (object)gameFormat.GameCategory), null);
			if (response.Status.ReturnCode != SUCCESS || response.GlobalGameConfig == null) {
				throw new ServerErrorException("No game downloaded: " + response.Status.ReturnCode);
			}
			GlobalGameConfig config = response.GlobalGameConfig;
			var game = new GameInstance();
			game.GameGroupId = config.GameGroupId;
			game.GameConfigId = config.GameConfigId;
			game.GameId = config.GameId;
			game.ProductId = config.ProductId;
			game.Encrypted = config.Encrypted;
			game.PlayerLimit = config.PlayerLimit;
			game.FreeGame = config.FreeGame;
			game.GameStartTime = ParseTime(config.GameStart, "GameStart");
			game.GameEndTime = ParseTime(config.GameEnd, "GameEnd");
			game.JoinGameStartTime = ParseTime(config.JoinGameStart, "JoinGameStart");
			game.JoinGameEndTime = ParseTime(config.JoinGameEnd, "JoinGameEnd");
			game.PayGameStartTime = ParseTime(config.PayGameStart, "PayGameStart");
			game.PayGameEndTime = ParseTime(config.PayGameEnd, "PayGameEnd");
			game.TooLateToDownloadGame = config.TooLateToDownloadGame;
			game.NoGameScheduledMessage = config.NoGameScheduledMessage;
			game.TooLateToPayMessage = config.TooLateToPayMessage;
			game.MissedGameMessage = config.MissedGameMessage;
			game.ShopUrl = config.ShopUrl;
			game.InfoUrl = config.InfoUrl;
			game.PostAnswerExtraTimeAfter = config.PostAnswerExtraTimeAfter;
			game.QuestionExtraTimeAfter = config.QuestionExtraTimeAfter;
			game.PreGameBlackout = config.PreGameBlackout;
			game.PostGameBlackout = config.PostGameBlackout;
			game.PreTimeWindowTolerance = config.PreTimeWindowTolerance;
			game.UleAccountMobiSite = config.UleAccountMobiSite;
			game.JoinGameDuration = config.JoinGameDuration;
			// Derived rather than sent: a join duration of 0 or less means joining is not
			// required.
			game.JoiningRequired = config.JoinGameDuration > 0;
			game.PyramidsCount = config.PyramidsCount;
			game.HasEndgameSequence = config.HasEndgameSequence;
			// The server's 0 stands for "no on-demand game" and becomes null.
			game.OndemandGameId = config.OndemandGameId == 0 ? (long?)null : config.OndemandGameId;
			game.GameType = ParseEnum(config.GameType, GameType.ONDEMAND);
			game.GameMode = ParseEnum(config.GameMode, GameMode.None);
			game.GameCategory = ParseEnum(config.GameCategory, GameCategory.None);
			game.Symmetric = config.Symmetric;
			game.AnswerLockingEnabled = config.AnswerLockingEnabled;
			// Built from the parsed type, so an unparseable GameType still yields an id of type
			// ONDEMAND.
			game.GameInstanceId = new GameInstanceId(config.GameId, game.GameType);
			if (response.Themes != null) {
				game.ThemeUrl = response.Themes.ThemeUrl;
			}
			if (config.Endgame != null) {
				game.Endgame = new Endgame() {
					NextPullDelay = config.Endgame.NextPullDelay, HasEndgame = config.Endgame.HasEndgame,
					EndgameStartTime = ParseTime(config.Endgame.EndgameStart, "EndgameStart"), WinningPyramid = config.Endgame.WinningPyramid,
					EndgameFinalPageDuration = config.Endgame.EndgameFinalPageDuration, EndgameDuration = config.Endgame.EndgameDuration
				};
			}
			var questions = new List<Question>();
			if (response.Questions != null && response.Questions.Question != null) {
				foreach (QuestionDef def in response.Questions.Question) {
					// Each question gets the game's group, config and instance ids and its
					// Encrypted flag from ToQuestion.
					questions.Add(ToQuestion(def, game));
				}
			}
			// Orders by sequence number whatever order the server sent; example: 3, 1, 2 becomes
			// 1, 2, 3.
			questions.Sort((a, b) => a.QuestionSequenceNumber.CompareTo(b.QuestionSequenceNumber));
			game.Questions = questions.ToArray();
			return game;
		}

		public bool TryJoinGame(string appId, long gameGroupId, GameInstanceId gameInstanceId, out JoinGameData joinGameData)
		{
			// Set first so the out value is null on every false return.
			joinGameData = null;
			try {
				var response = Call<JoinGameResponse>(Url("game", "joinGame", appId, "gameGroupId", gameGroupId,
					"gameId", gameInstanceId.GameId, "gameType", gameInstanceId.GameType), null);
				if (response.Status.ReturnCode != SUCCESS) {
					return false;
				}
				// An empty start time gives a null GameStartTime; a non-empty one is parsed by
				// DateTimeUtils, tagged with the field name.
				joinGameData = new JoinGameData() {
					GameStartTime = string.IsNullOrEmpty(response.GameStartTime) ? (DateTime?)null : DateTimeUtils.ConvertToDateTime(response.GameStartTime, "GameStartTime"),
					ServerAddress = response.ServerAddress
				};
				return true;
			}
			catch (ApplicationException e) {
				Debug.LogWarning(this, "Join game failed", e);
				return false;
			}
		}

		/// <summary>
		/// Asks the game server (serverAddress, or the game engine when none was given at join) whether
		/// the answer is right. Sets playerAnswer.Success; false when the server could not be asked.
		/// </summary>
		public bool TryCheckSuccess(string appId, Answer playerAnswer, out Answer serverAnswer, out Question updatedQuestion, string serverAddress, bool safe, string questionType)
		{
			serverAnswer = null;
			updatedQuestion = null;
			try {
				// The URL is always built on GameEngineFullPath first, so the rebasing below can
				// cut at a known length.
				string url = Url("game", "checkSuccess", appId, "gameGroupId", playerAnswer.GameGroupId, "gameConfigId", playerAnswer.GameConfigId,
					"gameId", playerAnswer.GameInstanceId.GameId, "questionSequenceNumber", playerAnswer.QuestionSequenceNumber,
					"questionType", questionType, "safe", safe, "answer1", playerAnswer.Answer1Correct, "answer2", playerAnswer.Answer2Correct,
					"answer3", playerAnswer.Answer3Correct, "eliminatorAnswer", playerAnswer.EliminatorAnswer,
					"simpleAnswer", playerAnswer.SimpleAnswer, "timeTaken", playerAnswer.TimeTaken);
				if (!string.IsNullOrEmpty(serverAddress)) {
					// The engine path prefix is replaced by the join server's address. Example: a
					// prefix of length n and a server "S/" give "S" followed by
					// "/game/checkSuccess/applicationId=…". The trailing slash is trimmed so the
					// result does not carry a double slash.
					url = serverAddress.TrimEnd('/') + url.Substring(configController.GameEngineFullPath.Length);
				}
				var response = Call<CheckSuccessResponse>(url, null);
				if (response.Status.ReturnCode != SUCCESS || response.Answer == null) {
					return false;
				}
				// The caller's own Answer is changed; no other input is modified.
				playerAnswer.Success = response.Answer.AnswerCorrect;
				serverAnswer = new Answer() {
					GameInstanceId = playerAnswer.GameInstanceId, GameGroupId = playerAnswer.GameGroupId, GameConfigId = playerAnswer.GameConfigId,
					QuestionSequenceNumber = playerAnswer.QuestionSequenceNumber, QuestionType = playerAnswer.QuestionType,
					Answer1Correct = response.Answer.Answer1Correct, Answer2Correct = response.Answer.Answer2Correct,
					Answer3Correct = response.Answer.Answer3Correct, Success = response.Answer.AnswerCorrect
				};
				if (response.Question != null) {
					// Passing no game leaves the updated question's group, config and instance ids
					// at their defaults, and its correct answer copies those defaults.
					updatedQuestion = ToQuestion(response.Question, null);
				}
				return true;
			}
			catch (ApplicationException e) {
				Debug.LogWarning(this, "Check success failed", e);
				return false;
			}
		}

		public bool TryPostBulkAnswers(string appId, long gameGroupId, long gameConfigId, GameInstanceId gameInstanceId, Answer[] answers)
		{
			// Each answer becomes a JSON object, and the whole list is sent as {"answers": [...]};
			// the game start time goes as epoch time from DateTimeUtils.
			var list = new List<object>();
			foreach (Answer answer in answers) {
				list.Add(new Dictionary<string, object>() {
					{ "questionSequenceNumber", answer.QuestionSequenceNumber }, { "answer1", answer.Answer1Correct },
					{ "answer2", answer.Answer2Correct }, { "answer3", answer.Answer3Correct }, { "eliminatorAnswer", answer.EliminatorAnswer },
					{ "simpleAnswer", answer.SimpleAnswer }, { "timeTaken", answer.TimeTaken }, { "success", answer.Success },
					{ "gameStartTime", DateTimeUtils.GetEpochTime(answer.GameStartTime) }
				});
			}
			try {
				return IsSuccess(Call<PostAnswerResponse>(Url("game", "postAnswers", appId, "gameGroupId", gameGroupId,
					"gameConfigId", gameConfigId, "gameId", gameInstanceId.GameId, "gameType", gameInstanceId.GameType),
					MiniJson.Serialize(new Dictionary<string, object>() { { "answers", list } })));
			}
			catch (ApplicationException e) {
				Debug.LogWarning(this, "Post answers failed", e);
				return false;
			}
		}

		/// <summary>
		/// The bytes at url, or null when the download failed.
		/// </summary>
		public byte[] GetAssetFromServer(string url)
		{
			// Raw bytes with no JSON parsing and no status check; failure shows only as null,
			// never as a throw from this method.
			return Web.PerformRequest(url, RETRIES);
		}
		#endregion

		#region Private
		private Question ToQuestion(QuestionDef def, GameInstance game)
		{
			// game is null for a question refreshed by checkSuccess, so the id fields are filled
			// only when a downloaded game is being built.
			var question = new Question();
			question.QuestionText = def.QuestionText;
			question.QuestionId = def.QuestionId;
			if (game != null) {
				question.GameGroupId = game.GameGroupId;
				question.GameConfigId = game.GameConfigId;
				question.GameInstanceId = game.GameInstanceId;
				question.Encrypted = game.Encrypted;
			}
			if (def.PossibleAnswers != null) {
				question.Answer1Text = def.PossibleAnswers.Answer1;
				question.Answer2Text = def.PossibleAnswers.Answer2;
				question.Answer3Text = def.PossibleAnswers.Answer3;
			}
			question.QuestionSequenceNumber = def.QuestionSequenceNumber;
			question.QuestionType = ParseEnum(def.QuestionType, QuestionType.Unknown);
			question.QuestionDuration = def.QuestionDuration;
			question.AnswerDuration = def.AnswerDuration;
			question.CheckingAnswerDuration = def.CheckingAnswerDuration;
			question.CalcAnswerDuration = def.CalcAnswerDuration;
			question.CheckingSuccessDuration = def.CheckingSuccessDuration;
			question.ResultDuration = def.ResultDuration;
			question.ResultConfirmDuration = def.ResultConfirmDuration;
			question.QuestionGetReadyDuration = def.QuestionGetReadyDuration;
			question.PyramidsSummaryPageDuration = def.PyramidsSummaryPageDuration;
			question.QuestionAssetLowUrl = def.QuestionAssetLowUrl;
			question.QuestionAssetMidUrl = def.QuestionAssetMidUrl;
			question.QuestionAssetHighUrl = def.QuestionAssetHighUrl;
			// The expected answer shares the question's ids so it can be compared with the
			// player's Answer for the same question.
			var correct = new Answer() {
				GameInstanceId = question.GameInstanceId, GameGroupId = question.GameGroupId, GameConfigId = question.GameConfigId,
				QuestionSequenceNumber = def.QuestionSequenceNumber, QuestionType = question.QuestionType,
				Answer1Correct = def.Answer1Correct, Answer2Correct = def.Answer2Correct, Answer3Correct = def.Answer3Correct,
				SimpleAnswer = def.SimpleAnswer
			};
			long eliminator;
			// The eliminator answer comes from CorrectAnswer only when that text is a whole
			// number; otherwise it keeps its default.
			if (long.TryParse(def.CorrectAnswer, out eliminator)) {
				correct.EliminatorAnswer = eliminator;
			}
			question.CorrectAnswer = correct;
			question.HasPrePage = def.PrePage;
			question.PrePageMessage = def.PrePageMessage;
			question.PrePageDuration = def.PrePageDuration;
			question.PreQuestionDescription = def.PreQuestionPageDescription;
			question.PreQuestionDuration = def.PreQuestionPageDuration;
			question.Live = def.Live;
			question.Safe = def.Safe;
			question.NextPullDelay = def.NextPullDelay;
			question.HasReveal = def.HasReveal;
			question.RevealStart = DateTimeUtils.ConvertToDateTimeNullable(def.RevealStart);
			question.HasQuestion = def.HasQuestion;
			question.QuestionStart = DateTimeUtils.ConvertToDateTimeNullable(def.QuestionStart);
			question.Synced = def.Synchronized;
			question.QuestionDataPeriod = def.QuestionDataPeriod;
			question.PrizeDuration = def.PrizeDuration;
			question.HasPrize = def.PrizeQuestion;
			if (def.Prize != null) {
				question.Prize = new Prize() {
					PrizeId = def.Prize.PrizeId, PrizeDescription = def.Prize.PrizeDescription, PrizeAssetLowUrl = def.Prize.PrizeAssetLowUrl,
					PrizeAssetMidUrl = def.Prize.PrizeAssetMidUrl, PrizeAssetHighUrl = def.Prize.PrizeAssetHighUrl
				};
			}
			question.HasPyramid = def.HasPyramid;
			int pyramid;
			// A missing or non-numeric pyramid number leaves PyramidNumber at its default.
			if (int.TryParse(def.PyramidNumber, out pyramid)) {
				question.PyramidNumber = pyramid;
			}
			return question;
		}

		private string Url(string area, string call, string appId, params object[] query)
		{
			// Example: area "region", call "getRegion", app id "a b" and regionVersion "7" give
			// "<path>/region/getRegion/applicationId=a%20b?regionVersion=7".
			var url = new StringBuilder(configController.GameEngineFullPath).Append('/').Append(area).Append('/').Append(call);
			if (appId != null) {
				url.Append("/applicationId=").Append(Uri.EscapeDataString(appId));
			}
			char separator = '?';
			// query alternates key and value; a trailing key without a value is ignored. Pairs
			// with a null value are skipped, so the first written pair takes '?'. Example: ("a",
			// null, "b", 2) gives "?b=2".
			for (int i = 0; i + 1 < query.Length; i += 2) {
				if (query[i + 1] == null) {
					continue;
				}
				// Only the value is escaped; keys are written as given, so they must already be
				// URL-safe.
				url.Append(separator).Append(query[i]).Append('=').Append(Uri.EscapeDataString(ToText(query[i + 1])));
				separator = '&';
			}
			return url.ToString();
		}

		private static string Body(params object[] fields)
		{
			var body = new Dictionary<string, object>();
			for (int i = 0; i + 1 < fields.Length; i += 2) {
				// Enum values become their names; other values keep their types, nulls included.
				// Keys must be strings or the cast throws, and a repeated key keeps its last
				// value.
				body[(string)fields[i]] = fields[i + 1] is Enum ? fields[i + 1].ToString() : fields[i + 1];
			}
			return MiniJson.Serialize(body);
		}

		private static string ToText(object value)
		{
			if (value is bool) {
				// Written lowercase because bool.ToString gives "True" and "False".
				return (bool)value ? "true" : "false";
			}
			// Numbers use the invariant culture, so 1.5 is sent as "1.5" even where the device
			// culture writes "1,5".
			return value is IFormattable ? ((IFormattable)value).ToString(null, System.Globalization.CultureInfo.InvariantCulture) : value.ToString();
		}

		private T Call<T>(string url, string body) where T : BaseResponse
		{
			string reply;
			// For callers that need only the parsed reply, not its text.
			return Call<T>(url, body, out reply);
		}

		/// <summary>
		/// GET (body null) or POST of a JSON body; throws ServerErrorException when no reply or no
		/// status comes back.
		/// </summary>
		private T Call<T>(string url, string body, out string reply) where T : BaseResponse
		{
			Debug.LogDebug(this, "Request " + url);
			byte[] raw;
			// A null body means GET; a non-null body, even an empty one, goes as a POST with a
			// JSON content type.
			if (body == null) {
				raw = Web.PerformRequest(url, RETRIES);
			}
			else {
				raw = null;
				var done = new ManualResetEvent(false);
				// The async request is turned into a blocking one: the callback stores the bytes
				// and signals the event, and WaitOne holds this thread until it does.
				Web.PerformRequestAsync(url, RETRIES, Encoding.UTF8.GetBytes(body),
					new Dictionary<string, string>() { { "Content-Type", "application/json" } },
					(resultUrl, data) => { raw = data; done.Set(); });
				done.WaitOne();
			}
			// Covers a failed GET and a POST whose callback delivered null.
			if (raw == null) {
				throw new ServerErrorException("No reply from " + url);
			}
			reply = Encoding.UTF8.GetString(raw);
			// A reply that is not a JSON object gives dict null; it throws below, like a reply
			// without a Status.
			var dict = MiniJson.Deserialize(reply) as Dictionary<string, object>;
			// TypeStrengthener maps the dictionary onto T; the cast expects it to return a T.
			T response = dict == null ? null : (T)TypeStrengthener.Convert(dict, typeof(T));
			if (response == null || response.Status == null) {
				throw new ServerErrorException("Unreadable reply from " + url + ": " + reply);
			}
			Debug.LogDebug(this, "Reply " + response.Status.ReturnCode + " from " + url);
			return response;
		}

		/// <summary>
		/// A RETRY reply means the server is in a blackout for Status.RetryPeriod seconds.
		/// </summary>
		private void CheckBlackout(BaseResponse response)
		{
			if (response.Status.ReturnCode == RETRY) {
				double seconds;
				double.TryParse(response.Status.RetryPeriod, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds);
				// Example: RetryPeriod "90" sets BlackoutEnd to local now plus 90 seconds. An
				// unparseable period leaves seconds at 0, so BlackoutEnd is now.
				BlackoutEnd = DateTime.Now.AddSeconds(seconds);
				throw new BlackoutException("Server blackout until " + BlackoutEnd);
			}
		}

		private static bool IsSuccess(BaseResponse response)
		{
			return response.Status.ReturnCode == SUCCESS;
		}

		private static ServerResponse ToServerResponse(string returnCode)
		{
			ServerResponse result;
			// The server code is spelt differently from the enum member CANTENT_NOT_FOUND, so
			// Enum.TryParse alone would not match it.
			if (returnCode == "CONTENT_NOT_FOUND") {
				return ServerResponse.CANTENT_NOT_FOUND;
			}
			// This overload is case-sensitive; any code it cannot parse becomes FAILED.
			return Enum.TryParse(returnCode, out result) ? result : ServerResponse.FAILED;
		}

		private static LoginActionResult ToLoginActionResult(string returnCode)
		{
			switch (returnCode) {
			case SUCCESS:
				return LoginActionResult.SUCCESS;
			case "INVALID_LOGIN_DETAILS":
			case "INVALID_EMAIL_ADDRESS":
			case "PLAYER_NOT_FOUND":
				return LoginActionResult.INVALID_LOGIN_DETAILS;
			default:
				return LoginActionResult.FAILED;
			}
		}

		private static TEnum ParseEnum<TEnum>(string text, TEnum fallback) where TEnum : struct
		{
			TEnum value;
			// Case-insensitive. Example: "ondemand" parses to GameType.ONDEMAND, while null, empty
			// or unknown text gives the fallback.
			return !string.IsNullOrEmpty(text) && Enum.TryParse(text, true, out value) ? value : fallback;
		}

		private static DateTime ParseTime(string text, string tag)
		{
			// Missing times become default(DateTime) instead of throwing; non-empty text is parsed
			// by DateTimeUtils with the tag naming the field.
			return string.IsNullOrEmpty(text) ? default(DateTime) : DateTimeUtils.ConvertToDateTime(text, tag);
		}
		#endregion
	}
}
