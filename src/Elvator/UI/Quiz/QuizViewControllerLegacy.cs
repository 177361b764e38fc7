/*
 * Drives a three-answer quiz screen. The button handlers record choices in a QuizAnswerLegacy and
 * set each answer's AnswerStateManager to SELECTED or DEFAULT, and SetResult later repaints all
 * three answers against the correct one. With AnswerLockingEnabled, choices add up and cannot be
 * undone until SelectedAnswerCount equals NumberOfAnswers; otherwise picking one clears the other
 * two. Answer starts null, so CreateUserAnswer or ResetQuestionState must run before any handler
 * or SetResult reads it. InitForQuiz prepares the screen and its background, ResetQuestionState
 * clears each question, and Tween drives the fill bar.
 */
using System;
using JaldaTor.Control;
using MisaTro.Model;
using MisaTro.Unity;



namespace Elvator.UI.Quiz
{
    public class QuizViewControllerLegacy : QuizViewController, INavBarStackable
    {

        #region INavBarStackable methods
		
		/// <summary>
		/// The title is looked up through the "#QuizScreenTitle" key on every read.
		/// </summary>
		public string NavBarTitle {
			get {
                return MisaTro.Services.LocalizationCenter.Localize("#QuizScreenTitle");
			}
		}
		
		public UINavStackController NavController { get; set; }
		
		/// <summary>
		/// Pushing and popping need no work here, but INavBarStackable still requires both members.
		/// </summary>
		public void OnPush()
		{
		}
		
		public void OnPop()
		{
		}
		
		/// <summary>
		/// This is always true, so the screen reports that the nav bar should be hidden whenever it
		/// shows.
		/// </summary>
		public bool HideNavBarOnShow
		{
			get {
				return true;
			}
		}

		#endregion  
		
		#region QuizViewController-specific properties

		/// <summary>
		/// CreateUserAnswer and ResetQuestionState replace this object rather than clearing it;
		/// until one of them runs it is null, and the handlers and SetResult dereference it.
		/// </summary>
		public QuizAnswerLegacy Answer { get; private set; }
		
		#endregion
		
		#region go references
		
		/// <summary>
		/// Each answer outlet is a GameObject that carries two components: an AnswerStateManager
		/// for its look, and a UIButton that EnableAnswerButtons toggles.
		/// </summary>
		[UIOutlet("AnswerAStateManager")]
		public UnityEngine.GameObject AnswerAStateManager { get; set; }
		
 		[UIOutlet("AnswerBStateManager")]
 		public UnityEngine.GameObject AnswerBStateManager { get; set; }
		
 		[UIOutlet("AnswerCStateManager")]
 		public UnityEngine.GameObject AnswerCStateManager { get; set; }
		
 		/// <summary>
 		/// ShowAnswerButtons shows or hides this parent, and with it all three answers at once.
 		/// </summary>
 		[UIOutlet("AnswerContainer")]
 		public UnityEngine.GameObject AnswerContainer { get; set; }		
		#endregion
		
		#region click action handlers	
				
