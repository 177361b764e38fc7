/*
 * Runs a timed tap-and-hold rhythm game as a state machine stepped in Update. A countdown is
 * followed by gameDuration seconds of play, in which single touches are scored against
 * referencePatternData. After a short end pause, the results view gets the score and the
 * reference's perfectScore. A recording mode captures touch or Space presses into
 * patternRecordingData, which the debug OnGUI menu can save and make the new reference. Initialise
 * must build the three data objects before Update, OnGUI or StartGame touch them; Start does this,
 * then loads reference recording 1.
 */
using UnityEngine;


using JaldaTor.Control;

using Elvator.UI.Master;

using Elvator.UI;
using Elvator.UI.Shared;

namespace Elvator.UI.Game.ButtonPatterns
{
	public class ButtonPatternsGameFlowController : UIViewControllerDynamic
	{
		public enum eButtonPatternsState
		{
			/// <summary>
			/// PFGFC_COUNT counts the states and is not handled by either switch.
			/// </summary>
			PFGFC_OFF,
			PFGFC_MAIN_COUNTDOWN,
			PFGFC_MAIN,
			PFGFC_ENDED,
			PFGFC_RESULT,
			PFGFC_RECORDING_COUNTDOWN,
			PFGFC_RECORDING,
			PFGFC_COUNT
		}
		public eButtonPatternsState state;
		/// <summary>
		/// Reset to 0 by SetState and advanced in Update. Play and recording times are therefore
		/// measured from when the current state began.
		/// </summary>
		public float stateTime;

		/// <summary>
		/// Seconds from triggerTime to the end of either countdown.
		/// </summary>
		float flowCountdown = 4.3f;

		float gameDuration = 30.0f;

		float gameEndTime = 3.0f;

		/// <summary>
		/// Moment the countdown is measured from; set by TriggetStart, by the menu's RECORD button,
		/// and on each menu draw while START can be shown.
		/// </summary>
		float triggerTime;

		float scoreTotal = 0;

		public bool recMode = false;

		public const float MAX_TAP_TIME= 0.5f;

		float deadzone = 0.05f;
		float rampTime = 0.3f;
		public float hitScore = 10.0f;
		public float missScore = -5.0f;
		float heldScorePerSecond = 10.0f;

		public float startTime = 0.0f;

		/// <summary>
		/// Debug text rebuilt by ProcessButtons and drawn at the bottom of the OnGUI menu.
		/// </summary>
		public static string errStr;

		/// <summary>
		/// Only ever cleared here; scoring uses referencePatternData instead.
		/// </summary>
		private ButtonPatternsData patternData;
		private ButtonPatternsData referencePatternData;
		/// <summary>
		/// Receives presses during recording; it is swapped into referencePatternData when SAVE1 is
		/// pressed.
		/// </summary>
		private ButtonPatternsData patternRecordingData;

		private bool showMenu = false;

		private float recPressedTime = 0.0f;
		private float downTime = 0.0f;

		public const float DEMO_AUDIO_START_DELAY = 3.0f;
			
		public const float SCORE_TICKS_PER_SECOND = 2.0f;

		void Awake()
		{
			// The object starts inactive, so Update and OnGUI do nothing until something activates
			// it.
			this.gameObject.SetActive(false);
		}

		void Start()
		{
			// These values replace the field defaults: 100 per hit, 100 per held second and -50
			// per miss.
			Initialise(0.05f, 0.3f, 100.0f, 100, -50.0f);

			// Loading also runs CalculateScores, so the results view has a perfectScore to compare
			// against.
			referencePatternData.LoadRecording(1);
		}

		public void Initialise(float newDeadzone, float newRampTime, float newHitScore, float newHeldScorePerSecond, float newMissScore)
		{
			deadzone = newDeadzone;
			rampTime = newRampTime;
			hitScore = newHitScore;
			heldScorePerSecond = newHeldScorePerSecond;
			missScore = newMissScore;

			// Three separate objects share the same settings, so clearing or resetting one leaves
			// the others untouched.
			patternData = new ButtonPatternsData(deadzone, rampTime, hitScore, heldScorePerSecond, missScore);
			referencePatternData = new ButtonPatternsData(deadzone, rampTime, hitScore, heldScorePerSecond, missScore);
			patternRecordingData = new ButtonPatternsData(deadzone, rampTime, hitScore, heldScorePerSecond, missScore);
		}

