/*
 * Renders the path-following game screen through four phases: intro, countdown, gameplay and
 * outro. Each Show method activates that phase's widgets, hides the rest and resets the
 * invalid-tilt flag. InitForNewPlaySession loads textures, label styles and the error overlay
 * colour for a session and then shows the intro. The two Update methods run per tick. They rotate
 * the tilt root and, during gameplay, set the overlay alpha from the error, but skip both while
 * the tilt is invalid. In that case an invalid-tilt label is shown over the intro background.
 */
using UnityEngine;
using MisaTro.Services;
using JaldaTor.Control;
using Elvator.Business.Domain.Model;

namespace Elvator.UI.Games.PathFollowing
{
	/// <summary>
	/// View controller for the Path Following Game.
	/// </summary>
	public class ViewController : UIViewControllerDynamic, INavBarStackable
	{
		#region Defines

		/// <summary>
		/// Localization key. Its localized text is used as a format string filled with the rounded
		/// score in ShowOutro.
		/// </summary>
		const string defaultScoreText = "#Game_Path_Score";

		#endregion

		#region Public Properties

		public string NavBarTitle
		{
			// The title is empty and the nav bar is hidden on show, so this screen appears without
			// nav bar chrome.
			get { return string.Empty; }
		}

		public UINavStackController NavController
		{
			get;
			set;
		}

		public void OnPush()
		{

		}

		public void OnPop()
		{

		}

		public bool HideNavBarOnShow
		{
			get { return true; }
		}

		#endregion

		#region Private Useful Members

		/// <summary>
		/// Remembers the last tilt state, so the invalid-tilt widgets are toggled only when the
		/// state changes. Every Show method resets it to false along with hiding InvalidTiltLabel,
		/// so the two stay in step.
		/// </summary>
		bool wasLastTiltInvalid = false;

		#endregion

		#region Intro Subview

		[UIOutlet("IntroBG")]
		public UITexture IntroBG { get; set; }

		[UIOutlet("IntroLabel")]
		public UILabel IntroLabel { get; set; }

		#endregion

		#region Countdown / Gameplay Common Subview

		[UIOutlet("CountdownLabel")]
		public UILabel CountdownLabel { get; set; }

		[UIOutlet("TiltRoot")]
		public UIWidget TiltRoot { get; set; }

		[UIOutlet("PlayBG")]
		public UITexture PlayBG { get; set; }

		[UIOutlet("PlayMG")]
		public UITexture PlayMG { get; set; }

		[UIOutlet("PlayFG")]
		public UITexture PlayFG { get; set; }

		#endregion
		
		#region Gameplay Only Subview

		[UIOutlet("ErrorOverlay")]
		public UISprite ErrorOverlay { get; set; }

		[UIOutlet("InvalidTiltLabel")]
		public UILabel InvalidTiltLabel { get; set; }

		#endregion

		#region Outro Subview

		[UIOutlet("OutroLabel")]
		public UILabel OutroLabel { get; set; }

		[UIOutlet("ScoreLabel")]
		public UILabel ScoreLabel { get; set; }

		#endregion

		#region Protected Methods

