/*
 * Adds to the base question command a way to post an answer for its question, plus a ToString that
 * prints its game instance id and sequence number.
 */
using System;
using UnityEngine;
using TaldeVex.Domain.Exception;
using MisaTro.Model;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
    public class EliminatorQuestionCommand : BaseQuestionCommand
    {
        public EliminatorQuestionCommand (QuestionController questionController, GameInstanceId gameInstanceId, int questionSequenceNumber, DateTime gameStartTime)
            : base (questionController, gameInstanceId, questionSequenceNumber, gameStartTime)
        {
        }

        /// <summary>
        /// Forwards the answer and the time taken, with the stored ids, to PostEliminatorAnswer;
        /// nothing is checked or stored here.
        /// </summary>
        public void PostAnswer (int answer, long timeTaken)
        {
            questionController.PostEliminatorAnswer (gameInstanceId, questionSequenceNumber, answer, timeTaken);
        }

        public override string ToString ()
        {
            return string.Format ("[EliminatorQuestionCommand: gameInstanceId={0}, questionSequenceNumber={1}]", gameInstanceId, questionSequenceNumber);
        }

    }
}