		public void TriggetStart()
		{
			// Recording the trigger moment here lets SetState compute the remaining countdown as
			// triggerTime + flowCountdown - now.
			triggerTime = Time.time;

			StartGame();
		}
	
		// Update is called once per frame
		void Update()
		{
			// Added before the switch, so a state set during this frame starts counting from the
			// next frame.
			stateTime += Time.deltaTime;

			switch(state)
			{
				case eButtonPatternsState.PFGFC_MAIN_COUNTDOWN:
				{
					(Elvator.UI.Master.UIControllerLibrary.Instance.ButtonPatternsGame.Controller as ButtonPatternsGameViewController).SetView(scoreTotal);

					// startTime is the absolute end of the countdown, stored by SetCountdown.
					if (Time.time >= startTime)
					{
						SetState(eButtonPatternsState.PFGFC_MAIN);
					}
				}
				break;
		
				case eButtonPatternsState.PFGFC_MAIN:
				{
					if(stateTime >= gameDuration)
					{
						SetState(eButtonPatternsState.PFGFC_ENDED);
					}
					else
					{
						ProcessButtons();
					}
				}
				break;
		
				case eButtonPatternsState.PFGFC_ENDED:
				{
					if (stateTime >= gameEndTime)
					{
						SetState(eButtonPatternsState.PFGFC_RESULT);
					}
				}
				break;
		
				case eButtonPatternsState.PFGFC_RESULT:
				{
				}
				break;
		
				case eButtonPatternsState.PFGFC_RECORDING_COUNTDOWN:
				{
					if (Time.time >= startTime)
					{
						SetState(eButtonPatternsState.PFGFC_RECORDING);
					}
				}
				break;
		
				case eButtonPatternsState.PFGFC_RECORDING:
				{
					// Recording stops after the same gameDuration as play and returns to OFF,
					// leaving the recorded patterns in patternRecordingData.
					if(stateTime >= gameDuration)
					{
						SetState(eButtonPatternsState.PFGFC_OFF);
					}
					else
					{
						RecordButtons();
					}
				}
				break;
		
				case eButtonPatternsState.PFGFC_OFF:
				{
				}
				break;
			}

			

			// Toggles the menu when a second finger touches down while exactly two touches are
			// active, or when P is pressed.
			if ((Input.touchCount == 2 && 
				Input.GetTouch(Input.touchCount - 1).phase == TouchPhase.Began) || Input.GetKeyDown(KeyCode.P))
			{
				showMenu = !showMenu;
			}
		}

		void ProcessButtons()
		{
			// -2 means no press or release was scored this frame, -1 a miss, and 0 or more the
			// ramp value of a hit.
			float resultScore = -2.0f;
			bool heldActive = false;

			// Only exactly one touch counts; moved or stationary phases are treated as holding.
			if (Input.touchCount == 1)
			{
				if (Input.GetTouch(Input.touchCount - 1).phase == TouchPhase.Began)
				{
					resultScore = DownPressScore();
				}
				else if (Input.GetTouch(Input.touchCount - 1).phase == TouchPhase.Ended)
				{
					resultScore = ReleaseScore();

				}
				else
				{
					heldActive = true;
				}
			}

			if(heldActive)
			{
				HeldScoreUpdate();
			}

			errStr = "err: " + resultScore + "  Held: " + heldActive;

			// Hits show their value, misses show 0, and frames with no scored event only pass on
			// the holding flag.
			if(resultScore >= 0)
			{
				(Elvator.UI.Master.UIControllerLibrary.Instance.ButtonPatternsGame.Controller as ButtonPatternsGameViewController).SetView(scoreTotal, true, resultScore);
			}
			else if (resultScore == -1)
			{
				(Elvator.UI.Master.UIControllerLibrary.Instance.ButtonPatternsGame.Controller as ButtonPatternsGameViewController).SetView(scoreTotal, true, 0);
			}
			else
			{
				(Elvator.UI.Master.UIControllerLibrary.Instance.ButtonPatternsGame.Controller as ButtonPatternsGameViewController).SetView(scoreTotal, heldActive);
			}
		}