		protected override void ViewDidShow ()
		{
			
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Call once per session before the phase methods. It overwrites every texture and label
		/// style, so leftovers from the previous session, such as the outro's "Recording saved as:"
		/// text, are replaced.
		/// </summary>
		public void InitForNewPlaySession(Texture2D introBG, Texture2D playBG, Texture2D playMG, Texture2D playFG, ILabel introLabel, ILabel countdownLabel,
		                                  ILabel invalidTiltLabel, ILabel outroLabel, Elvator.Business.Domain.Model.Color errorOverlayColor)
		{
			//Return camera to origin.
			ViewInstafab.View.transform.localPosition = Vector3.zero;

			//Set textures.
			IntroBG.mainTexture = introBG;
			PlayBG.mainTexture = playBG;
			PlayMG.mainTexture = playMG;
			PlayFG.mainTexture = playFG;
			
			// The RGB comes from the model colour, then alpha is forced to zero so the overlay
			// starts invisible until UpdateGameplayView sets it.
			ErrorOverlay.color = errorOverlayColor.ToUnityEngineColor();
			ErrorOverlay.color = new UnityEngine.Color( ErrorOverlay.color.r, ErrorOverlay.color.g, ErrorOverlay.color.b, 0.0f );
			
			//Set labels.
			FillLabel( IntroLabel, introLabel );
			FillLabel( CountdownLabel, countdownLabel );
			FillLabel( InvalidTiltLabel, invalidTiltLabel );
			FillLabel( OutroLabel, outroLabel );
			// The score label borrows the outro label's font size and colour, and its text is
			// cleared until ShowOutro fills it.
			FillLabel( ScoreLabel, outroLabel );
			ScoreLabel.text = string.Empty;
			
			//Show intro.
			ShowIntro();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Copies text, font size and colour from the model label onto the widget.
		/// </summary>
		private void FillLabel( UILabel uiLabel, ILabel modelLabel )
		{
			uiLabel.text = modelLabel.Text;
			uiLabel.fontSize = modelLabel.FontSize;
			uiLabel.color = modelLabel.TextColor.ToUnityEngineColor();
		}

		/// <summary>
		/// Skips the update entirely while the tilt is invalid, leaving the countdown text and
		/// rotation frozen.
		/// </summary>
		public void UpdateCountdownView( float angle, bool isInvalidTilt, float timeRemaining)
		{
			if ( CheckTiltValidity( isInvalidTilt ) )
			{
				return;
			}

			// The seconds are rounded up, so the label reads 3 at 2.3 seconds remaining and
			// reaches 0 only at zero.
			int countdownTimer = Mathf.CeilToInt(timeRemaining);

			//Set time remaining string.
			CountdownLabel.text = countdownTimer.ToString();
			
			//Set tilt angle.
			this.Tilt( angle );
		}

		/// <summary>
		/// Like the countdown update, this does nothing while the tilt is invalid. Otherwise it
		/// rotates the tilt root and sets the error overlay's alpha directly to the error value.
		/// </summary>
		public void UpdateGameplayView( float error, float angle, bool isInvalidTilt, int tick )
		{
			if ( CheckTiltValidity( isInvalidTilt ) )
			{
				return;
			}
			
			//Set tilt angle.
			this.Tilt( angle );
			
			//Set Overlay
			ErrorOverlay.alpha = error;
		}

		/// <summary>
		/// Returns true when the current tilt is invalid, telling the caller to skip its update.
		/// Widgets change only on a transition, for example valid to invalid shows the label and
		/// background once, not on every tick.
		/// </summary>
		private bool CheckTiltValidity( bool isInvalidTilt )
		{
			//Determine validity of tilt and display info.
			if ( isInvalidTilt != wasLastTiltInvalid )
			{
				if ( isInvalidTilt )
				{
					//Invalid Tilt.
					InvalidTiltLabel.gameObject.SetActive( true );
					// The intro background is reused as a backdrop behind the invalid-tilt
					// message, covering the play layers.
					IntroBG.gameObject.SetActive( true );
				}
				else
				{
					//Valid Tilt.
					InvalidTiltLabel.gameObject.SetActive( false );
					IntroBG.gameObject.SetActive( false );
				}
			}
			
			wasLastTiltInvalid = isInvalidTilt;

			return isInvalidTilt;
		}

		private void Tilt( float angle )
		{
			// The tilt is applied as a rotation about the z axis only, with the angle in degrees.
			TiltRoot.transform.localEulerAngles = new Vector3( 0, 0, angle );
		}

		/// <summary>
		/// Only the intro background and label stay visible.
		/// </summary>
		public void ShowIntro()
		{
			//Show
			IntroBG.gameObject.SetActive( true );
			IntroLabel.gameObject.SetActive( true );

			//Hide
			CountdownLabel.gameObject.SetActive( false );
			TiltRoot.gameObject.SetActive( false );
			PlayBG.gameObject.SetActive( false );
			PlayMG.gameObject.SetActive( false );
			PlayFG.gameObject.SetActive( false );
			ErrorOverlay.gameObject.SetActive( false );
			InvalidTiltLabel.gameObject.SetActive( false );
			wasLastTiltInvalid = false;
			OutroLabel.gameObject.SetActive( false );
			ScoreLabel.gameObject.SetActive( false );
		}

		public void ShowCountdown()
		{
			//Show
			CountdownLabel.gameObject.SetActive( true );
			TiltRoot.gameObject.SetActive( true );
			PlayBG.gameObject.SetActive( true );
			PlayMG.gameObject.SetActive( true );
			PlayFG.gameObject.SetActive( true );
			
			//Hide
			IntroBG.gameObject.SetActive( false );
			IntroLabel.gameObject.SetActive( false );
			ErrorOverlay.gameObject.SetActive( false );
			InvalidTiltLabel.gameObject.SetActive( false );
			wasLastTiltInvalid = false;
			OutroLabel.gameObject.SetActive( false );
			ScoreLabel.gameObject.SetActive( false );
		}

		public void ShowGameplay()
		{
			//Show
			TiltRoot.gameObject.SetActive( true );
			PlayBG.gameObject.SetActive( true );
			PlayMG.gameObject.SetActive( true );
			PlayFG.gameObject.SetActive( true );
			// The error overlay is shown only in gameplay, not during the countdown.
			ErrorOverlay.gameObject.SetActive( true );

			//Hide
			IntroBG.gameObject.SetActive( false );
			IntroLabel.gameObject.SetActive( false );
			CountdownLabel.gameObject.SetActive( false );
			InvalidTiltLabel.gameObject.SetActive( false );
			wasLastTiltInvalid = false;
			OutroLabel.gameObject.SetActive( false );
			ScoreLabel.gameObject.SetActive( false );
		}

		/// <summary>
		/// A non-empty filename switches the outro to recording mode. Otherwise the localized score
		/// text is shown.
		/// </summary>
		public void ShowOutro( float score, string filename )
		{
			//Show
			IntroBG.gameObject.SetActive( true );
			OutroLabel.gameObject.SetActive( true );
			ScoreLabel.gameObject.SetActive( true );
			
			//Hide
			IntroLabel.gameObject.SetActive( false );
			CountdownLabel.gameObject.SetActive( false );
			TiltRoot.gameObject.SetActive( false );
			PlayBG.gameObject.SetActive( false );
			PlayMG.gameObject.SetActive( false );
			PlayFG.gameObject.SetActive( false );
			ErrorOverlay.gameObject.SetActive( false );
			InvalidTiltLabel.gameObject.SetActive( false );
			wasLastTiltInvalid = false;

			if ( !string.IsNullOrEmpty( filename ) )
			{
				// This overwrites the outro text set by InitForNewPlaySession. It holds until the
				// next session's init refills it.
				OutroLabel.text = "Recording saved as:";
				ScoreLabel.text = filename;
			}
			else
			{
				// The score is rounded to a whole number before formatting, for example 87.6
				// becomes "88".
				ScoreLabel.text = string.Format( LocalizationCenter.Localize( defaultScoreText ), Mathf.Round( score ).ToString() );
			}
		}

		#endregion
	}
}
