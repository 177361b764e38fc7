/*
 * Builds the right question command for one question of a game instance, based on that question's
 * type. Each command gets the shared question controller from the repository, together with the
 * instance id, sequence number and start time.
 */
using System;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command {
	public class QuestionCommandFactory {

		public QuestionCommandFactory() {
		}

		public static BaseQuestionCommand CreateQuestionCommand(GameInstance gameInstance, int questionSequenceNumber, DateTime gameStartTime) {
			QuestionController 	qController = ControllerRepository.GetQuestionControllerInstance();
			// The sequence number is used directly as an index into the game's question list.
			Question mponQuestion = gameInstance.Questions[questionSequenceNumber];
			
			
			switch (mponQuestion.QuestionType) {
			case QuestionType.Simple:
				return new SimpleQuestionCommand(qController, gameInstance.GameInstanceId, questionSequenceNumber, gameStartTime);
			case QuestionType.Eliminator:
				return new EliminatorQuestionCommand(qController, gameInstance.GameInstanceId, questionSequenceNumber, gameStartTime);
			case QuestionType.Multichoice:
			case QuestionType.Multichoice2:
			case QuestionType.Picture:
			case QuestionType.Picture2:
			case QuestionType.Multichoice_ABC:
			case QuestionType.Multichoice2_ABC:
				return new MultichoiceQuestionCommand(qController, gameInstance.GameInstanceId, questionSequenceNumber, gameStartTime);
			
			// Any question type not matched above raises an ApplicationException instead of
			// returning null.
			default:
				throw new ApplicationException("Unknown question type");
			}
		}
	}
}
