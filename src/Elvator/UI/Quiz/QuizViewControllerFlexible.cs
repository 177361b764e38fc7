/*
 * Runs the flexible quiz screen. When the view loads it finds its answer buttons under
 * AnswerContainer, keeps one picked flag per button, and shows each button as picked, correct or
 * incorrect. The question flow calls SetQuizDefaults and InitForQuiz at game start and
 * InitForQuestion for each question. When the answer time ends the flow reads SelectedAnswers and
 * EntryTime, and SetResult shows the outcome. Closing the screen brings back the nav bar and the
 * view on top of its stack.
 */
using System;
using UnityEngine;

using JaldaTor.Control;
using JaldaTor.Helpers;
using MisaTro.Model;
using MisaTro.Unity;
using Elvator.Business.Domain.Model.Game;
using Elvator.UI.NavBar;

namespace Elvator.UI.Quiz
{
    /// <summary>
    /// Quiz screen laid out by the campaign's game formatting: the quiz background, then per
    /// question its own background. The answer buttons (AnswerStateManagers under AnswerContainer)
    /// keep the player's pick and show the result.
    /// </summary>
    public class QuizViewControllerFlexible : QuizViewController
    {
        Asset _gameBackground;
        IGameFormatting _gameFormatting;
        /// <summary>
        /// Both arrays are empty until ViewDidLoad fills them, so loops over buttons do nothing
        /// before the view loads. After loading, _selected holds one flag per button in the same
        /// order.
        /// </summary>
        AnswerStateManager[] _answers = new AnswerStateManager[0];
        bool[] _selected = new bool[0];

        [UIOutlet("AnswerContainer")]
        public GameObject AnswerContainer { get; set; }

        public IQuestionFormatting CurrentQuestion { get; private set; }

        /// <summary>The answers the player picked for the current question, and when the last pick was made.</summary>
        public bool[] SelectedAnswers { get { return _selected; } }
        /// <summary>
        /// This is set on each accepted tap, so it holds the time of the last pick, not the first.
        /// </summary>
        public DateTime EntryTime { get; private set; }

        /// <summary>The answer buttons' texts, in button order.</summary>
        public void SetAnswerTexts(params string[] texts)
        {
            // Extra texts and extra buttons are skipped, and a button without a label keeps its
            // old text.
            for (int i = 0; i < _answers.Length && i < texts.Length; i++)
                if (_answers[i].label != null) _answers[i].label.text = texts[i];
        }

        public void SetQuizDefaults(Asset gameBackground, IGameFormatting gameFormatting)
        {
            _gameBackground = gameBackground;
            _gameFormatting = gameFormatting;
        }

        protected override void ViewDidLoad()
        {
            // Inactive buttons are included, so buttons hidden at load time still get an index.
            _answers = AnswerContainer.GetComponentsInChildren<AnswerStateManager>(true);
            _selected = new bool[_answers.Length];
            base.ViewDidLoad();
        }

        public void InitForQuiz()
        {
            SetBackGroundImage(ToTexture(_gameBackground));
            ResetAnswers();
            ShowAnswerButtons(false);
            Spinner.SetActive(false);
            Timer.SetActive(false);
            EmptyTimerText();
            ConsiderShowCloseButton();
        }

        public void InitForQuestion(IQuestionFormatting question)
        {
            CurrentQuestion = question;
            Texture2D background = question != null ? ToTexture(question.BackgroundImage) : null;
            // A question with no formatting, or with no usable background image, shows the game
            // background instead.
            SetBackGroundImage(background ?? ToTexture(_gameBackground));
            ResetAnswers();
            ShowAnswerButtons(false);
            ShowTimerBar(false);
            Spinner.SetActive(false);
            // The timer is switched on for each question, which keeps the close button hidden
            // until the result switches it off.
            Timer.SetActive(true);
            NumberOfAnswers = 1;
            EmptyTimerText();
        }

        static Texture2D ToTexture(Asset asset)
        {
            // An asset with no data gives null, which hides the background image.
            return asset != null && asset.HasData() ? AssetConverter.ToTexture2D(asset) : null;
        }