		/// <summary>
		/// In locking mode a pick adds to the earlier ones and is final. The press is ignored if
		/// SelectedAnswerCount already equals NumberOfAnswers or if A is already chosen. For
		/// example, with NumberOfAnswers 2 and a count of 2, pressing A does nothing.
		/// </summary>
		[UIAction("AnswerButtonAPressed")]
		public void AnswerButtonAPressed()
		{
			
			if(AnswerLockingEnabled == true)
			{
				// Check if user is allowed to select any more answers.
				if(Answer.SelectedAnswerCount() == NumberOfAnswers)
				{
					return;
				}
				
				if(Answer.AnswerASelected == true)
				{
					return;
				}
			
				AnswerAStateManager.GetComponent<AnswerStateManager>().SetState(AnswerStateManager.AnswerState.SELECTED);
				
				Answer.AnswerASelected = true;
	            // EntryTime is stamped only on an accepted press, so it holds the time of the
	            // latest change.
	            Answer.EntryTime = DateTime.Now;
				
			}
			else
			{				
				// In exclusive mode the visuals and flags of all three answers are rewritten
				// together, so only A remains selected.
				AnswerAStateManager.GetComponent<AnswerStateManager>().SetState(AnswerStateManager.AnswerState.SELECTED);
				AnswerBStateManager.GetComponent<AnswerStateManager>().SetState(AnswerStateManager.AnswerState.DEFAULT);
				AnswerCStateManager.GetComponent<AnswerStateManager>().SetState(AnswerStateManager.AnswerState.DEFAULT);
				
				Answer.AnswerASelected = true;
				Answer.AnswerBSelected = false;
				Answer.AnswerCSelected = false;
                Answer.EntryTime = DateTime.Now;
			}
		}
		
		
		/// <summary>
		/// This follows the same rules as AnswerButtonAPressed, applied to answer B.
		/// </summary>
		[UIAction("AnswerButtonBPressed")]
		public void AnswerButtonBPressed()
		{
			if(AnswerLockingEnabled == true)
			{
				// Check if user is allowed to select any more answers.
				if(Answer.SelectedAnswerCount() ==  NumberOfAnswers)
				{
					return;
				}
				
				if(Answer.AnswerBSelected == true)
				{
					return;
				}
			
				AnswerBStateManager.GetComponent<AnswerStateManager>().SetState(AnswerStateManager.AnswerState.SELECTED);
				
				Answer.AnswerBSelected = true;
                Answer.EntryTime = DateTime.Now;
				
			}
			else
			{
				AnswerAStateManager.GetComponent<AnswerStateManager>().SetState(AnswerStateManager.AnswerState.DEFAULT);
				AnswerBStateManager.GetComponent<AnswerStateManager>().SetState(AnswerStateManager.AnswerState.SELECTED);
				AnswerCStateManager.GetComponent<AnswerStateManager>().SetState(AnswerStateManager.AnswerState.DEFAULT);
				
				Answer.AnswerASelected = false;
				Answer.AnswerBSelected = true;
				Answer.AnswerCSelected = false;
                Answer.EntryTime = DateTime.Now;
			}
		}
		
		
		/// <summary>
		/// This follows the same rules as AnswerButtonAPressed, applied to answer C.
		/// </summary>
		[UIAction("AnswerButtonCPressed")]
		public void AnswerButtonCPressed()
		{
			
			if(AnswerLockingEnabled == true)
			{
				// Check if user is allowed to select any more answers.
				if(Answer.SelectedAnswerCount() == NumberOfAnswers)
				{
					return;
				}
				
				if(Answer.AnswerCSelected == true)
				{
					return;
				}
			
				AnswerCStateManager.GetComponent<AnswerStateManager>().SetState(AnswerStateManager.AnswerState.SELECTED);
				
				Answer.AnswerCSelected = true;
                Answer.EntryTime = DateTime.Now;
			}
			else
			{
				AnswerAStateManager.GetComponent<AnswerStateManager>().SetState(AnswerStateManager.AnswerState.DEFAULT);
				AnswerBStateManager.GetComponent<AnswerStateManager>().SetState(AnswerStateManager.AnswerState.DEFAULT);
				AnswerCStateManager.GetComponent<AnswerStateManager>().SetState(AnswerStateManager.AnswerState.SELECTED);
				
				Answer.AnswerASelected = false;
				Answer.AnswerBSelected = false;
				Answer.AnswerCSelected = true;
                Answer.EntryTime = DateTime.Now;
			}
		}
		
		#endregion
		
		#region overrides
		
		/// <summary>
		/// A null correctAnswer leaves the screen unchanged, including the message. Otherwise
		/// Answer1Correct, Answer2Correct and Answer3Correct are paired in order with buttons A, B
		/// and C.
		/// </summary>
		public override void SetResult(TaldeVex.Domain.Model.Answer correctAnswer, string message)
		{
			if(correctAnswer == null)
			{
				return;
			}
			
		
			SetQuizInfoText(message);
		
			// Set answer states
			AnswerAStateManager.GetComponent<AnswerStateManager>().SetState(GetAnswerState(Answer.AnswerASelected, correctAnswer.Answer1Correct));
			AnswerBStateManager.GetComponent<AnswerStateManager>().SetState(GetAnswerState(Answer.AnswerBSelected, correctAnswer.Answer2Correct));
			AnswerCStateManager.GetComponent<AnswerStateManager>().SetState(GetAnswerState(Answer.AnswerCSelected, correctAnswer.Answer3Correct));			
		}
		
		
        /// <summary>
        /// This starts a fresh answer and stamps StartTime. ResetQuestionState also replaces Answer
        /// but does not set StartTime.
        /// </summary>
        public void CreateUserAnswer()
        {
            Answer = new QuizAnswerLegacy();
            Answer.StartTime = DateTime.Now;
        }

		
		/// <summary>
		/// The palette must be an ElvatorPalette, or the cast throws InvalidCastException. The
		/// answer managers are themed before the base reskin runs.
		/// </summary>
		protected override void OnAppReskin(UIPalette basePalette)
		{

			AnswerAStateManager.GetComponent<AnswerStateManager>().InitPalette((Elvator.UI.Shared.ElvatorPalette)basePalette);
			AnswerBStateManager.GetComponent<AnswerStateManager>().InitPalette((Elvator.UI.Shared.ElvatorPalette)basePalette);
			AnswerCStateManager.GetComponent<AnswerStateManager>().InitPalette((Elvator.UI.Shared.ElvatorPalette)basePalette);

            base.OnAppReskin(basePalette);
		}
		
