using System;
using System.Collections;
using System.Collections.Generic;

using JaldaTor.Control;
using MisaTro.Services;

using TaldeVex.Core.Controller;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;

namespace Elvator.UI.Quiz
{
	/// <summary>
	/// Plays the questions of one game on a quiz screen, each on the times its command gives: from
	/// the question start the get-ready text, the question for its question duration, the answer
	/// buttons for the answer duration (taps after that are refused), the player's answer posted
	/// through the command (QuestionController) when the answer time is up, then the reveal.
	/// Lib.QuestionFlowLegacy and Lib.QuestionFlowFlexible differ in the screen they drive.
	/// </summary>
	public abstract class QuestionFlowController : UIController
	{
		protected GameCommand game;
		ScoreFormat scoreFormat;

		public abstract QuizViewController View { get; }

		public override void Init()
		{
		}

		protected override void OnDestroy()
		{
		}

		public void StartGame(GameCommand game, ScoreFormat scoreFormat)
		{
			this.game = game;
			this.scoreFormat = scoreFormat;
			View.AnswerLockingEnabled = game.AnswerLockingEnabled;
			ShowForGame();
			View.SetQuizInfoText(LocalizationCenter.Localize("#GameWelcome"));
		}

		public void AddQuestion(BaseQuestionCommand question)
		{
			StartCoroutine(RunQuestion(question));
		}

		public void StopGame()
		{
			StopAllCoroutines();
			game = null;
			View.HideQuiz();
		}

		IEnumerator RunQuestion(BaseQuestionCommand question)
		{
			if (question.QuestionStartTime == null || question.PostAnswerTime == null)
			{
				Debug.LogWarning(this, "No times for " + question);
				yield break;
			}
			DateTime postAnswerTime = question.PostAnswerTime.Value;
			DateTime answerStart = postAnswerTime.AddMilliseconds(-question.AnswerDuration);
			DateTime questionShow = answerStart.AddMilliseconds(-question.QuestionDuration);

			yield return Until(question.QuestionStartTime.Value);
			ResetForQuestion(question);
			View.SetQuizInfoText(question.HasPrePage ? question.PrePageMessage : LocalizationCenter.Localize("#QuizGetReady"));

			yield return Until(questionShow);
			View.SetQuizInfoText(question.QuestionText);
			ShowQuestion(question);

			yield return Until(answerStart);
			OpenAnswers(question);
			View.ShowAnswerButtons(true);
			View.EnableAnswerButtons(true);
			View.ShowTimerBar(true);
			TimerCounter counter = View.Timer.GetComponent<TimerCounter>();
			if (counter != null) counter.Count(question.AnswerDuration / 1000f, 0f, question.AnswerDuration / 1000f);

			yield return Until(postAnswerTime);
			View.EnableAnswerButtons(false);
			View.ShowTimerBar(false);
			PostAnswer(question, postAnswerTime);
			View.Spinner.SetActive(true);

			while (question.RevealStartTime == null || DateTime.Now < question.RevealStartTime.Value) yield return null;
			View.Spinner.SetActive(false);
			View.SetResult(question.CorrectAnswer, LocalizationCenter.Localize(question.CheckSuccess == true ? "#QuizAnswerCorrect" : "#QuizAnswerIncorrect"));
		}

		static IEnumerator Until(DateTime time)
		{
			while (DateTime.Now < time) yield return null;
		}

		/// <summary>The game is over: the player's right answers of all questions and the score the campaign's score format gives.</summary>
		public void ShowResult(GameResultCommand result)
		{
			StopAllCoroutines();
			int questionCount = game.QuestionCount;
			List<Answer> answers = new List<Answer>(new Answer[questionCount]);
			foreach (Answer answer in result.PlayerAnswers)
			{
				if (answer != null && answer.QuestionSequenceNumber < questionCount) answers[answer.QuestionSequenceNumber] = answer;
			}
			long? score = ControllerRepository.GetGameControllerInstance().GetScore(result.GameInstanceId, answers, scoreFormat);

			View.Spinner.SetActive(false);
			View.ShowAnswerButtons(false);
			View.ShowTimerBar(false);
			View.Timer.SetActive(false);
			View.SetQuizInfoText(string.Format(LocalizationCenter.Localize(result.GameWon ? "#QuizResultWon" : "#QuizResultLost"),
				result.CorrectAnswers, questionCount, score.HasValue ? score.Value : 0));
			View.ConsiderShowCloseButton();
			game = null;
		}

		/// <summary>Shows the quiz screen for the game in `game`.</summary>
		protected abstract void ShowForGame();
		protected abstract void ResetForQuestion(BaseQuestionCommand question);
		protected abstract void ShowQuestion(BaseQuestionCommand question);
		protected abstract void OpenAnswers(BaseQuestionCommand question);
		/// <summary>Posts the player's pick, when there is one made before the answer time was up.</summary>
		protected abstract void PostAnswer(BaseQuestionCommand question, DateTime postAnswerTime);
	}
}
