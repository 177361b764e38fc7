/*
 * Runs asymmetric games, where each answer is checked as soon as it is posted. Initialize caches
 * the player, data, game and question controllers and must run before PostAnswer, whose background
 * check uses them. InitGameInstance announces the game through a GameCommandReceived notification,
 * schedules a flush of persisted answers 15000 ms after the client end time, and then dispatches
 * the questions. Each posted answer is judged by the server for live questions and locally
 * otherwise; a wrong answer to a question not marked Safe ends the game at once with a failed
 * result.
 */
using System;
using System.Threading;
using TaldeVex.Core.Model;
using MisaTro.Services;

using Elvator.Services;
using Elvator.Core;

using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;

using UnityEngine;

using Debug = MisaTro.Services.Debug;


namespace TaldeVex.Core.Controller
{
    public class GameFlowControllerAsymmetric : GameFlowController, IBaseController
    {
        private PlayerController playerController;
        private DataController dataController;
        private GameController gameController;
        private QuestionController questionController;

        public GameFlowControllerAsymmetric()
        {
        }

        public override void Initialize()
        {
            Debug.LogInfo(this, "Initializing Asymmetric Game Flow Controller");
            playerController = ControllerRepository.GetPlayerControllerInstance();
            dataController = ControllerRepository.GetDataControllerInstance();
            gameController = ControllerRepository.GetGameControllerInstance();
            questionController = ControllerRepository.GetQuestionControllerInstance();

        }


        public override void InitGameInstance(GameInstance gameInstance)
        {
            Debug.LogInfo(this, "InitGameInstance");
            
            GameController gameController = ControllerRepository.GetGameControllerInstance();
            GameCommand gameCommand = new AsymmetricGameCommand(gameController, gameInstance.GameInstanceId, ControllerRepository.GetCampaignsControllerInstance());

            // Converting the end time throws when no server offset is known, before any task is
            // scheduled or notification posted.
            DateTime clientGameEndTime = gameController.ConvertToClientTime(
                gameInstance.GameEndTime);
            // Schedule posting of Persisted Player Answers after game ends
            DateTime postPersistedAnswerTime = clientGameEndTime.AddMilliseconds(
                POST_PERSISTED_ANSWERS_DELAY);
            ScheduleController scheduleController = ControllerRepository.GetScheduleControllerInstance();
            scheduleController.ScheduleTask(new PostPersistedAnswersTask(),
                                                      "PostPersistedAnswersTask", postPersistedAnswerTime);
            Debug.LogDebug(this, "Will post persisted player answers at "
                           + postPersistedAnswerTime);

            NotificationCenter.PostNotification(new Elvator.Services.ElvatorNotification.GameCommandReceived(){
				gameCommand = gameCommand
			});

            DispatchQuestions(gameInstance);
        }


        /// <summary>
        /// Only logs; nothing is scheduled or undone.
        /// </summary>
        public override void CancelGame(GameInstanceId gameInstanceId)
        {
            Debug.LogInfo(this, "Cancelling game (gameInstanceId=" + gameInstanceId + ")");
        }


        /// <summary>
        /// The check runs on a new thread using the repository's instance and is registered with
        /// the app's debug info. Exceptions from starting the thread are logged, and the result of
        /// CheckSuccess is discarded.
        /// </summary>
        public void PostAnswer(GameInstanceId gameInstanceId, int questionSequenceNumber, Answer playerAnswer) {
            try {
                Thread t = new Thread(() => {
                    ControllerRepository.GetGameFlowControllerAsymmetricInstance().CheckSuccess(gameInstanceId, questionSequenceNumber, playerAnswer);
                });
                t.Start();
                AppController.Instance.debugInfo.AddThread(t, "GetGameFlowControllerAsymmetricInstance CheckSuccess " + gameInstanceId);
            }
            catch(Exception) {
                UnityEngine.Debug.Log(">>Thread error");
            }
        }



		private bool CheckSuccess (GameInstanceId gameInstanceId,
				int questionSequenceNumber, Answer playerAnswer) {
			Debug.LogInfo (this, "Posting answer [gameInstanceId=" + gameInstanceId + ",questionSequenceNumber="
					+ questionSequenceNumber + "] answer [" + playerAnswer + "]");

			GameInstance gameInstance = gameController.GetGameInstance (gameInstanceId);
        
			bool success = false;
        
			Question question = gameInstance.Questions [questionSequenceNumber];
            bool online = false;
			// Live questions go to the server at the instance's server address. If TryCheckSuccess
			// reports offline, success stays false; otherwise it is read from the player's answer
			// after the call. A returned updated question replaces the stored question data.
			if (question.Live) {
				Answer serverAnswer = null;
				Question updatedQuestion = null;
                online = dataController.TryCheckSuccess (playerController.GetApplicationId (), playerAnswer,
						out serverAnswer, out updatedQuestion, gameInstance.ServerAddress, question.Safe, question.QuestionType.ToString());
                if (online && playerAnswer != null) {
					if (playerAnswer.Success.HasValue) {
						success = playerAnswer.Success.Value;
					}
				}
                if (updatedQuestion != null) {
					// if server has sent an updated question
					// update question props
					questionController.UpdateQuestionData(gameInstance.GameInstanceId, updatedQuestion);
				}
			}
			else {
				// Non-live answers are judged by IsAcceptableAnswer, and the verdict is written
				// back into the answer.
				success = ControllerRepository.GetGameFlowControllerSymmetricInstance().IsAcceptableAnswer(question,
                                                                                           question.CorrectAnswer,
																						   playerAnswer);
				playerAnswer.Success = success;
			}

            // Answers to practice games are not persisted.
            if (!gameController.IsPracticeGame(gameInstance.GameInstanceId.GameId))
            {
				playerController.PersistPlayerAnswer (playerAnswer);
			}

            // The question is marked for reveal, starting at the local current time.
            question.HasReveal = true;
            question.RevealStart = DateTime.Now;

            // A failure on a question not marked Safe ends the game with a result holding only
            // this answer, then flushes persisted answers; a failure on a safe question lets the
            // game continue.
            if(!success && !question.Safe)
            {
                InitGameResult(gameInstance.GameInstanceId, new Answer[]{playerAnswer}, success, null);

				ControllerRepository.GetPlayerControllerInstance ().PostPersistedPlayerAnswers ();
			}
        
			return success;
		}
    }
}
