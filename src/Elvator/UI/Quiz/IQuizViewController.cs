/*
 * Shows or hides the quiz view and its timer bar.
 */
namespace Elvator.UI.Quiz
{
	public interface IQuizViewController
	{
		void ShowQuiz();
		void HideQuiz();
		void ShowTimerBar(bool show);
	}
}
