/*
 * Previews the flexible quiz screen from mock data, run as a coroutine. It loads a GameFormatting
 * from a JSON text file, hides the navigation bar, sets the quiz defaults and shows the view. It
 * then prepares question sequence number 0 and, after half a second, shows the timer bar and
 * answer buttons. gameFormatting must be loaded before any question lookup.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Elvator.Business.Domain.Model.Game;
using Elvator.UI.Quiz;
using Elvator.UI.Master;

using Navigation = Elvator.UI.NavBar.NavBarViewController;

using MisaTro.Services;
using MisaTro.Utilities;
using Debug = MisaTro.Services.Debug;
using JSONObject = System.Collections.Generic.Dictionary<string, object>;

namespace Elvator.UI.Test
{
	public class FlexibleQuizTest : MonoBehaviour
	{
		private QuizViewControllerFlexible		quizViewController;
		
		private IGameFormatting					gameFormatting;
	
		public IEnumerator ShowFlexibleQuiz()
		{
			quizViewController = (QuizViewControllerFlexible)UIControllerLibrary.Instance.QuizViewFlexible.Controller;
			
			// Only a null controller is caught here; a controller of another type fails earlier,
			// at the cast.
			if (quizViewController == null) {
				throw new InvalidOperationException("SetGameStart: failed, quizFlexibleViewController is null.");
			}
			
			// Must come before GetFormattingForQuestionNumber, which throws while gameFormatting
			// is null.
			gameFormatting = GetMockFromSerializedData();
			
			UIControllerLibrary library = UIMasterController.Instance.Library;
			Navigation nav = (Navigation)library.NavBar.Controller;
			nav.HideView();
			
			// Setup general info for quiz
			quizViewController.SetQuizDefaults(null, gameFormatting);
			
			quizViewController.ShowView();
			
			// Init the quiz for the questions
			quizViewController.InitForQuiz();
			
			SetQuizInfoText("#GameWelcome");
			
			quizViewController.InitForQuestion(GetFormattingForQuestionNumber(0));
			yield return new WaitForSeconds(0.5f);
			quizViewController.ShowTimerBar(true);
			quizViewController.ShowAnswerButtons(true);
		}
		

		
		private GameFormatting GetMockFromSerializedData ()
		{
			// The file is read synchronously from under Application.dataPath; a missing file
			// throws here.
			var inputJSONString = File.ReadAllText(Application.dataPath + "/Elvator/UI/Test/mockGameFormatting.txt");
			
			// The as cast yields null when the top-level JSON value is not an object.
			JSONObject dict = MiniJson.Deserialize(inputJSONString) as JSONObject;
			
			Debug.LogWarning("CONVERTED DICT = " + Debug.BuildStringForObject(dict), Debug.LogTag.Untagged);
			
			return (GameFormatting)TypeStrengthener.Convert(dict, typeof(GameFormatting));
			
		}
	
		protected void SetQuizInfoText(string text) 
		{
			// An empty key is skipped and leaves the current info text unchanged.
			if (!String.IsNullOrEmpty(text)) {
				quizViewController.SetQuizInfoText(LocalizationCenter.Localize(text));
			}
		}
		
		private IQuestionFormatting GetFormattingForQuestionNumber(int questionSequenceNumber)
		{
			if (gameFormatting == null) {
				throw new InvalidOperationException();
			} else {
				// A linear search in which the first matching sequence number wins.
				foreach (QuestionFormatting qFormatting in gameFormatting.IQuestionFormattings) {
					if (qFormatting.QuestionSequenceNumber == questionSequenceNumber) {
						return qFormatting;
					}
				}
			}
			
			// Reached when no question has the requested sequence number.
			throw new KeyNotFoundException();
		}
	}
}
