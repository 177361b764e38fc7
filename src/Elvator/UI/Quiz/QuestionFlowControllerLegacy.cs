/*
 * Drives the legacy quiz screen for the base question flow. It pushes the screen on the nav bar
 * unless it is already on top, and fills the three answer buttons from a multichoice question.
 * When the answer window opens it creates the screen's answer record, and when the window closes
 * it posts that record's picks. Questions that are not multichoice get a warning and no answer
 * texts, and are never posted.
 */
using System;

using JaldaTor.Control;
using MisaTro.Services;

using Elvator.UI.Master;
using Elvator.UI.NavBar;

using TaldeVex.Domain.Command;

namespace Elvator.UI.Quiz
{
	/// <summary>
	/// Questions on the legacy quiz screen (Lib.QuizViewLegacy), pushed on the nav bar: three
	/// answer buttons A, B, C with the multichoice answers.
	/// </summary>
	public class QuestionFlowControllerLegacy : QuestionFlowController
	{
		public override QuizViewController View
		{
			get { return (QuizViewControllerLegacy)UIMasterController.Instance.Library.QuizViewLegacy.Controller; }
		}

		QuizViewControllerLegacy Legacy
		{
			get { return (QuizViewControllerLegacy)View; }
		}

		protected override void ShowForGame()
		{
			NavBarViewController navBar = (NavBarViewController)UIMasterController.Instance.Library.NavBar.Controller;
			// The top of the stack is checked first, so starting a second game on the same screen
			// does not push it twice.
			if (navBar.Stack.Peek != (INavBarStackable)Legacy) navBar.Stack.Push(Legacy);
			Legacy.InitForQuiz(game.GameBackground);
		}

		protected override void ResetForQuestion(BaseQuestionCommand question)
		{
			Legacy.ResetQuestionState();
		}

		protected override void ShowQuestion(BaseQuestionCommand question)
		{
			MultichoiceQuestionCommand multichoice = question as MultichoiceQuestionCommand;
			if (multichoice == null)
			{
				Debug.LogWarning(this, "The legacy quiz screen answers multichoice questions only: " + question);
				return;
			}
			SetAnswerText(Legacy.AnswerAStateManager, multichoice.Answer1Text);
			SetAnswerText(Legacy.AnswerBStateManager, multichoice.Answer2Text);
			SetAnswerText(Legacy.AnswerCStateManager, multichoice.Answer3Text);
		}

		static void SetAnswerText(UnityEngine.GameObject answer, string text)
		{
			// Each button object needs an AnswerStateManager with a label, and the text goes
			// straight to that label.
			answer.GetComponent<AnswerStateManager>().label.text = text;
		}

		protected override void OpenAnswers(BaseQuestionCommand question)
		{
			Legacy.CreateUserAnswer();
			MultichoiceQuestionCommand multichoice = question as MultichoiceQuestionCommand;
			// The allowed picks work as on the flexible screen: the question's correct answer
			// count, never fewer than 1.
			Legacy.NumberOfAnswers = multichoice != null ? Math.Max(1, multichoice.AnswersCorrectCount) : 1;
		}

		protected override void PostAnswer(BaseQuestionCommand question, DateTime postAnswerTime)
		{
			QuizAnswerLegacy answer = Legacy.Answer;
			MultichoiceQuestionCommand multichoice = question as MultichoiceQuestionCommand;
			// Nothing is posted when there is no answer record, no pick, or when the last pick
			// came after the answer time ended.
			if (multichoice == null || answer == null || answer.SelectedAnswerCount() == 0 || answer.EntryTime > postAnswerTime)
			{
				Debug.LogInfo(this, "No answer in time for " + question);
				return;
			}
			// Time taken is measured between the record's own StartTime and EntryTime, not from a
			// window start computed from the question's times.
			long timeTaken = (long)(answer.EntryTime - answer.StartTime).TotalMilliseconds;
			multichoice.PostAnswer(answer.AnswerASelected, answer.AnswerBSelected, answer.AnswerCSelected, timeTaken);
		}
	}
}
