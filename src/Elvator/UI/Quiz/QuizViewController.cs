/*
 * Holds what both quiz screens share: outlets for the info text, background, spinner, timer and
 * close button, plus small setters the question flows call as a question moves on. Closing goes
 * back the way the screen came in: it is popped from the nav stack if it sits on top, otherwise
 * hidden. Answer buttons, the result display and the fill-bar tween are left to subclasses.
 */
using UnityEngine;

using JaldaTor.Control;

namespace Elvator.UI.Quiz
{
    /// <summary>
    /// Base of the quiz screens: info text, background image, the waiting spinner, the timer with
    /// its fill bar (a TweenWidth running over a question's answer time) and a close button.
    /// Subclasses lay out the answer buttons and show the result.
    /// </summary>
    public abstract class QuizViewController : UIViewControllerDynamic, IQuizViewController
    {
        /// <summary>
        /// This is set by the question flow at game start. When it is on, a screen may refuse picks
        /// beyond NumberOfAnswers.
        /// </summary>
        public bool AnswerLockingEnabled;
        public int NumberOfAnswers { get; set; }

        #region Outlets
        [UIOutlet("QuizInfoLabel")]
        public UILabel QuizInfoLabel { get; set; }
        [UIOutlet("BackgroundImage")]
        public UITexture BackgroundImage { get; set; }
        [UIOutlet("Spinner")]
        public GameObject Spinner { get; set; }
        [UIOutlet("Timer")]
        public GameObject Timer { get; set; }
        [UIOutlet("TimerLabel")]
        public UILabel TimerLabel { get; set; }
        [UIOutlet("TimerBar")]
        public GameObject TimerBar { get; set; }
        [UIOutlet("FillBarTween")]
        public TweenWidth FillBarTween { get; set; }
        [UIOutlet("CloseButton")]
        public UIButton CloseButton { get; set; }
        #endregion

        public void SetQuizInfoText(string text)
        {
            QuizInfoLabel.text = text;
        }

        public void SetBackGroundImage(Texture2D texture)
        {
            BackgroundImage.mainTexture = texture;
            // A null texture hides the image object instead of showing it empty.
            BackgroundImage.gameObject.SetActive(texture != null);
        }

        public void EmptyTimerText()
        {
            TimerLabel.text = string.Empty;
        }

        public void ConsiderShowCloseButton()
        {
            // The close button shows only while the timer object is inactive. It stays hidden
            // during questions and appears once the result turns the timer off.
            CloseButton.gameObject.SetActive(!Timer.activeSelf);
        }

        [UIAction("CloseButtonPressed")]
        public void CloseButtonPressed()
        {
            HideQuiz();
        }

        public void ShowQuiz()
        {
            ShowView();
        }

        public void HideQuiz()
        {
            INavBarStackable stackable = this as INavBarStackable;
            // The screen is popped only if it implements INavBarStackable, has a nav controller
            // and is the top of that stack. In every other case the view is hidden directly.
            if (stackable != null && stackable.NavController != null && stackable.NavController.Peek == stackable)
                stackable.NavController.Pop();
            else
                HideView();
        }

        public void ShowTimerBar(bool show)
        {
            TimerBar.SetActive(show);
        }

        public abstract void SetResult(TaldeVex.Domain.Model.Answer correctAnswer, string message);
        public abstract void ShowAnswerButtons(bool show);
        public abstract void EnableAnswerButtons(bool enable);
        protected abstract void Tween(float duration, bool forward);
    }
}
