/*
 * Looks up the questions of a game instance held by the game controller and works out each
 * question's timeline from its phase durations. It also exposes question, answer and prize fields,
 * fetches prize and picture images, and builds and records player answers.
 * CalculateQuestionsTimings fills QuestionStart and RevealStart by chaining each question's start
 * to the previous one's end via GetQuestionLength, and the other time getters add durations to
 * that stored QuestionStart. Image fetches cache their result on the question or its prize, so
 * later calls return it without another download. Answers go first to the player controller, then,
 * for asymmetric games, to the asymmetric game flow controller.
 */
using System;

using MisaTro.Tools;
using MisaTro.Services;
using MisaTro.Model;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
	/// <summary>
	/// 	Question controller.
	/// </summary>
	public class QuestionController : IBaseController
	{
		#region Properties
		const string CONFIG_KEY_DECRYPTION_KEYS = "QuestionController.DecryptionKeys";
		#endregion
		#region Constructor
        public QuestionController()
		{
		}
		#endregion
		#region IBaseController implementation
        public void Initialize()
		{
			Debug.LogInfo(this, "Initializing");
		}
		#endregion
		#region
        /// <summary>
        /// Every per-question getter below routes through here, so each call resolves the game
        /// instance again from the game controller and asks it for the question by sequence number.
        /// The game lookup's result is used directly, with no null check.
        /// </summary>
        public Question GetQuestion(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetGameInstance(gameInstanceId).GetQuestion(questionSequenceNumber);
		}

		/// <summary>
		/// Resolves the instance through the shared game controller on every call and keeps no
		/// reference of its own.
		/// </summary>
		private GameInstance GetGameInstance(GameInstanceId gameInstanceId)
		{
			GameController gameController = ControllerRepository.GetGameControllerInstance();
			return gameController.GetGameInstance(gameInstanceId);
		}

		/// <summary>
		/// Returns the stored value as it is, which stays null until CalculateQuestionsTimings or
		/// UpdateQuestionData has set it.
		/// </summary>
		public DateTime? GetQuestionStartTime(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			return question.QuestionStart;
		}

		public DateTime? GetRevealStartTime(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			return question.RevealStart;
		}

		/// <summary>
		/// End of the whole question cycle: QuestionStart plus GetQuestionLength, the same instant
		/// CalculateQuestionsTimings uses as the next question's start. For example, a start of
		/// 20:00:00 and a length of 41500 ms gives 20:00:41.5. Returns null when no start is known.
		/// </summary>
		public DateTime? GetQuestionEndTime(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			DateTime? expectedStart = GetQuestion(gameInstanceId, questionSequenceNumber).QuestionStart;
			if (expectedStart == null)
			{
				return null;
			}
			GameInstance gameInstance = GetGameInstance(gameInstanceId);
			Question question = gameInstance.GetQuestion(questionSequenceNumber);
			long msAfterStart = GetQuestionLength(question);
			
			return expectedStart.Value.AddMilliseconds(msAfterStart);
		}
		
		/// <summary>
		/// End of the answer window: QuestionStart plus pre-page (only if HasPrePage),
		/// pre-question, prize (only if HasPrize), get-ready, question and answer durations. For
		/// example, with no pre-page, 3000 pre-question, 5000 prize, 2000 get-ready, 10000 question
		/// and 8000 answer, the window closes 28000 ms after the start.
		/// </summary>
		public DateTime? GetPostAnswerTime(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			Debug.LogDebug(this, "Trying to compute postAnswerTime for Question " + question +"]");

			DateTime? expectedStart = question.QuestionStart;
			if (expectedStart == null)
			{
				return null;
			}
			long msAfterStart = 0;

            if (question.HasPrePage)
            {
                msAfterStart += question.PrePageDuration;
            }
            msAfterStart += question.PreQuestionDuration;

            if (question.HasPrize)
            {
                msAfterStart += question.PrizeDuration;
            }
			msAfterStart += question.QuestionGetReadyDuration;
			msAfterStart += question.QuestionDuration;
			msAfterStart += question.AnswerDuration;
			
			return expectedStart.Value.AddMilliseconds(msAfterStart);
		}
		
		/// <summary>
		/// Adds the checking and calculating durations to GetPostAnswerTime, and so returns null
		/// whenever that method does. With the 28000 ms above plus 2000 and 1000 this gives start
		/// plus 31000 ms. Adding CheckingSuccessDuration to that gives the RevealStart that
		/// CalculateQuestionsTimings computes for the same QuestionStart.
		/// </summary>
		public DateTime? GetCheckSuccessTime(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			
			DateTime? expectedStart = GetPostAnswerTime(gameInstanceId, questionSequenceNumber);
			if (expectedStart == null)
			{
				return null;
			}
			long msAfterStart = 0;
			msAfterStart += question.CheckingAnswerDuration;
			msAfterStart += question.CalcAnswerDuration;
			
			return expectedStart.Value.AddMilliseconds(msAfterStart);
		}

		public QuestionType GetQuestionType(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			return question.QuestionType;
		}

		public string GetQuestionText(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			return question.QuestionText;
		}

		public string GetAnswer1Text(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			return question.Answer1Text;
		}

		public string GetAnswer2Text(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			return question.Answer2Text;
		}

		public string GetAnswer3Text(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			return question.Answer3Text;
		}
		
		public Answer GetCorrectAnswer(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			return question.CorrectAnswer;
		}

		/// <summary>
		/// Never returns null despite the nullable type: a missing player answer and an answer
		/// whose Success is still unset both yield false. Callers therefore cannot tell "not judged
		/// yet" from "wrong" through this method.
		/// </summary>
		public bool? GetCheckSuccess(GameInstanceId gameInstanceId, int questionSequenceNumber, DateTime gameStartTime)
		{
			PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
			Answer playerAnswer = playerController.GetPlayerAnswer(gameInstanceId, questionSequenceNumber, gameStartTime);
			if (playerAnswer == null)
			{
				return false;
			}
			
			if (playerAnswer.Success == null)
			{
				return false;
			}
			
			Debug.LogDebug(this,  "CheckSuccess [gameInstanceId=" + gameInstanceId
			                      + ",questionSequenceNumber=" + questionSequenceNumber + "] Result="
			                      + playerAnswer.Success);
			
			return playerAnswer.Success;
		}
		
		/// <summary>
		/// Returns only what is already cached on the question and does not download;
		/// GetQuestionPictureAsset is the method that fetches and fills it.
		/// </summary>
		public Asset GetQuestionImage(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			return question.QuestionImage;
		}

		public int GetAnswersCorrectCount(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			return question.AnswersCorrectCount;
		}
		
		/// <summary>
		/// Returns false with an error log when there is no question, and true when the question is
		/// not encrypted. An encrypted question throws NotImplementedException, so callers get an
		/// exception rather than false in that case.
		/// </summary>
		public bool TryDecryptQuestionIfRequired(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			if (question == null)
			{
				Debug.LogError(this, "Question is null. Cannot pregress.");
				return false;
			}
			if (!question.Encrypted)
			{
				Debug.LogInfo(this, "Question already decrypted.");
				return true;
			}
			throw new NotImplementedException("Question encrpytion is no longer supported.");
		}
		#endregion Methods
		#region
        /// <summary>
        /// Builds an answer that has not yet been sent, stamped with the game's config, group and
        /// instance ids, its start time and the question's type. Callers then fill in the chosen
        /// answer. The question's type is read directly, so the question must exist.
        /// </summary>
        public Answer CreateAnswer(GameInstanceId gameInstanceId, int questionSequenceNumber, long timeTaken)
		{
            Answer playerAnswer = new Answer();

			// Allocate time taken to player answer
			playerAnswer.TimeTaken = timeTaken;
			GameInstance game = GetGameInstance(gameInstanceId);
			playerAnswer.GameConfigId = game.GameConfigId;
			playerAnswer.GameGroupId = game.GameGroupId;
			playerAnswer.GameInstanceId = game.GameInstanceId;
			
			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			playerAnswer.QuestionSequenceNumber = questionSequenceNumber;
			playerAnswer.GameStartTime = game.GameStartTime;
			playerAnswer.QuestionType = question.QuestionType;

			return playerAnswer;
		}
		
		public void PostMultichoiceAnswer(GameInstanceId gameInstanceId, int questionSequenceNumber,
		                                  bool answer1Correct, bool answer2Correct, bool answer3Correct, long timeTaken)
		{
			// Time taken is passed as 0 here and set a few lines below, so the stored value is
			// still the caller's timeTaken.
			Answer playerAnswer = CreateAnswer(gameInstanceId, questionSequenceNumber, 0);
			playerAnswer.Answer1Correct = answer1Correct;
			playerAnswer.Answer2Correct = answer2Correct;
			playerAnswer.Answer3Correct = answer3Correct;
			playerAnswer.TimeTaken = timeTaken;
			PostAnswer(gameInstanceId, questionSequenceNumber, playerAnswer);
		}
		
		public void PostEliminatorAnswer(GameInstanceId gameInstanceId, int questionSequenceNumber,
		                                 int eliminatorAnswer, long timeTaken)
		{
			Answer playerAnswer = CreateAnswer(gameInstanceId, questionSequenceNumber, timeTaken);
			playerAnswer.EliminatorAnswer = eliminatorAnswer;
			PostAnswer(gameInstanceId, questionSequenceNumber, playerAnswer);
		}

        public void PostSimpleAnswer(GameInstanceId gameInstanceId, int questionSequenceNumber,
                                         string simpleAnswer, long timeTaken)
        {
            Answer playerAnswer = CreateAnswer(gameInstanceId, questionSequenceNumber, timeTaken);
            playerAnswer.SimpleAnswer = simpleAnswer;
            PostAnswer(gameInstanceId, questionSequenceNumber, playerAnswer);
        }
		
		/// <summary>
		/// The answer is persisted through the player controller before the game is checked, so it
		/// is stored even when the game lookup then fails and a GameFailed notification is posted.
		/// Only asymmetric games forward the answer to the asymmetric flow controller; for
		/// symmetric games nothing more happens here.
		/// </summary>
		private void PostAnswer(GameInstanceId gameInstanceId,
		                        int questionSequenceNumber, Answer answer)
		{
			Debug.LogInfo(this, "PostAnswer [gameInstanceId=" + gameInstanceId + ", QuestionSequenceNumber=" + questionSequenceNumber + ", answer=" + answer + "]");
			
			PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
			
			playerController.PersistPlayerAnswer(answer);
			
			// whether game is symmetric or asymmetric will determine where the answer gets post too
			GameController gameController = ControllerRepository.GetGameControllerInstance();
			GameInstance game = gameController.GetGameInstance(gameInstanceId);
			
			if (game == null)
			{
				string msg = "Game with gameInstanceId=[" + gameInstanceId + "] Cannot be null";
				
				NotificationCenter.PostNotification(new Elvator.Services.ElvatorNotification.GameFailed(){message = msg});
			}
			else
			{
				if (!game.Symmetric)
				{
					GameFlowControllerAsymmetric gameFlowControllerAsymmetric
						= ControllerRepository.GetGameFlowControllerAsymmetricInstance();
					
					gameFlowControllerAsymmetric.PostAnswer(gameInstanceId, questionSequenceNumber, answer);
				}
			}
		}
		
		#endregion
		
		/// <summary>
		/// Returns the cached prize image when present. Otherwise it picks the URL for the
		/// configured device size, loads the image from bundled resources for practice games or
		/// from the server for others, and caches any non-null result on the prize. Returns null
		/// with a log when the question, prize or URL is missing, when the server returns no data,
		/// or when an ApplicationException is raised. Other exception types pass on to the caller.
		/// </summary>
		public Asset GetQuestionPrizeAsset(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Debug.LogDebug (this, "Getting Prize Asset for [gameInstanceId=" + gameInstanceId + ", questionSequenceNumber=" + questionSequenceNumber + "]");

			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			if (question == null || question.Prize == null) {
				Debug.LogInfo(this, "Cannot download prize asset. Question or Question Prize is null");
				return null;
			}
			

			// if the prize has already been downloaded we return it here. Most of the time this will not
			// actually take effect as we download prize images within the pre-qyestion asset prefetching.
			// However just in case...
			if (question.Prize.PrizeAsset != null){
				Debug.LogInfo (this, "Prize Asset found in cache");
				return question.Prize.PrizeAsset;
			}
			
			byte[] data = null;
			Asset prizeAsset = null;

			try 
			{
				DeviceSize deviceSize = ControllerRepository.GetConfigControllerInstance().GetDeviceSize();
				string prizeUrl;

				// High maps to the high URL and Medium to the mid URL; Low and any other value
				// fall through to the low URL.
				switch (deviceSize)
				{
				case DeviceSize.High :
					prizeUrl = question.Prize.PrizeAssetHighUrl;	
					break;
				case DeviceSize.Medium: 
					prizeUrl = question.Prize.PrizeAssetMidUrl;
					break;
				default:
				case DeviceSize.Low:
					prizeUrl = question.Prize.PrizeAssetLowUrl;
					break;
				}

				if (string.IsNullOrEmpty(prizeUrl))
				{
					Debug.LogError(this, "Cannot download prize asset. Prize Asset url is null");
					return null;
				}
	
				GameController gameController = ControllerRepository.GetGameControllerInstance ();
				
				// Practice games read the image from bundled resources under a name converted from
				// the URL, so no server call is made for them.
				if (gameController.IsPracticeGame (gameInstanceId)) {
					IResourcesController resourcesController = ControllerRepository.GetResourcesControllerInstance ();
					prizeAsset = resourcesController.GetResourceAsset (resourcesController.ConvertUriStringToResourceName (prizeUrl), true);
				} 
				else {
					DataController dataController = ControllerRepository.GetDataControllerInstance ();
					data = dataController.GetAssetFromServer (prizeUrl);
					if (data != null) {
						prizeAsset = new Asset (prizeUrl, AssetType.IMAGE, data);
					}
				}
			}
			catch (ApplicationException e) {
				Debug.LogWarning(this,  "Error downloading prize asset. Exception is [" + e.Message + "]");
			}
			// Only a successful result is cached, so a failed fetch is tried again on the next
			// call.
			if (prizeAsset != null)
			{
				question.Prize.PrizeAsset = prizeAsset;
			}
			return prizeAsset;
		}
		
		
		/// <summary>
		/// Follows the same flow as the prize fetch, but for the question's own picture, which is
		/// cached on QuestionImage and also returned by GetQuestionImage.
		/// </summary>
		public Asset GetQuestionPictureAsset(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			Debug.LogDebug (this, "Getting Picture Asset for [gameInstanceId=" + gameInstanceId + ", questionSequenceNumber=" + questionSequenceNumber + "]");

			Question question = GetQuestion(gameInstanceId, questionSequenceNumber);
			if (question == null) {
				Debug.LogError(this, "Cannot download Picture asset. Question is null");
				return null;
			}
			
			// if the picture has already been downloaded we return it here. Most of the time this will not
			// actually take effect as we download picture images within the pre-qyestion asset prefetching.
			// However just in case...
			if (question.QuestionImage != null){
				Debug.LogInfo (this, "Image Asset found in cache");
				return question.QuestionImage;
			}
			
			byte[] data = null;
			Asset pictureAsset = null;
			
			try 
			{
				DeviceSize deviceSize = ControllerRepository.GetConfigControllerInstance().GetDeviceSize();
				string imageUrl;

				switch (deviceSize)
				{
				case DeviceSize.High :
					imageUrl = question.QuestionAssetHighUrl;	
					break;
				case DeviceSize.Medium: 
					imageUrl = question.QuestionAssetMidUrl;
					break;
				case DeviceSize.Low:
					imageUrl = question.QuestionAssetLowUrl;
					break;
				default:
					imageUrl = question.QuestionAssetLowUrl;
					break;
				}
				
				if (string.IsNullOrEmpty(imageUrl))
				{
					Debug.LogError(this, "Cannot download picture asset. Picture Asset url is null");
					return null;
				}
				
				GameController gameController = ControllerRepository.GetGameControllerInstance ();
				
				if (gameController.IsPracticeGame (gameInstanceId)) {
					IResourcesController resourcesController = ControllerRepository.GetResourcesControllerInstance ();
					pictureAsset = resourcesController.
						GetResourceAsset (resourcesController.ConvertUriStringToResourceName (imageUrl), true);
				} 
				else {
					DataController dataController = ControllerRepository.GetDataControllerInstance ();
					data = dataController.GetAssetFromServer (imageUrl);
					if (data != null) {
						pictureAsset = new Asset (imageUrl, AssetType.IMAGE, data);
					}
				}
			}
			catch (ApplicationException e) {
				Debug.LogWarning(this,  "Error downloading picture asset. Exception is [" + e.Message + "]");
			}
			
			if (pictureAsset != null)
			{
				question.QuestionImage = pictureAsset;
			}
			
			return pictureAsset;
		}
		
		
		
		
		/// <summary>
		/// Merges received data into the existing question found by the incoming sequence number;
		/// if there is no such question, GameFailed is posted and nothing changes. Texts, asset
		/// URLs, counts, flags and NextPullDelay are overwritten even when the incoming value is
		/// null or default. QuestionStart and RevealStart are replaced only when the incoming value
		/// is set, so computed timings survive an update that carries no times. The other
		/// durations, the prize and the type are not copied.
		/// </summary>
		public void UpdateQuestionData(GameInstanceId gameInstanceId, Question questionData)
		{
			// Convert the dto to real question.
			Question question = GetQuestion(gameInstanceId, questionData.QuestionSequenceNumber);
			if (question == null)
			{
				string msg = "Internal error. Game (gameInstanceId=" +
					gameInstanceId + ") has no question " + questionData.QuestionSequenceNumber;
				NotificationCenter.PostNotification(new Elvator.Services.ElvatorNotification.GameFailed(){message = msg});
				return;
			}
			
			question.Answer1Text = questionData.Answer1Text;
			question.Answer2Text = questionData.Answer2Text;
			question.Answer3Text = questionData.Answer3Text;
			question.AnswersCorrectCount = questionData.AnswersCorrectCount;
			question.HasQuestion = questionData.HasQuestion;
			question.HasReveal = questionData.HasReveal;
			question.NextPullDelay = questionData.NextPullDelay;
			question.QuestionId = questionData.QuestionId;
			question.PyramidNumber = questionData.PyramidNumber;
			if (questionData.QuestionStart != null)
			{
				question.QuestionStart = questionData.QuestionStart;
			}
			question.QuestionText = questionData.QuestionText;
            question.QuestionAssetHighUrl = questionData.QuestionAssetHighUrl;
            question.QuestionAssetMidUrl = questionData.QuestionAssetMidUrl;
            question.QuestionAssetLowUrl = questionData.QuestionAssetLowUrl;
			if (questionData.RevealStart != null)
			{
				question.RevealStart = questionData.RevealStart;
			}
			question.PyramidsSummaryPageDuration = questionData.PyramidsSummaryPageDuration;
			question.HasPyramid = questionData.HasPyramid;
			question.PyramidNumber = questionData.PyramidNumber;
		}

		/// <summary>
		/// Fills QuestionStart and RevealStart in order, chaining each start to the previous
		/// question's start plus GetQuestionLength. The loop stops entirely at the first Synced
		/// question, so that question and every later one keep their existing times. Indices run
		/// from 0 to GetQuestionsCount() - 1 and are passed straight to GameInstance.GetQuestion.
		/// </summary>
		public static void CalculateQuestionsTimings(GameInstance gameInstance, DateTime firstQuestionStart)
		{
			int count = gameInstance.GetQuestionsCount();
			for (int i = 0; i < count; i++)
			{
				Question question = gameInstance.GetQuestion(i);
				
				if (question.Synced){
					break;	
				}
				
				DateTime questionStart;
				if (i == 0) {
					questionStart = firstQuestionStart;
				}
				else {
					Question previousQuestion = gameInstance.GetQuestion (i - 1);
					// The previous question's start was set by the previous pass of this loop,
					// because a synced question ends the loop before any later one is reached, so
					// .Value is always present here. For example, a previous start of T and a
					// length of 41500 ms gives T plus 41.5 s.
					questionStart = previousQuestion.QuestionStart.Value.AddMilliseconds(GetQuestionLength (previousQuestion));
				}
				
				question.QuestionStart = questionStart;

                Debug.LogInfo("QuestionController", "Calculated the QuestionStartTime Successfully for " + question);

                // RevealStart covers everything up to the end of the success check and leaves out
                // the result, pyramid and confirm phases that GetQuestionLength adds. For example,
                // 28000 ms to the end of answering plus 2000 checking, 1000 calculating and 1500
                // success check puts the reveal at start plus 32500 ms.
                long offsetFromStart = 0;
                if (question.HasPrePage) {
                    offsetFromStart += question.PrePageDuration;
                }
                if (question.HasPrize) {
                    offsetFromStart += question.PrizeDuration;
                }
                offsetFromStart += question.PreQuestionDuration;
                offsetFromStart += question.QuestionGetReadyDuration;
                offsetFromStart += question.QuestionDuration;
                offsetFromStart += question.AnswerDuration;
                offsetFromStart += question.CheckingAnswerDuration;
                offsetFromStart += question.CalcAnswerDuration;
				offsetFromStart += question.CheckingSuccessDuration;
				
				question.RevealStart = questionStart.AddMilliseconds(offsetFromStart);
				
				Debug.LogDebug ("QuestionController", 
				                "Calculated timings for question [gameIntanceId=" + gameInstance.GameInstanceId +
				                ",questionSequenceNumber=" + question.QuestionSequenceNumber + "]" +
				                " QuestionStart=" + question.QuestionStart +
				                " RevealStart=" + question.RevealStart);
			}
		}
		
		/// <summary>
		/// Full length of one question in milliseconds, used both for the next question's start and
		/// by GetQuestionEndTime. Pre-page and prize time count only when their flags are set, and
		/// the last phase is either the pyramids summary page or the result confirmation, never
		/// both. Continuing the example, 32500 ms to the reveal plus a 5000 result and a 4000
		/// confirm gives 41500 ms; with HasPyramid and a 6000 summary page it gives 43500 ms.
		/// </summary>
		public static long GetQuestionLength(Question question)
		{
			long ms = 0;
            if (question.HasPrePage)
            {
                ms += question.PrePageDuration;
            }
            if (question.HasPrize)
            {
                ms += question.PrizeDuration;
            }
			ms += question.PreQuestionDuration;
            ms += question.QuestionGetReadyDuration;
            ms += question.QuestionDuration;
            ms += question.AnswerDuration;
			ms += question.CheckingAnswerDuration;
			ms += question.CalcAnswerDuration;
			ms += question.CheckingSuccessDuration;
            ms += question.ResultDuration;
            if (question.HasPyramid)
            {
                ms += question.PyramidsSummaryPageDuration;
            }
            else
            {
                ms += question.ResultConfirmDuration;
            }
			return ms;
		}
		public int GetQuestionDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).QuestionDuration;
		}
		public int GetAnswerDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return 	GetQuestion(gameInstanceId, questionSequenceNumber).AnswerDuration;
		}
		public int GetCheckingAnswerDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return 	GetQuestion(gameInstanceId, questionSequenceNumber).CheckingAnswerDuration;
		}
		public int GetCalcAnswerDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return 	GetQuestion(gameInstanceId, questionSequenceNumber).CalcAnswerDuration;
		}
		public int GetCheckingSuccessDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return 	GetQuestion(gameInstanceId, questionSequenceNumber).CheckingSuccessDuration;
		}
		public int GetResultDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return 	GetQuestion(gameInstanceId, questionSequenceNumber).ResultDuration;
		}
		public int GetResultConfirmDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return 	GetQuestion(gameInstanceId, questionSequenceNumber).ResultConfirmDuration;
		}
        public int GetQuestionGetReadyDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
        {
            return GetQuestion(gameInstanceId, questionSequenceNumber).QuestionGetReadyDuration;
        }
		public int GetPyramidsSummaryPageDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return 	GetQuestion(gameInstanceId, questionSequenceNumber).PyramidsSummaryPageDuration;
		}
        public bool GetHasPrePage(GameInstanceId gameInstanceId, int questionSequenceNumber)
        {
            return GetQuestion(gameInstanceId, questionSequenceNumber).HasPrePage;
        }
        public bool GetHasQuestion(GameInstanceId gameInstanceId, int questionSequenceNumber)
        {
            return GetQuestion(gameInstanceId, questionSequenceNumber).HasQuestion;
        }

        public string GetPrePageMessage(GameInstanceId gameInstanceId, int questionSequenceNumber)
        {
            return GetQuestion(gameInstanceId, questionSequenceNumber).PrePageMessage;
        }
        public int GetPrePageDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
        {
            return GetQuestion(gameInstanceId, questionSequenceNumber).PrePageDuration;
        }
        public bool GetLive(GameInstanceId gameInstanceId, int questionSequenceNumber)
        {
            return GetQuestion(gameInstanceId, questionSequenceNumber).Live;
        }

        public string GetPreQuestionDescription(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).PreQuestionDescription;
		}
		public int GetPreQuestionDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).PreQuestionDuration;
		}
		
		public int GetPrizeDuration(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).PrizeDuration;
		}
		
		public bool GetHasPrize(GameInstanceId gameInstanceId, int questionSequenceNumber)
		
        {
            return GetQuestion(gameInstanceId, questionSequenceNumber).HasPrize;
        }
		
		public bool GetSafe(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).Safe;
		}
		
		public bool GetSynced(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).Synced;
		}
		
		public Prize GetPrize(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetQuestion(gameInstanceId, questionSequenceNumber).Prize;
		}
		
		/// <summary>
		/// The cast applies to the stored delay before the division, so an odd value rounds down:
		/// 5001 becomes 2500.
		/// </summary>
		public int GetNextPullDelay(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return (int)GetQuestion(gameInstanceId, questionSequenceNumber).NextPullDelay / 2;
		}

        public bool HasReveal(GameInstanceId gameInstanceId, int questionSequenceNumber)
        {
            return GetQuestion(gameInstanceId, questionSequenceNumber).HasReveal;
        }

		/// <summary>
		/// Reads the flag from the game instance, so the result is the same for every question and
		/// the sequence number has no effect.
		/// </summary>
		public bool GetAnswerLockingEnabled(GameInstanceId gameInstanceId, int questionSequenceNumber)
		{
			return GetGameInstance(gameInstanceId).AnswerLockingEnabled;
		}
	}
}