        void ResetAnswers()
        {
            for (int i = 0; i < _answers.Length; i++)
            {
                _answers[i].Reset();
                _selected[i] = false;
            }
        }

        [UIAction("AnswerButtonPressed")]
        public void AnswerButtonPressed(MapStringString data)
        {
            int index;
            // The tapped button's index arrives as text in the action data. Non-numeric and
            // out-of-range indexes are ignored.
            if (!int.TryParse(data.getMap("index"), out index)) return;
            if (index < 0 || index >= _answers.Length) return;
            int count = Array.FindAll(_selected, s => s).Length;
            // With locking on, taps beyond the allowed count are refused. For example, when 2
            // picks are allowed and 2 are already made, a third tap does nothing.
            if (AnswerLockingEnabled && count >= NumberOfAnswers) return;
            // With one allowed pick, a new tap replaces the old one. With more, picks accumulate
            // and are not removed here.
            if (NumberOfAnswers <= 1) ResetAnswers();
            _selected[index] = true;
            EntryTime = DateTime.Now;
            _answers[index].SetState(AnswerStateManager.AnswerState.SELECTED);
        }

        public override void SetResult(TaldeVex.Domain.Model.Answer correctAnswer, string message)
        {
            // With no correct answer given, nothing changes, not even the message.
            if (correctAnswer == null) return;
            SetQuizInfoText(message);
            // Only the first three buttons get a result state; any further button keeps its
            // current state.
            bool[] correct = { correctAnswer.Answer1Correct, correctAnswer.Answer2Correct, correctAnswer.Answer3Correct };
            for (int i = 0; i < _answers.Length && i < correct.Length; i++)
            {
                // Picked buttons show as correct or incorrect. Unpicked correct buttons show as
                // correct, and other unpicked buttons return to default.
                _answers[i].SetState(_selected[i]
                    ? (correct[i] ? AnswerStateManager.AnswerState.SELECTED_CORRECT : AnswerStateManager.AnswerState.SELECTED_INCORRECT)
                    : (correct[i] ? AnswerStateManager.AnswerState.CORRECT : AnswerStateManager.AnswerState.DEFAULT));
            }
        }

        public override void ShowAnswerButtons(bool show)
        {
            AnswerContainer.SetActive(show);
        }

        public override void EnableAnswerButtons(bool enable)
        {
            foreach (AnswerStateManager answer in _answers)
            {
                UIButton button = answer.GetComponent<UIButton>();
                if (button != null) button.enabled = enable;
            }
        }

        protected override void Tween(float duration, bool forward)
        {
            FillBarTween.from = 0;
            // The bar grows from zero to the full-screen widget's width over the given duration.
            FillBarTween.to = UIMasterControllerWidth();
            FillBarTween.duration = duration;
            FillBarTween.enabled = true;
            // Backward plays go through Toggle, which reverses the tween's direction.
            if (forward) FillBarTween.PlayForward();
            else FillBarTween.Toggle();
        }

        static int UIMasterControllerWidth()
        {
            return Elvator.UI.Master.UIMasterController.Instance.RootViewHolder.fullScreenWidget.width;
        }

        /// <summary>
        /// The quiz was shown over the nav bar (QuestionFlowControllerFlexible hid it, and showing the quiz hid the
        /// header and tab menu): closed, the app is back where it came from, the nav bar and the view on top of its stack.
        /// </summary>
        protected override void ViewDidHide()
        {
            base.ViewDidHide();
            NavBarViewController navBar = (NavBarViewController)Elvator.UI.Master.UIMasterController.Instance.Library.NavBar.Controller;
            navBar.ShowView();
            // With an empty stack, or a top view that is not loaded, only the nav bar is shown.
            UIViewController top = navBar.Stack.StackCount > 0 ? navBar.Stack.Peek as UIViewController : null;
            if (top != null && top.IsViewLoaded) top.ShowView();
        }

        protected override void OnAppReskin(UIPalette basePalette)
        {
            // The cast requires the base palette to be an ElvatorPalette.
            foreach (AnswerStateManager answer in _answers)
                answer.InitPalette((Elvator.UI.Shared.ElvatorPalette)basePalette);
            base.OnAppReskin(basePalette);
        }
    }
}
