/*
 * Runs one game at a time. BeginFlow asks the core controller for the next on-demand game while a
 * spinner shows. Each of the four game notifications may arrive on any thread and is handed to the
 * UI thread. A game command picks the campaign's question flow and starts it, and question
 * commands go to that flow. A result for the running game shows the final score and ends the flow,
 * while a failure stops the flow and shows a popup.
 */
using System;

using JaldaTor.Control;
using JaldaTor.Control.Flow;
using MisaTro.Services;

using Elvator.Services;
using Elvator.UI.Master;

using TaldeVex.Core.Controller;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;

namespace Elvator.UI.Quiz
{
	/// <summary>
	/// The quiz (Lib.QuizFlow): begins the next on-demand game when a content asks for it
	/// (UIMasterController.GoToGame), and plays whatever game the game flow controllers start: the
	/// GameCommand picks the legacy or flexible question flow, each question command is handed to
	/// it, and the GameResultCommand ends the game on the quiz screen.
	/// </summary>
	public class QuizFlowController : UIFlowController
	{
		/// <summary>
		/// This is non-null from StartGame until EndGame. It gates BeginFlow and is used to filter
		/// results by game instance id.
		/// </summary>
		GameCommand _game;
		/// <summary>
		/// This is kept after EndGame, so a later StartGame can still stop the previous flow's
		/// coroutines.
		/// </summary>
		QuestionFlowController _questions;

		public bool IsGameRunning { get { return _game != null; } }

		#region UIController
		public override void Init()
		{
			// Each observer added here is removed in OnDestroy, using the same handler and
			// notification type pair.
			NotificationCenter.AddObserver(OnGameCommandReceived, typeof(ElvatorNotification.GameCommandReceived));
			NotificationCenter.AddObserver(OnQuestionCommandReceived, typeof(ElvatorNotification.QuestionCommandReceived));
			NotificationCenter.AddObserver(OnGameResultCommandReceived, typeof(ElvatorNotification.GameResultCommandReceived));
			NotificationCenter.AddObserver(OnGameFailed, typeof(ElvatorNotification.GameFailed));
		}

		protected override void OnDestroy()
		{
			NotificationCenter.RemoveObserver(OnGameCommandReceived, typeof(ElvatorNotification.GameCommandReceived));
			NotificationCenter.RemoveObserver(OnQuestionCommandReceived, typeof(ElvatorNotification.QuestionCommandReceived));
			NotificationCenter.RemoveObserver(OnGameResultCommandReceived, typeof(ElvatorNotification.GameResultCommandReceived));
			NotificationCenter.RemoveObserver(OnGameFailed, typeof(ElvatorNotification.GameFailed));
		}
		#endregion

		#region UIFlowController
		public override void BeginFlow()
		{
			BeginFlow(null);
		}

		public override void BeginFlow(UIViewController last)
		{
			// A request made while a game runs is dropped, not queued.
			if (IsGameRunning)
			{
				Debug.LogInfo(this, "A game is already running");
				return;
			}
			UIMasterController.Instance.ShowSpinner();
			// Nothing comes back from this call. The spinner stays up until StartGame or
			// OnGameFailed hides it.
			ControllerRepository.GetCoreControllerInstance().GetNextGame(null, GameCategory.ElvatorOndemand);
		}
		#endregion

		#region Notifications (any thread)
		void OnGameCommandReceived(Notification notification)
		{
			GameCommand game = ((ElvatorNotification.GameCommandReceived)notification).gameCommand;
			// The command is read on the notifying thread, and only the view work is marshalled to
			// the UI thread.
			OnUIThread("QuizStartGame", () => StartGame(game));
		}

		void OnQuestionCommandReceived(Notification notification)
		{
			BaseQuestionCommand question = ((ElvatorNotification.QuestionCommandReceived)notification).questionCommand;
			OnUIThread("QuizAddQuestion", () => {
				// Questions that arrive before any game has started have no flow and are dropped.
				if (_questions != null) _questions.AddQuestion(question);
			});
		}

		void OnGameResultCommandReceived(Notification notification)
		{
			GameResultCommand result = ((ElvatorNotification.GameResultCommandReceived)notification).gameResultCommand;
			OnUIThread("QuizGameResult", () => {
				// Results for a game other than the running one, or results that arrive after the
				// game has ended, are ignored.
				if (_game == null || !_game.GameInstanceId.Equals(result.GameInstanceId)) return;
				_questions.ShowResult(result);
				EndGame();
			});
		}

		void OnGameFailed(Notification notification)
		{
			string message = ((ElvatorNotification.GameFailed)notification).message;
			OnUIThread("QuizGameFailed", () => {
				UIMasterController.Instance.HideSpinner();
				// This runs even if no game was ever started. Either way the running game is
				// cleared and the popup shows.
				if (_questions != null) _questions.StopGame();
				EndGame();
				UIMasterController.Instance.ShowPopup("#QuizGameFailedTitle", "#QuizGameFailedBody");
				Debug.LogWarning(this, "Game failed: " + message);
			});
		}
		#endregion

		void StartGame(GameCommand game)
		{
			UIMasterController.Instance.HideSpinner();
			// A game that arrives while another is playing replaces it. The old flow's coroutines
			// are stopped before the new flow starts.
			if (_questions != null) _questions.StopGame();
			_game = game;
			Campaign campaign = ControllerRepository.GetCampaignsControllerInstance().GetCampaignForGameId(game.GameInstanceId.GameId);
			UIControllerLibrary library = UIMasterController.Instance.Library;
			// Without a campaign, or with FlexibleLayout off, the legacy flow plays the game. With
			// no campaign, scoring falls back to TOTAL_TIME_LEFT_INMILLIS.
			_questions = (QuestionFlowController)(campaign != null && campaign.FlexibleLayout ? library.QuestionFlowFlexible : library.QuestionFlowLegacy).Controller;
			_questions.StartGame(game, campaign != null ? campaign.ScoringFormat : ScoreFormat.TOTAL_TIME_LEFT_INMILLIS);
		}

		void EndGame()
		{
			_game = null;
			// OnFlowDone receives the quiz screen of the flow that played the game. It is not
			// called if no flow was ever set.
			if (OnFlowDone != null && _questions != null) OnFlowDone(_questions.View);
		}

		static void OnUIThread(string name, Action action)
		{
			ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction(name, action), false);
		}
	}
}
