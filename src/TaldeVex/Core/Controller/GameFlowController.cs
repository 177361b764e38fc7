using System;

using MisaTro.Tools;
using MisaTro.Services;

using Elvator.Services;

using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller {
public abstract class GameFlowController : IBaseController {

		protected const long POST_PERSISTED_ANSWERS_DELAY = 15 * 1000;

		private const string CONFIG_KEY_DATA_PULL_ERRORS_LIMIT = "GameFlowController.DataPullErrorsLimit";

		private const double NONLIVE_ELIMINATOR_ACCEPTABLE_ANSWER_FACTOR = 0.01;

		protected int DataPullErrorsLimit {
			get { 
				return ControllerRepository.GetConfigControllerInstance ().GetConfigValueInt (
					CONFIG_KEY_DATA_PULL_ERRORS_LIMIT);
			}
		}

		public abstract void Initialize ();
		
		public void GetNextGame(long? gameId, GameFormat gameFormat) {
			ControllerRepository.GetGameControllerInstance ().GetGameInstanceByGameId (gameId, gameFormat);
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

		protected class PostPersistedAnswersTask: ITask {

			public PostPersistedAnswersTask() {}

			public bool Execute() {
				ControllerRepository.GetPlayerControllerInstance().PostPersistedPlayerAnswers();
				return true;
			}
		}
    }



}
