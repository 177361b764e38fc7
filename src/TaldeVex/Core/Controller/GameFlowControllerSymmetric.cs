/*
 * Starts a symmetric game instance. It schedules the posting of persisted answers for shortly
 * after the game's end, announces the game's command to observers, and then dispatches the
 * questions. The end time is converted to client time before the delay is added. Cancelling a game
 * only logs it.
 */
using System;
using MisaTro.Services;

using Elvator.Services;

using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// Game flow of symmetric games: every player gets the same questions at the same times, and the
    /// answers are judged after the game, when the persisted answers are posted.
    /// </summary>
    public class GameFlowControllerSymmetric : GameFlowController, IBaseController
    {
        public GameFlowControllerSymmetric()
        {
        }

        public override void Initialize()
        {
            Debug.LogInfo(this, "Initializing Symmetric Game Flow Controller");
        }

        public override void InitGameInstance(GameInstance gameInstance)
        {
            Debug.LogInfo(this, "InitGameInstance");

            GameController gameController = ControllerRepository.GetGameControllerInstance();
            GameCommand gameCommand = new GameCommand(gameController, gameInstance.GameInstanceId, ControllerRepository.GetCampaignsControllerInstance());

            DateTime clientGameEndTime = gameController.ConvertToClientTime(gameInstance.GameEndTime);
            // POST_PERSISTED_ANSWERS_DELAY is added as milliseconds. For example, an end at
            // 20:00:00.000 with a delay of 5000 schedules the post for 20:00:05.000.
            DateTime postPersistedAnswerTime = clientGameEndTime.AddMilliseconds(POST_PERSISTED_ANSWERS_DELAY);
            ControllerRepository.GetScheduleControllerInstance().ScheduleTask(new PostPersistedAnswersTask(),
                                                      "PostPersistedAnswersTask", postPersistedAnswerTime);
            Debug.LogDebug(this, "Will post persisted player answers at " + postPersistedAnswerTime);

            // The command is posted before the questions go out, so GameCommandReceived observers
            // learn of the game before its first question is dispatched.
            NotificationCenter.PostNotification(new ElvatorNotification.GameCommandReceived() {
                gameCommand = gameCommand
            });

            DispatchQuestions(gameInstance);
        }

        public override void CancelGame(GameInstanceId gameInstanceId)
        {
            Debug.LogInfo(this, "Cancelling game (gameInstanceId=" + gameInstanceId + ")");
        }
    }
}