		/// <summary>
		/// Touch and Space both record; a press stores the current stateTime and a release adds a
		/// window from it to now. Example: a press at 2.1 and release at 2.3 add a 0.2 s window,
		/// which IsHeld treats as a tap.
		/// </summary>
		void RecordButtons()
		{
			if (Input.touchCount == 1)
			{
				if (Input.GetTouch(Input.touchCount - 1).phase == TouchPhase.Began)
				{
					recPressedTime = stateTime;
				}
				else if (Input.GetTouch(Input.touchCount - 1).phase == TouchPhase.Ended)
				{
					patternRecordingData.Add(recPressedTime, stateTime);
					recPressedTime = 0.0f;
				}
			}

			if (Input.GetKeyDown(KeyCode.Space))
			{
				recPressedTime = stateTime;
			}
			else if (Input.GetKeyUp(KeyCode.Space))
			{
				patternRecordingData.Add(recPressedTime, stateTime);
				recPressedTime = 0.0f;
			}
		}

		/// <summary>
		/// ExtractValue moves refPatternIndex to the nearest window first, so the used check
		/// applies to that window. A press on a used window scores as a miss. Example: a press 0.15
		/// s into a 0.3 s ramp gives 0.5, which adds 50 with hitScore 100. A press outside every
		/// window adds missScore.
		/// </summary>
		float DownPressScore()
		{
			float score = referencePatternData.ExtractValue(stateTime);

			if (referencePatternData.IsUsed(referencePatternData.refPatternIndex))
			{
				score = -1;
			}

			if (score > 0)
			{
				// Only a positive score consumes the window; a value of exactly 0 leaves it free.
				referencePatternData.SetUsed(referencePatternData.refPatternIndex);
			}

			if (score >= 0)
			{
				scoreTotal += (score * hitScore);
			}
			else
			{
				scoreTotal += missScore;
			}
			
			// Restarts the hold timer that HeldScoreUpdate counts from.
			downTime = 0.0f;
			
			return score;
		}

		/// <summary>
		/// A release scores only when the nearest window lasts 0.5 s or more and is not yet used. A
		/// press that scored above 0 on that window has already marked it used, so such a release
		/// returns -2.
		/// </summary>
		float ReleaseScore()
		{
			float score = referencePatternData.ExtractValue(stateTime);

			if (referencePatternData.IsCurrentIndexHeld())
			{
				if (referencePatternData.IsUsed(referencePatternData.refPatternIndex))
				{
					return -2.0f;
				}
				else
				{
					scoreTotal += (score * hitScore);

					return score;
				}
					
			}

			return -2.0f;
		}

		/// <summary>
		/// Hold time accumulates only while the time lies in a window's flat middle. A tick is
		/// added each time downTime crosses a multiple of 1 / SCORE_TICKS_PER_SECOND. Example:
		/// downTime going from 0.45 to 0.52 moves the tick count from 0 to 1, which adds 100 / 2 =
		/// 50. That gives 100 per second held.
		/// </summary>
		void HeldScoreUpdate()
		{
			float prevDownTime = downTime;

			float value = referencePatternData.ExtractValue(stateTime);

			if (value >= 1)
			{
				downTime += Time.deltaTime;

				if (referencePatternData.IsCurrentIndexHeld())
				{
					if ((int)(prevDownTime * SCORE_TICKS_PER_SECOND) != (int)(downTime * SCORE_TICKS_PER_SECOND))
					{
						scoreTotal += heldScorePerSecond / SCORE_TICKS_PER_SECOND;
					}
				}
			}
		}

		public void StartGame()
		{
			// Recording mode also opens the debug menu, so its countdown and timer are visible.
			if(recMode)
			{
				showMenu = true;

				StartRecording();
			}
			else
			{
				//Set state to MAIN_COUNTDOWN
				SetState (eButtonPatternsState.PFGFC_MAIN_COUNTDOWN);
			}


			// The score and used flags are reset after the state change, but only Update scores
			// input, so nothing is counted before this.
			scoreTotal = 0;

			referencePatternData.Reset();


		}
	
		/// <summary>
		/// Clears stateTime and runs the entry action for the new state.
		/// </summary>
		void SetState(eButtonPatternsState newState)
		{
			state = newState;
			stateTime = 0.0f;

			switch(state)
			{
				case eButtonPatternsState.PFGFC_MAIN_COUNTDOWN:
				{	
					// Example: triggered at 10.0 and entered at 10.0, this gives 4.3 s; entering
					// later shortens it by the delay.
					float duration = (triggerTime + flowCountdown) - Time.time;

					SetCountdown(duration);
				}
				break;
		
				case eButtonPatternsState.PFGFC_MAIN:
				{
				}
				break;
		
				case eButtonPatternsState.PFGFC_ENDED:
				{

					(Elvator.UI.Master.UIControllerLibrary.Instance.ButtonPatternsGame.Controller as ButtonPatternsGameViewController).SetView(scoreTotal, false, 0);
					(Elvator.UI.Master.UIControllerLibrary.Instance.ButtonPatternsGame.Controller as ButtonPatternsGameViewController).ShowFinish();
				}
				break;
		
				case eButtonPatternsState.PFGFC_RESULT:
				{
					(Elvator.UI.Master.UIControllerLibrary.Instance.ButtonPatternsGame.Controller as ButtonPatternsGameViewController).ShowResults(scoreTotal, referencePatternData.perfectScore);
				}
				break;
		
				case eButtonPatternsState.PFGFC_RECORDING_COUNTDOWN:
				{
					float duration = (triggerTime + flowCountdown) - Time.time;

					SetCountdown(duration);
				}
				break;
			}
		}

