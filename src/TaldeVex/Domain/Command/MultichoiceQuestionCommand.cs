/*
 * Exposes one multiple-choice question of a game instance. Every property read and the answer post
 * are forwarded to the question controller, keyed by the game instance id and question sequence
 * number held in the base class. Nothing is cached, so each property read makes a fresh controller
 * call.
 */
using System;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command {
	public class MultichoiceQuestionCommand : BaseQuestionCommand {
		public MultichoiceQuestionCommand(QuestionController questionController, GameInstanceId gameInstanceId, int questionSequenceNumber, DateTime gameStartTime) : base(questionController, gameInstanceId, questionSequenceNumber, gameStartTime){
		}

		public String Answer1Text {
			get {return questionController.GetAnswer1Text(gameInstanceId, questionSequenceNumber);}
		}

		public String Answer2Text {
			get {return questionController.GetAnswer2Text(gameInstanceId, questionSequenceNumber);}
		}

		public String Answer3Text {
			get {return questionController.GetAnswer3Text(gameInstanceId, questionSequenceNumber);}
		}

		public Int32 AnswersCorrectCount {
			get {return questionController.GetAnswersCorrectCount(gameInstanceId, questionSequenceNumber);}
		}

		/// <summary>
		/// Sends the choice for each of the three options and the time taken in one controller
		/// call; the command keeps no record of what it posted.
		/// </summary>
		public void PostAnswer(bool answer1, bool answer2, bool answer3, long timeTaken) { 
			questionController.PostMultichoiceAnswer(gameInstanceId, questionSequenceNumber, answer1, answer2, answer3, timeTaken);
		}
		
		public bool AnswerLockingEnabled {
			get {return questionController.GetAnswerLockingEnabled(gameInstanceId, questionSequenceNumber);}
		}

		public override String ToString() {
			return string.Format("[MultichoiceQuestionCommand: gameInstanceId={0}, questionSequenceNumber={1}]", gameInstanceId, questionSequenceNumber);
		}
	}
}
