/*
 * Drives the flexible quiz screen for the base question flow. At game start it hides the nav bar
 * and hands the game's background and formatting to the screen. For each question it looks up that
 * question's own formatting by sequence number, fills the answer texts of multichoice questions
 * and sets how many picks are allowed. When the answer time ends it posts the screen's picks. Only
 * MultichoiceQuestionCommand questions get answer texts or a posted answer; any other question
 * type is shown and timed but never answered.
 */
using System;

using MisaTro.Services;

using Elvator.Business.Domain.Model.Game;
using Elvator.UI.Master;
using Elvator.UI.NavBar;

using TaldeVex.Domain.Command;

namespace Elvator.UI.Quiz
{
	/// <summary>
	/// Questions on the flexible quiz screen (Lib.QuizViewFlexible), laid out by the campaign's
	/// game formatting: shown over the nav bar, each question with its own formatting.
	/// </summary>
	public class QuestionFlowControllerFlexible : QuestionFlowController
	{
		public override QuizViewController View
		{
			// The controller is read from the library on every access. The cast throws if that
			// controller is not a QuizViewControllerFlexible.
			get { return (QuizViewControllerFlexible)UIMasterController.Instance.Library.QuizViewFlexible.Controller; }
		}

		QuizViewControllerFlexible Flexible
		{
			get { return (QuizViewControllerFlexible)View; }
		}

		protected override void ShowForGame()
		{
			((NavBarViewController)UIMasterController.Instance.Library.NavBar.Controller).HideView();
			// The defaults are stored before InitForQuiz, because InitForQuiz reads the stored
			// background to set the screen's image.
			Flexible.SetQuizDefaults(game.GameBackground, game.GameFormatting);
			Flexible.ShowView();
			Flexible.InitForQuiz();
		}

		protected override void ResetForQuestion(BaseQuestionCommand question)
		{
			IQuestionFormatting formatting = null;
			IGameFormatting gameFormatting = game.GameFormatting;
			// With no game formatting or no question list, formatting stays null and the screen
			// falls back to the game background.
			if (gameFormatting != null && gameFormatting.IQuestionFormattings != null)
				formatting = gameFormatting.IQuestionFormattings.Find(f => f.QuestionSequenceNumber == question.QuestionSequenceNumber);
			Flexible.InitForQuestion(formatting);
		}

		protected override void ShowQuestion(BaseQuestionCommand question)
		{
			MultichoiceQuestionCommand multichoice = question as MultichoiceQuestionCommand;
			if (multichoice != null) Flexible.SetAnswerTexts(multichoice.Answer1Text, multichoice.Answer2Text, multichoice.Answer3Text);
		}

		protected override void OpenAnswers(BaseQuestionCommand question)
		{
			MultichoiceQuestionCommand multichoice = question as MultichoiceQuestionCommand;
			// The allowed picks equal the number of correct answers, but never fewer than 1. A
			// question with 2 correct answers allows 2 picks, and one with 0 allows 1.
			Flexible.NumberOfAnswers = multichoice != null ? Math.Max(1, multichoice.AnswersCorrectCount) : 1;
		}

		protected override void PostAnswer(BaseQuestionCommand question, DateTime postAnswerTime)
		{
			bool[] selected = Flexible.SelectedAnswers;
			MultichoiceQuestionCommand multichoice = question as MultichoiceQuestionCommand;
			// Nothing is posted when no button is picked, or when the last pick came after the
			// answer time ended.
			if (multichoice == null || Array.IndexOf(selected, true) < 0 || Flexible.EntryTime > postAnswerTime)
			{
				Debug.LogInfo(this, "No answer in time for " + question);
				return;
			}
			DateTime answerStart = postAnswerTime.AddMilliseconds(-question.AnswerDuration);
			// Time taken runs from the answer window's start. With AnswerDuration 10000 and the
			// last pick 3.5 s after the window opened, 3500 is posted.
			long timeTaken = (long)(Flexible.EntryTime - answerStart).TotalMilliseconds;
			// Buttons past the array's end count as unpicked, so a screen with fewer than three
			// buttons still posts three flags.
			multichoice.PostAnswer(selected.Length > 0 && selected[0], selected.Length > 1 && selected[1], selected.Length > 2 && selected[2], timeTaken);
		}
	}
}
