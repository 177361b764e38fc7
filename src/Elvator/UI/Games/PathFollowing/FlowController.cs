using System.Collections.ObjectModel;
using UnityEngine;

using JaldaTor.Control;
using Elvator.Business.Domain.Model.PathFollowingGame;

namespace Elvator.UI.Games.PathFollowing
{
    /// <summary>
    /// Flow of the path-following (tilt) game: the engine reports its segments and ticks here
    /// (IEngineDelegate) and the flow shows them on the game's ViewController. It also keeps the
    /// record request of the test menu (PrepForRecord / CancelRecord).
    /// </summary>
    public class FlowController : UIController, IEngineDelegate
    {
        public ViewController view;

        public static string DiskSaveFileDirectory
        {
            get { return Application.persistentDataPath + "/PathFollowing"; }
        }

        public static IPathFollowingGameDef GetDefaultGameDefinition()
        {
            return new PathFollowingGameDef();
        }

        public bool IsGameRunning { get; private set; }
        public int RecordDuration { get; private set; }
        public GameMode Mode { get; private set; }
        public string LastRecordingFile { get; set; }

        public override void Init()
        {
        }

        protected override void OnDestroy()
        {
        }

        public void PrepForRecord(int duration)
        {
            RecordDuration = duration;
            Mode = GameMode.RECORD;
        }

        public void CancelRecord()
        {
            RecordDuration = 0;
            Mode = GameMode.NORMAL;
        }

        #region IEngineDelegate
        public void SwitchToCountdownSegment()
        {
            IsGameRunning = true;
            view.ShowCountdown();
        }

        public void SwitchToGameplaySegment()
        {
            IsGameRunning = true;
            view.ShowGameplay();
        }

        public void SwitchToOutroSegment(float score, ReadOnlyCollection<PathPoint> path, GameMode mode)
        {
            view.ShowOutro(score, mode == GameMode.RECORD ? LastRecordingFile : null);
        }

        public void GameCompleted()
        {
            IsGameRunning = false;
            CancelRecord();
            if (view.NavController != null && view.NavController.Peek == (INavBarStackable)view) view.NavController.Pop();
        }

        public void OnCountdownTick(float angle, bool isInvalidTilt, float timeRemaining)
        {
            view.UpdateCountdownView(angle, isInvalidTilt, timeRemaining);
        }

        public void OnGameplayTick(float error, float angle, bool isInvalidTilt, int tick)
        {
            view.UpdateGameplayView(error, angle, isInvalidTilt, tick);
        }
        #endregion
    }
}
