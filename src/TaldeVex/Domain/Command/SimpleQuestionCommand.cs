/*
 * Represents a question answered with a string, forwarding the answer and the answer-locking
 * lookup to the question controller using the ids held in the base class.
 */
using System;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command {
	public class SimpleQuestionCommand : BaseQuestionCommand {
		public SimpleQuestionCommand(QuestionController questionController, GameInstanceId gameInstanceId, int questionSequenceNumber, DateTime gameStartTime) : base(questionController, gameInstanceId, questionSequenceNumber, gameStartTime){
		}
		
		/// <summary>
		/// Posts the answer string unchanged; nothing here trims it or checks it for empty.
		/// </summary>
		public void PostAnswer(string answer, long timeTaken) { 
			questionController.PostSimpleAnswer(gameInstanceId, questionSequenceNumber, answer, timeTaken);
		}
		
		public bool AnswerLockingEnabled {
			get {return questionController.GetAnswerLockingEnabled(gameInstanceId, questionSequenceNumber);}
		}

		public override String ToString() {
			return string.Format("[SimpleQuestionCommand: gameInstanceId={0}, questionSequenceNumber={1}]", gameInstanceId, questionSequenceNumber);
		}
	}
}
