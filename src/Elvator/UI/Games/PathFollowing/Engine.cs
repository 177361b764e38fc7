using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using UnityEngine;

using Elvator.Business.Domain.Model.PathFollowingGame;
using Elvator.Core;

namespace Elvator.UI.Games.PathFollowing
{
	/// <summary>
	/// One session of the path-following game, run frame by frame: the intro, the countdown, the
	/// gameplay (one path tick every 1/TICKS_PER_SECOND s: the phone's tilt against the track's
	/// angle at that tick) and the outro, each segment and tick told to the delegate. In RECORD mode
	/// there is no track: the tilt of each tick is only recorded.
	/// </summary>
	public class Engine
	{
		#region Defines

		public const int TICKS_PER_SECOND = 60;

		// Below this share of gravity in the screen's plane the phone lies too flat to steer.
		const float MIN_UPRIGHT_GRAVITY = 0.5f;

		#endregion

		#region Members

		readonly IEngineDelegate engineDelegate;
		readonly IPathFollowingGameDef gameDefinition;
		readonly GameMode mode;
		readonly IList<PathPoint> track;
		readonly int gameplayTicks;
		readonly List<PathPoint> playedPath = new List<PathPoint>();

		float segmentTime;
		int tick;
		bool overVibrationThreshold;

		#endregion

		public Engine(IEngineDelegate engineDelegate, IPathFollowingGameDef gameDefinition, GameMode mode, IList<PathPoint> track, int recordDuration)
		{
			this.engineDelegate = engineDelegate;
			this.gameDefinition = gameDefinition;
			this.mode = mode;
			this.track = track;
			gameplayTicks = mode == GameMode.RECORD ? recordDuration * TICKS_PER_SECOND : track.Count;
			Segment = GameSegment.INTRO;
		}

		#region Public Properties

		public GameSegment Segment { get; private set; }
		public float Score { get; private set; }

		#endregion

		#region Public Methods

		public void Update(float deltaTime, Vector3 acceleration)
		{
			segmentTime += deltaTime;
			float angle = Mathf.Atan2(acceleration.x, -acceleration.y) * Mathf.Rad2Deg;
			bool isInvalidTilt = new Vector2(acceleration.x, acceleration.y).magnitude < MIN_UPRIGHT_GRAVITY;

			switch (Segment)
			{
			case GameSegment.INTRO:
				if (Countdown.Tick(segmentTime, gameDefinition.IntroDuration / 1000f).ShouldSwitchToNextSegment)
				{
					SwitchTo(GameSegment.COUNTDOWN);
					engineDelegate.SwitchToCountdownSegment();
				}
				break;

			case GameSegment.COUNTDOWN:
				float countdownDuration = gameDefinition.CountdownDuration / 1000f;
				if (Countdown.Tick(segmentTime, countdownDuration).ShouldSwitchToNextSegment)
				{
					SwitchTo(GameSegment.GAMEPLAY);
					engineDelegate.SwitchToGameplaySegment();
				}
				else
				{
					engineDelegate.OnCountdownTick(angle, isInvalidTilt, countdownDuration - segmentTime);
				}
				break;

			case GameSegment.GAMEPLAY:
				while (tick < gameplayTicks && tick <= segmentTime * TICKS_PER_SECOND)
				{
					PlayTick(angle, isInvalidTilt);
				}
				if (tick >= gameplayTicks)
				{
					SwitchTo(GameSegment.OUTRO);
					engineDelegate.SwitchToOutroSegment(Score, playedPath.AsReadOnly(), mode);
				}
				break;

			case GameSegment.OUTRO:
				if (Countdown.Tick(segmentTime, gameDefinition.OutroDuration / 1000f).ShouldSwitchToNextSegment)
				{
					SwitchTo(GameSegment.END);
					engineDelegate.GameCompleted();
				}
				break;
			}
		}

		/// <summary>A track as the path data holds it: one "tick,angle" line per tick, angle in degrees.</summary>
		public static List<PathPoint> ReadPath(string text)
		{
			var path = new List<PathPoint>();
			foreach (string line in text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] fields = line.Split(',');
				path.Add(new PathPoint(int.Parse(fields[0].Trim(), CultureInfo.InvariantCulture), float.Parse(fields[1].Trim(), CultureInfo.InvariantCulture)));
			}
			return path;
		}

		public static string WritePath(IEnumerable<PathPoint> path)
		{
			var text = new StringBuilder();
			foreach (PathPoint point in path)
			{
				text.Append(point.Tick.ToString(CultureInfo.InvariantCulture)).Append(',').Append(point.Angle.ToString("0.##", CultureInfo.InvariantCulture)).Append('\n');
			}
			return text.ToString();
		}

		#endregion

		#region Private Methods

		void SwitchTo(GameSegment segment)
		{
			Segment = segment;
			segmentTime = 0f;
		}

		/// <summary>
		/// The error is 0 within PlayMinError degrees of the track and grows to 1 at PlayMaxError;
		/// a tick scores PlayScoreFactor * (1 - error) / TICKS_PER_SECOND, so a perfect second is
		/// worth PlayScoreFactor. An invalid tilt scores nothing. Going past PlayVibrationThreshold
		/// vibrates the phone once (AppController.Vibrate: if the settings let it).
		/// </summary>
		void PlayTick(float angle, bool isInvalidTilt)
		{
			float error = 0f;
			if (mode != GameMode.RECORD)
			{
				float deviation = Mathf.Abs(angle - track[tick].Angle);
				error = isInvalidTilt ? 1f : Mathf.Clamp01((deviation - gameDefinition.PlayMinError) / (gameDefinition.PlayMaxError - gameDefinition.PlayMinError));
				Score += gameDefinition.PlayScoreFactor * (1f - error) / TICKS_PER_SECOND;

				bool over = !isInvalidTilt && deviation > gameDefinition.PlayVibrationThreshold;
				if (over && !overVibrationThreshold)
				{
					AppController.Instance.Vibrate();
				}
				overVibrationThreshold = over;
			}
			playedPath.Add(new PathPoint(tick, angle));
			engineDelegate.OnGameplayTick(error, angle, isInvalidTilt, tick);
			tick++;
		}

		#endregion
	}
}
