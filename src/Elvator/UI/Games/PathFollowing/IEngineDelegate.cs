/*
 * Callbacks from the path-following engine: switches to the countdown, gameplay and outro
 * segments, with the outro getting the score, path points and mode, then completion. Ticks report
 * the tilt angle and the invalid-tilt state.
 */
using System.Collections.ObjectModel;
using MisaTro.Model;
using UnityEngine;

namespace Elvator.UI.Games.PathFollowing
{
    public interface IEngineDelegate
    {
        void SwitchToCountdownSegment();
        void SwitchToGameplaySegment();
        void SwitchToOutroSegment(float score, ReadOnlyCollection<PathPoint> path, GameMode mode);
        void GameCompleted();

        void OnCountdownTick(float angle, bool isInvalidTilt, float timeRemaining);
        void OnGameplayTick(float error, float angle, bool isInvalidTilt, int tick);
    }
}