		/// <summary>
		/// Sets the countdown
		/// </summary>
		/// <param name="duration">Duration.</param>
		public void SetCountdown(float duration)
		{
			// Update compares Time.time with this absolute time to leave either countdown state.
			startTime = Time.time + duration;
			(Elvator.UI.Master.UIControllerLibrary.Instance.ButtonPatternsGame.Controller as ButtonPatternsGameViewController).SetCountdown(duration);
		}

		/// <summary>
		/// Clears earlier recordings and resets the score before starting the recording countdown.
		/// </summary>
		void StartRecording()
		{
			patternData.Clear();
			patternRecordingData.Clear();

			scoreTotal = 0;

			referencePatternData.Reset();
			
			SetState(eButtonPatternsState.PFGFC_RECORDING_COUNTDOWN);
		}

		public void OnGUI()
		{
			float screen_scale;
			Vector3 scale;

			if(showMenu)
			{

				// Scales the GUI so that a 420-unit-wide layout fills the screen; for example, an
				// 840-pixel-wide screen gives a scale of 2.
				screen_scale = (float)(Screen.width) / (float)420;
				scale = new Vector3 (screen_scale, screen_scale, 1.0f);

				// The previous matrix is restored at the end so other GUI drawing is not scaled.
				Matrix4x4 oldGUIMatrix = GUI.matrix;
				Matrix4x4 translateMat = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
				GUI.matrix = translateMat;

				switch (state)
				{
					case eButtonPatternsState.PFGFC_RECORDING_COUNTDOWN:
					{	
						GUILayout.Button("    RECORDING IN: " + (startTime - Time.time));
					}
					break;
		
					case eButtonPatternsState.PFGFC_RECORDING:
					{	
						string time = string.Format("{0:000.00} / {1:000.}", stateTime , gameDuration);
						GUILayout.Button("*** RECORDING: " + time);
					}
					break;
		
					case eButtonPatternsState.PFGFC_MAIN_COUNTDOWN:
					{	
						GUILayout.Button("    GET READY: " + (startTime - Time.time));
					}
					break;
		
					case eButtonPatternsState.PFGFC_MAIN:
					{	
						string time = string.Format("{0:000.00} / {1:000.}", stateTime , gameDuration);
						GUILayout.Button("RACING: " + time);
					}
					break;
		
					// Covers OFF, ENDED and RESULT, where the menu offers record, save, start and
					// back.
					default:
					{
						if(GUILayout.Button("RECORD"))
						{
							triggerTime = Time.time;

							StartRecording();
						}

						if(patternRecordingData.data.Count > 0)
						{
							if(GUILayout.Button("\nSAVE1\n"))
							{
								// Writes the recording to ButtonPatterns1.txt, makes it the
								// reference, and gives recording a fresh empty object.
								patternRecordingData.SaveRecording(1);

								referencePatternData = patternRecordingData;
								patternRecordingData = new ButtonPatternsData(deadzone, rampTime, hitScore, heldScorePerSecond, missScore);
							}
						}

						if (referencePatternData.data.Count > 0)
						{
							// Refreshed on every menu draw, so a START click counts its countdown
							// from the moment of the click.
							triggerTime = Time.time;

							if (GUILayout.Button("START"))
							{
								StartGame();
							}
						
						}

						if (GUILayout.Button("BACK"))
						{
							(Elvator.UI.Master.UIControllerLibrary.Instance.ButtonPatternsGame.Controller as ButtonPatternsGameViewController).ContinuePressed();
						}
					}
					break;
				}

				// Shows the last press or release result and holding state from ProcessButtons in
				// every menu state.
				GUILayout.Button(errStr);

				GUI.matrix = oldGUIMatrix;
			}
		}
	}
}
