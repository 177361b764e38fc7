/*
 * Exposes one question of one game instance to subclasses and callers as read-only properties. The
 * command stores only the controller, the game instance id, the question's sequence number and the
 * game start time. Every other property asks the QuestionController on each read, passing the id
 * and sequence number. Nothing is cached, so values reflect the controller's state at the moment
 * of access.
 */
using System;
using UnityEngine;
using TaldeVex.Domain.Exception;
using MisaTro.Model;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
    public abstract class BaseQuestionCommand : BaseCommand
    {
        /// <summary>
        /// Shared with subclasses, which use it to send answers for the same question.
        /// </summary>
        protected readonly QuestionController questionController;
        protected readonly GameInstanceId gameInstanceId;
        /// <summary>
        /// Together with gameInstanceId, this is the key every controller query uses to pick out
        /// the question.
        /// </summary>
        protected readonly int questionSequenceNumber;
        /// <summary>
        /// Kept only for the CheckSuccess query, the one lookup here that also needs the game's
        /// start time.
        /// </summary>
        protected readonly DateTime gameStartTime;

        public BaseQuestionCommand (QuestionController questionController, GameInstanceId gameInstanceId, int questionSequenceNumber, DateTime gameStartTime)
        {
            this.questionController = questionController;
            this.gameInstanceId = gameInstanceId;
            this.questionSequenceNumber = questionSequenceNumber;
            this.gameStartTime = gameStartTime;
        }

        /// <summary>
        /// The time values are nullable, so callers must handle a null DateTime when the controller
        /// returns none for this question.
        /// </summary>
        public DateTime? QuestionStartTime {
            get { return questionController.GetQuestionStartTime (gameInstanceId, questionSequenceNumber); }
        }

        public DateTime? PostAnswerTime {
            get { return questionController.GetPostAnswerTime (gameInstanceId, questionSequenceNumber); }
        }

        public DateTime? CheckSuccessTime {
            get { return questionController.GetCheckSuccessTime (gameInstanceId, questionSequenceNumber); }
        }

        public QuestionType QuestionType {
            get { return questionController.GetQuestionType (gameInstanceId, questionSequenceNumber); }
        }

        public DateTime? RevealStartTime {
            get { return questionController.GetRevealStartTime (gameInstanceId, questionSequenceNumber); }
        }

        public string QuestionText {
            get { return questionController.GetQuestionText (gameInstanceId, questionSequenceNumber); }
        }

        public Asset QuestionImage {
            get { return questionController.GetQuestionImage (gameInstanceId, questionSequenceNumber); }
        }

        /// <summary>
        /// Also nullable, which gives three states: true, false, or no value from the controller.
        /// Unlike the other lookups, it also receives gameStartTime.
        /// </summary>
        public bool? CheckSuccess {
            get { return questionController.GetCheckSuccess (gameInstanceId, questionSequenceNumber, gameStartTime); }
        }

        public Answer CorrectAnswer {
            get { return questionController.GetCorrectAnswer (gameInstanceId, questionSequenceNumber); }
        }

        /// <summary>
        /// GameInstanceId and QuestionSequenceNumber return the stored fields without a controller
        /// call.
        /// </summary>
        public GameInstanceId GameInstanceId {
            get { return gameInstanceId; }
        }

        public int QuestionSequenceNumber {
            get { return questionSequenceNumber; }
        }

        /// <summary>
        /// The duration properties below all return ints straight from the controller; their unit
        /// is set by the controller and not converted here.
        /// </summary>
        public int QuestionDuration {
            get { return questionController.GetQuestionDuration (gameInstanceId, questionSequenceNumber); }
        }

        public int AnswerDuration {
            get { return questionController.GetAnswerDuration (gameInstanceId, questionSequenceNumber); }
        }

        public int CheckingAnswerDuration {
            get { return questionController.GetCheckingAnswerDuration (gameInstanceId, questionSequenceNumber); }
        }

        public int CalcAnswerDuration {
            get { return questionController.GetCalcAnswerDuration (gameInstanceId, questionSequenceNumber); }
        }

        public int CheckingSuccessDuration {
            get { return questionController.GetCheckingSuccessDuration (gameInstanceId, questionSequenceNumber); }
        }

        public int ResultDuration {
            get { return questionController.GetResultDuration (gameInstanceId, questionSequenceNumber); }
        }

        public int ResultConfirmDuration {
            get { return questionController.GetResultConfirmDuration (gameInstanceId, questionSequenceNumber); }
        }

        public int QuestionGetReadyDuration {
            get { return questionController.GetQuestionGetReadyDuration (gameInstanceId, questionSequenceNumber); }
        }

        public int PyramidsSummaryPageDuration {
            get { return questionController.GetPyramidsSummaryPageDuration (gameInstanceId, questionSequenceNumber); }
        }

        public bool HasPrePage {
            get { return questionController.GetHasPrePage (gameInstanceId, questionSequenceNumber); }
        }

        public bool HasQuestion {
            get { return questionController.GetHasQuestion (gameInstanceId, questionSequenceNumber); }
        }

        public string PrePageMessage {
            get { return questionController.GetPrePageMessage (gameInstanceId, questionSequenceNumber); }
        }

        public int PrePageDuration {
            get { return questionController.GetPrePageDuration (gameInstanceId, questionSequenceNumber); }
        }

        public string PreQuestionDescription {
            get { return questionController.GetPreQuestionDescription (gameInstanceId, questionSequenceNumber); }
        }

        public int PreQuestionDuration {
            get { return questionController.GetPreQuestionDuration (gameInstanceId, questionSequenceNumber); }
        }

        public int PrizeDuration {
            get { return questionController.GetPrizeDuration (gameInstanceId, questionSequenceNumber); }
        }

        public bool HasPrize {
            get { return questionController.GetHasPrize (gameInstanceId, questionSequenceNumber); }
        }

        /// <summary>
        /// Prize and HasPrize are separate lookups; the command does not check one against the
        /// other.
        /// </summary>
        public Prize Prize {
            get { return questionController.GetPrize (gameInstanceId, questionSequenceNumber); }
        }

        public bool Safe {
            get { return questionController.GetSafe (gameInstanceId, questionSequenceNumber); }
        }

        public bool Synced {
            get { return questionController.GetSynced (gameInstanceId, questionSequenceNumber); }
        }

        public int NextPullDelay {
            get { return questionController.GetNextPullDelay (gameInstanceId, questionSequenceNumber); }
        }

        public bool HasReveal
        {
            get { return questionController.HasReveal(gameInstanceId, questionSequenceNumber); }
        }

        /// <summary>
        /// Forwards the controller's bool result for this game instance and question unchanged; the
        /// command itself keeps no record of whether decryption happened.
        /// </summary>
        public bool TryDecryptQuestionIfRequired()
        {
            return questionController.TryDecryptQuestionIfRequired(gameInstanceId, questionSequenceNumber);
        }
    }
}
