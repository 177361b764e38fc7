/*
 * Runs the path-following tilt game from its trigger notification to its completion notification.
 * The trigger handler claims a single running slot under a lock, then loads the definition's
 * assets and track for NORMAL or a saved file for PLAYBACK. It marshals StartGame to the UI
 * thread, which pushes the game view and creates the Engine. Unity's Update feeds the engine each
 * frame's time and accelerometer reading, and the engine calls back through the IEngineDelegate
 * methods to drive the view. GameCompleted drops the engine, clears any record request, pops the
 * view if it is on top, frees the slot and posts the score.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using UnityEngine;

using MisaTro;
using MisaTro.Model;
using MisaTro.Services;
using JaldaTor.Control;
using Elvator.Services;
using Elvator.UI.Master;
using Elvator.UI.NavBar;
using Elvator.Business.Domain.Model;
using Elvator.Business.Domain.Model.PathFollowingGame;
using TaldeVex.Core.Controller;
using Debug = MisaTro.Services.Debug;

namespace Elvator.UI.Games.PathFollowing
{
	/// <summary>
	/// Flow of the path-following (tilt) game (Lib.PathFollowingGameFlow): a triggered game
	/// (ElvatorNotification.PathFollowingGameWasTriggered) gets its assets and track, its view
	/// (Lib.PathFollowingGame) is pushed, and an Engine runs it each frame on the phone's tilt
	/// (Input.acceleration), reporting its segments and ticks here (IEngineDelegate) for the view.
	/// The test menu's record request (PrepForRecord / CancelRecord) makes the next game a recording,
	/// saved in DiskSaveFileDirectory; a PLAYBACK game plays a saved track.
	/// </summary>
	public class FlowController : UIController, IEngineDelegate
	{
		/// <summary>
		/// Set only from StartGame until GameCompleted; Update drives a game only while it is set.
		/// </summary>
		Engine engine;
		/// <summary>
		/// Taken from the trigger notification and handed back unchanged in the completion
		/// notification.
		/// </summary>
		object context;

		public static string DiskSaveFileDirectory
		{
			// Recordings are written here by SwitchToOutroSegment, which creates the directory
			// before each write.
			get { return Application.persistentDataPath + "/PathFollowing"; }
		}

		/// <summary>The definition the test menu plays disk tracks and records with: texts and timings, no images.</summary>
		public static IPathFollowingGameDef GetDefaultGameDefinition()
		{
			Elvator.Business.Domain.Model.Color white = new Elvator.Business.Domain.Model.Color(1f, 1f, 1f, 1f);
			// With these values a tick within 2 degrees of the track scores fully, and one at 16
			// degrees scores half, since its error is (16 - 2) / (30 - 2) = 0.5. A perfect second
			// is worth 10 points.
			return new PathFollowingGameDef
			{
				IntroLabel = new Label("", 40, white), IntroDuration = 2000,
				CountdownLabel = new Label("", 60, white), CountdownDuration = 3000,
				PlayOverlayColor = new Elvator.Business.Domain.Model.Color(0f, 0f, 0f, 0.5f),
				PlayScoreFactor = 10f, PlayMinError = 2f, PlayMaxError = 30f, PlayVibrationThreshold = 20f,
				InvalidTiltLabel = new Label("", 40, white),
				OutroLabel = new Label("", 40, white), OutroDuration = 2000
			};
		}

		/// <summary>
		/// Set under the lock when a trigger is accepted, and cleared in GameCompleted or when
		/// preparation throws. A trigger arriving in between is only logged and dropped.
		/// </summary>
		public bool IsGameRunning { get; private set; }
		/// <summary>
		/// Above zero, the next triggered game becomes a RECORD game of this many seconds, whatever
		/// mode the trigger asked for. GameCompleted resets it through CancelRecord.
		/// </summary>
		public int RecordDuration { get; private set; }
		/// <summary>
		/// The file name only, relative to DiskSaveFileDirectory, of the latest recording.
		/// </summary>
		public string LastRecordingFile { get; private set; }

		ViewController View
		{
			// The view comes from the shared controller library, so every call here acts on that
			// one instance.
			get { return (ViewController)UIControllerLibrary.Instance.PathFollowingGame.Controller; }
		}

		#region UIController
		public override void Init()
		{
			// Paired with the removal in OnDestroy so a destroyed controller gets no more
			// triggers.
			NotificationCenter.AddObserver(OnGameWasTriggered, typeof(ElvatorNotification.PathFollowingGameWasTriggered));
		}

		protected override void OnDestroy()
		{
			NotificationCenter.RemoveObserver(OnGameWasTriggered, typeof(ElvatorNotification.PathFollowingGameWasTriggered));
		}
		#endregion

		public void PrepForRecord(int duration)
		{
			RecordDuration = duration;
		}

		public void CancelRecord()
		{
			RecordDuration = 0;
		}

		void Update()
		{
			if (engine != null)
			{
				// The engine derives the tilt angle from the x and y of this raw reading.
				engine.Update(Time.deltaTime, Input.acceleration);
			}
		}

		/// <summary>Any thread: the trigger's hand-off posts it off the UI thread, so the downloads are done here.</summary>
		void OnGameWasTriggered(Notification notification)
		{
			var note = (ElvatorNotification.PathFollowingGameWasTriggered)notification;
			// With the debug skip on, completion is posted at once with the trigger's context and
			// no score, and no running slot is claimed.
			if (Debug.SKIP_PATH_FOLLOWING_GAME)
			{
				NotificationCenter.PostNotification(new ElvatorNotification.PathFollowingGameDidComplete { sender = this, context = note.context });
				return;
			}
			// The check and the set happen under one lock because triggers can arrive on any
			// thread.
			lock (this)
			{
				if (IsGameRunning)
				{
					Debug.LogWarning("A path-following game is already running", Debug.LogTag.PathFollowing);
					return;
				}
				IsGameRunning = true;
			}
			try
			{
				// A pending record request overrides the trigger's mode. RECORD gets no track and
				// runs for the record duration.
				GameMode mode = RecordDuration > 0 ? GameMode.RECORD : note.mode;
				IPathFollowingGameDef definition = note.gameDefinition;
				List<PathPoint> track = null;
				if (mode == GameMode.NORMAL)
				{
					// GetAssets passes each asset through LoadAsset, which fills missing data from
					// the asset cache; VerifyAssets runs before the track text is parsed.
					definition.GetAssets(LoadAsset);
					definition.VerifyAssets();
					track = Engine.ReadPath(definition.PlayPathData.AsString());
				}
				else if (mode == GameMode.PLAYBACK)
				{
					// PLAYBACK reads the file at the trigger's path in the same tick,angle line
					// format a recording is written in.
					track = Engine.ReadPath(File.ReadAllText(note.playbackPath));
				}
				// Copied to a local so the UI-thread call uses the value read now, even if the
				// record request changes before it runs.
				int recordDuration = RecordDuration;
				ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("PathFollowingStartGame", () => StartGame(definition, mode, track, recordDuration, note.context)), false);
			}
			catch (Exception e)
			{
				// Any failure while preparing, such as a malformed track line, frees the slot, and
				// no completion notification is posted.
				Debug.LogError("Path-following game could not start: " + e.Message, Debug.LogTag.PathFollowing);
				IsGameRunning = false;
			}
		}

		static Asset LoadAsset(Asset asset, AssetType type)
		{
			// An asset that is null, already has data or has no name is returned as it is. Only a
			// named asset without data is fetched from the cache by its name.
			if (asset == null || asset.HasData() || string.IsNullOrEmpty(asset.Name))
			{
				return asset;
			}
			return new Asset(asset.Name, type, ControllerRepository.GetAssetCacheControllerInstance().GetAsset(asset.Name));
		}

		static Texture2D TextureOf(Asset asset)
		{
			// A missing or empty asset gives a null texture.
			return asset != null && asset.HasData() ? asset.LoadTexture() : null;
		}

		void StartGame(IPathFollowingGameDef definition, GameMode mode, List<PathPoint> track, int recordDuration, object context)
		{
			this.context = context;
			View.LoadView();
			View.InitForNewPlaySession(TextureOf(definition.IntroBg), TextureOf(definition.PlayImageBg), TextureOf(definition.PlayImageMg), TextureOf(definition.PlayImageFg),
				definition.IIntroLabel, definition.ICountdownLabel, definition.IInvalidTiltLabel, definition.IOutroLabel, definition.PlayOverlayColor);
			((NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller).Stack.Push(View);
			// The engine is created last, after the view is pushed, so the first Update finds the
			// view in place.
			engine = new Engine(this, definition, mode, track, recordDuration);
		}

		#region IEngineDelegate
		public void SwitchToCountdownSegment()
		{
			View.ShowCountdown();
		}

		public void SwitchToGameplaySegment()
		{
			View.ShowGameplay();
		}

		public void SwitchToOutroSegment(float score, ReadOnlyCollection<PathPoint> path, GameMode mode)
		{
			if (mode == GameMode.RECORD)
			{
				Directory.CreateDirectory(DiskSaveFileDirectory);
				// The name embeds the local time from year down to second; only the name is kept,
				// for the outro display.
				LastRecordingFile = "path_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt";
				File.WriteAllText(DiskSaveFileDirectory + "/" + LastRecordingFile, Engine.WritePath(path));
			}
			// Only a recording shows its file name in the outro.
			View.ShowOutro(score, mode == GameMode.RECORD ? LastRecordingFile : null);
		}

		public void GameCompleted()
		{
			// Read before the engine is dropped, for the completion notification.
			float score = engine.Score;
			engine = null;
			CancelRecord();
			UINavStackController stack = ((NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller).Stack;
			// Popped only if the game view is still on top, so a view pushed over it stays.
			if (stack.Peek == (INavBarStackable)View)
			{
				stack.Pop();
			}
			IsGameRunning = false;
			NotificationCenter.PostNotification(new ElvatorNotification.PathFollowingGameDidComplete { sender = this, context = context, score = score });
		}

		public void OnCountdownTick(float angle, bool isInvalidTilt, float timeRemaining)
		{
			View.UpdateCountdownView(angle, isInvalidTilt, timeRemaining);
		}

		public void OnGameplayTick(float error, float angle, bool isInvalidTilt, int tick)
		{
			View.UpdateGameplayView(error, angle, isInvalidTilt, tick);
		}
		#endregion
	}
}
