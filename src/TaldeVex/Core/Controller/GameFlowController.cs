/*
 * Base for the game flow controllers: subclasses supply Initialize, InitGameInstance and
 * CancelGame, and this class provides the shared steps. GetNextGame starts a game through
 * GameController.BeginGame, which in turn calls a subclass's InitGameInstance; any failure becomes
 * a GameFailed notification. DispatchQuestions computes question timings, posts one question
 * command per question and schedules a GameResultTask at the last question's end. InitGameResult
 * wraps answers, a correct-answer count and prizes into a GameResultCommand notification, and
 * IsAcceptableAnswer judges answers locally without the server.
 */
using System;

using MisaTro.Tools;
using MisaTro.Services;

using Elvator.Services;

using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller {
public abstract class GameFlowController : IBaseController {

		/// <summary>
		/// Milliseconds after the game end at which subclasses post persisted answers.
		/// </summary>
		protected const long POST_PERSISTED_ANSWERS_DELAY = 15 * 1000;

		private const string CONFIG_KEY_DATA_PULL_ERRORS_LIMIT = "GameFlowController.DataPullErrorsLimit";

		private const double NONLIVE_ELIMINATOR_ACCEPTABLE_ANSWER_FACTOR = 0.01;

		/// <summary>
		/// Read from config on every access, not cached.
		/// </summary>
		protected int DataPullErrorsLimit {
			get { 
				return ControllerRepository.GetConfigControllerInstance ().GetConfigValueInt (
					CONFIG_KEY_DATA_PULL_ERRORS_LIMIT);
			}
		}

		public abstract void Initialize ();
		
		/// <summary>
		/// Exceptions are caught here, so callers never see a failed start; the message goes out in
		/// a GameFailed notification.
		/// </summary>
		public void GetNextGame(long? gameId, GameFormat gameFormat) {
			try {
				ControllerRepository.GetGameControllerInstance ().BeginGame (gameId, gameFormat);
			}
			catch (Exception e) {
				Debug.LogWarning (this, "Could not begin game [gameId=" + gameId + "]: " + e.Message);
				NotificationCenter.PostNotification (new Elvator.Services.ElvatorNotification.GameFailed () { message = e.Message });
			}
		}

		/// <summary>
		/// Works out the questions' times from the game start, posts one question command per
		/// question, and schedules the game result for the end of the last question.
		/// </summary>
		protected void DispatchQuestions (GameInstance gameInstance) {
			GameController gameController = ControllerRepository.GetGameControllerInstance ();
			// Timings use the client-converted start time, while each command below is built with
			// the instance's stored start time.
			QuestionController.CalculateQuestionsTimings (gameInstance, gameController.GetGameStartTime (gameInstance.GameInstanceId));
			int count = gameInstance.GetQuestionsCount ();
			for (int i = 0; i < count; i++) {
				NotificationCenter.PostNotification (new Elvator.Services.ElvatorNotification.QuestionCommandReceived () {
					questionCommand = QuestionCommandFactory.CreateQuestionCommand (gameInstance, i, gameInstance.GameStartTime)
				});
			}
			// When there are no questions, no result task is scheduled.
			if (count > 0) {
				DateTime gameEnd = ControllerRepository.GetQuestionControllerInstance ().GetQuestionEndTime (gameInstance.GameInstanceId, count - 1).Value;
				ControllerRepository.GetScheduleControllerInstance ().ScheduleTask (new GameResultTask (this, gameInstance), "GameResultTask", gameEnd);
				Debug.LogDebug (this, "Will post the game result at " + gameEnd);
			}
		}

        public abstract void InitGameInstance(GameInstance gameInstance);

        public void InitGameResult(GameInstanceId gameInstanceId, Answer[] playerAnswers, bool success, Prize[] prizes) {
            var gameResultCommand = new GameResultCommand(success, gameInstanceId, playerAnswers,
                                                   GetCorrectAnswerCount(playerAnswers), prizes);


			Debug.LogInfo(this, "GameResultCommand dispatched [gameInstanceId="
					+ gameInstanceId + "]: " + gameResultCommand);

			NotificationCenter.PostNotification(new Elvator.Services.ElvatorNotification.GameResultCommandReceived(){
				gameResultCommand = gameResultCommand
			});
        }

		/// <summary>
		/// Counts answers whose Success is true; a null or unset Success counts as wrong. Null or
		/// empty input gives 0.
		/// </summary>
		private int GetCorrectAnswerCount (Answer[] playerAnswers) {
            if (playerAnswers == null || playerAnswers.Length < 1) {
				return 0;
            }

			int correctAnswerCount = 0;
			foreach (Answer playerAnswer in playerAnswers) {
				if (playerAnswer.Success.HasValue) {
					if (playerAnswer.Success.Value) {
						correctAnswerCount++;
					}
				}
			}

			return correctAnswerCount;
        }


        public abstract void CancelGame(GameInstanceId gameInstanceId);


        /// <summary>
        /// Empty answers are never acceptable. Simple answers match ignoring case, and the default
        /// case requires all three option flags to equal the correct answer's.
        /// </summary>
        public bool IsAcceptableAnswer(Question question, Answer correctAnswer, Answer playerAnswer)
        {
            if(IsAnswerEmpty(playerAnswer))
            {
                return false;
            }

            Debug.LogDebug(this, "Checking answer for non live question [" + question + "] with player answer [" + playerAnswer + "] and correctAnswer" + correctAnswer + "]");
            switch(question.QuestionType) {
                case QuestionType.Simple:
                {
                    return String.Equals(playerAnswer.SimpleAnswer, correctAnswer.SimpleAnswer,
                        StringComparison.OrdinalIgnoreCase);
                }
                case QuestionType.Eliminator:
                {
                    // A correct eliminator value of 0 needs an exact 0. Otherwise the relative
                    // error must be below 0.01: with 1000 correct, 995 gives 0.005 and passes,
                    // while 990 gives 0.01 and fails.
                    if (correctAnswer.EliminatorAnswer == 0) {
                        return playerAnswer.EliminatorAnswer == 0;
                    }
                    else {
						long subtraction = Math.Abs(
							(long)(correctAnswer.EliminatorAnswer - playerAnswer.EliminatorAnswer));
                        return (((double)subtraction)/ correctAnswer.EliminatorAnswer) 
                            < NONLIVE_ELIMINATOR_ACCEPTABLE_ANSWER_FACTOR;
                    }
                }
            
                default:
                {
                    return correctAnswer.Answer1Correct == playerAnswer.Answer1Correct
                        && correctAnswer.Answer2Correct == playerAnswer.Answer2Correct
                        && correctAnswer.Answer3Correct == playerAnswer.Answer3Correct;
                }

            }

        }

        /// <summary>
        /// An answer is empty when it is null, or when no option is marked, the eliminator value is
        /// -1 and the simple answer is null or empty.
        /// </summary>
        private bool IsAnswerEmpty(Answer answer)
        {
            if(answer == null)
            {
                return true;
            }

            if(!answer.Answer1Correct && !answer.Answer2Correct && !answer.Answer3Correct
                && answer.EliminatorAnswer == -1 && String.IsNullOrEmpty(answer.SimpleAnswer))
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// At the end of the game: the player's answers, won when every question was answered right.
		/// </summary>
		protected class GameResultTask : ITask {
			private readonly GameFlowController gameFlowController;
			private readonly GameInstance gameInstance;

			public GameResultTask (GameFlowController gameFlowController, GameInstance gameInstance) {
				this.gameFlowController = gameFlowController;
				this.gameInstance = gameInstance;
			}

			/// <summary>
			/// Missing answers are left out of the array but still make success false; with no
			/// questions, success stays true and the array is empty. Posts the result before
			/// flushing persisted answers.
			/// </summary>
			public bool Execute () {
				PlayerController playerController = ControllerRepository.GetPlayerControllerInstance ();
				System.Collections.Generic.List<Answer> answers = new System.Collections.Generic.List<Answer> ();
				bool success = true;
				for (int i = 0; i < gameInstance.GetQuestionsCount (); i++) {
					Answer answer = playerController.GetPlayerAnswer (gameInstance.GameInstanceId, i, gameInstance.GameStartTime);
					if (answer != null) {
						answers.Add (answer);
					}
					success &= answer != null && answer.Success == true;
				}
				gameFlowController.InitGameResult (gameInstance.GameInstanceId, answers.ToArray (), success, null);
				playerController.PostPersistedPlayerAnswers ();
				return true;
			}
		}

		/// <summary>
		/// Flushes the player's persisted answers; subclasses schedule it.
		/// </summary>
		protected class PostPersistedAnswersTask: ITask {

			public PostPersistedAnswersTask() {}

			public bool Execute() {
				ControllerRepository.GetPlayerControllerInstance().PostPersistedPlayerAnswers();
				return true;
			}
		}
    }



}