		/// <summary>
		/// A null or empty background asset clears the image instead of keeping the previous one.
		/// The timer is left hidden, whereas ResetQuestionState shows it.
		/// </summary>
		public void InitForQuiz(Asset gameBackground)
		{
			if(gameBackground != null && gameBackground.HasData() == true)
			{
				SetBackGroundImage(AssetConverter.ToTexture2D(gameBackground));
			}
			else
			{
				SetBackGroundImage(null);
			}
			
			AnswerAStateManager.GetComponent<AnswerStateManager>().Reset();			
			AnswerBStateManager.GetComponent<AnswerStateManager>().Reset();			
			AnswerCStateManager.GetComponent<AnswerStateManager>().Reset();
			
			ShowAnswerButtons(false);

            Spinner.SetActive(false);
            Timer.SetActive(false);
            
            EmptyTimerText();

            ConsiderShowCloseButton();
		}
		
		public void ResetQuestionState()
		{
			AnswerAStateManager.GetComponent<AnswerStateManager>().Reset();			
			AnswerBStateManager.GetComponent<AnswerStateManager>().Reset();			
			AnswerCStateManager.GetComponent<AnswerStateManager>().Reset();
			
			ShowAnswerButtons(false);

            Spinner.SetActive(false);
            Timer.SetActive(true);

            Answer = new QuizAnswerLegacy();
			// Each question starts by allowing a single answer. A caller that wants more choices
			// must raise NumberOfAnswers after this reset.
			NumberOfAnswers = 1;
            EmptyTimerText();
		}
	
		public override void ShowAnswerButtons(bool show)
		{
			AnswerContainer.SetActive(show);
		}
        /// <summary>
        /// Only the UIButton components are toggled; the answer visuals keep their current state.
        /// </summary>
        public override void EnableAnswerButtons(bool enable)
		{
            AnswerAStateManager.GetComponent<UIButton>().enabled = enable;
            AnswerBStateManager.GetComponent<UIButton>().enabled = enable;
            AnswerCStateManager.GetComponent<UIButton>().enabled = enable;
		}
		
		/// <summary>
		/// Going forward, the bar is first snapped with a zero-duration Toggle if its x scale is
		/// not 98. The range is then set from 98 to the screen width minus 48, with the real
		/// duration; for example, a width of 1024 gives a target of 976. Going backward, the bar is
		/// snapped with PlayForward unless its x scale already equals that width. The same range is
		/// then set and Toggled over the duration.
		/// </summary>
		protected override void Tween(float duration, bool forward)
		{
			// Use -48 so there is some offset
			if(forward == true)
			{
				if(FillBarTween.enabled == false)
				{
					FillBarTween.enabled = true;
				}
				
				if(FillBarTween.gameObject.transform.localScale.x != 98f)
				{
					FillBarTween.duration = 0;
					FillBarTween.Toggle();				
				}
				
				FillBarTween.to = Elvator.UI.Master.UIMasterController.Instance.RootViewHolder.fullScreenWidget.width - 48;
				FillBarTween.from = 98;
				FillBarTween.duration = duration;
			}
			else
			{
				if(FillBarTween.gameObject.transform.localScale.x != (Elvator.UI.Master.UIMasterController.Instance.RootViewHolder.fullScreenWidget.width - 48))
				{
					FillBarTween.duration = 0;
					FillBarTween.PlayForward();				
				}
				
				FillBarTween.to = Elvator.UI.Master.UIMasterController.Instance.RootViewHolder.fullScreenWidget.width - 48;
				FillBarTween.from = 98;
				FillBarTween.duration = duration;
				FillBarTween.Toggle();	
			}
		}
		
		protected override void ViewDidShow()
        {
			base.ViewDidShow();
        }
		
		#endregion

		#region private methods
		/// <summary>
		/// Selected and correct gives SELECTED_CORRECT, and selected but wrong gives
		/// SELECTED_INCORRECT. A correct answer the user did not pick still shows as CORRECT; an
		/// unpicked wrong answer shows DEFAULT.
		/// </summary>
		private AnswerStateManager.AnswerState GetAnswerState(bool userSelected, bool answerCorrect)
		{
			if(userSelected == true)
			{
				if(answerCorrect == true)
				{
					return AnswerStateManager.AnswerState.SELECTED_CORRECT;
				}
				else
				{
					return AnswerStateManager.AnswerState.SELECTED_INCORRECT;
				}
			}
			else
			{
				if(answerCorrect == true)
				{
					return AnswerStateManager.AnswerState.CORRECT;
				}
				else
				{
					return AnswerStateManager.AnswerState.DEFAULT;
				}
			}
		}
		
		#endregion
	}
}
