/*
 * Wraps one game instance and answers questions about it by passing each property read to one of
 * two controllers. Game settings such as start and end times, payment, type and question count
 * come from GameController, keyed by the full game instance id. Layout, background and formatting
 * come from the campaign that CampaignsController finds for the instance's GameId. Nothing is
 * cached, so each read repeats the lookup.
 */
using System;
using UnityEngine;
using TaldeVex.Core.Controller;
using MisaTro.Model;
using Elvator.Business.Domain.Model.Game;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
    public class GameCommand : BaseCommand
    {
        protected readonly GameController gameController;
        protected readonly CampaignsController campaignsController;
        protected readonly GameInstanceId gameInstanceId;

        public GameCommand (GameController gameController, GameInstanceId gameInstanceId, CampaignsController campaignsController)
        {
            this.gameController = gameController;
            this.campaignsController = campaignsController;
            this.gameInstanceId = gameInstanceId;
        }

        public GameInstanceId GameInstanceId {
            get { return gameInstanceId; }
        }

        /// <summary>
        /// Campaign-backed properties use only the GameId part of the instance id, so every
        /// instance of the same game gets the same campaign values.
        /// </summary>
        public bool IsUIStyleFlexible
        {
            get { return campaignsController.GetCampaignForGameId (gameInstanceId.GameId).FlexibleLayout; }
        }

        public long GameConfigId {
            get { return gameController.GetGameConfigId (gameInstanceId); }
        }

        public DateTime GameStartTime {
            get { return gameController.GetGameStartTime (gameInstanceId); }
        }

        public DateTime GameEndInTime {
            get { return gameController.GetGameEndTime (gameInstanceId); }
        }

        public bool GamePaid {
            get { return gameController.GetGamePaid (gameInstanceId); }
        }

        public bool RegisteredForFreeGame {
            get { return gameController.GetGamePaid (gameInstanceId); }
        }

        public bool FreeGame {
            get { return gameController.GetGameFree (gameInstanceId); }
        }

        public bool PracticeGame {
            get { return gameController.IsPracticeGame(gameInstanceId); }
        }

        public long JoinGameDuration {
            get { return gameController.GetJoinGameDuration (gameInstanceId); }
        }

        /// <summary>
        /// The durations here are longs from the controller, passed through without unit
        /// conversion.
        /// </summary>
        public long GameGetReadyOffsetDuration {
            get { return gameController.GameGetReadyOffsetDuration (gameInstanceId); }
        }

        public bool HasEndGameSequence {
            get { return gameController.GetHasEndgameSequence (gameInstanceId); }
        }
    
        public int QuestionCount {
            get { return gameController.GetQuestionCount (gameInstanceId); }
        }

        public GameType GameType {
            get { return gameController.GetGameType (gameInstanceId); }
        }

        /// <summary>
        /// Symmetric is a flag read from the controller; the AsymmetricGameCommand subclass neither
        /// reads nor changes it.
        /// </summary>
        public bool Symmetric {
            get { return gameController.GetSymmetric (gameInstanceId); }
        }

        public Asset GameBackground {
            get { return campaignsController.GetCampaignForGameId (gameInstanceId.GameId).GameBackground; }
        }

        public IGameFormatting GameFormatting {
            get { return campaignsController.GetCampaignForGameId (gameInstanceId.GameId).GameFormatting; }
        }

        public bool AnswerLockingEnabled {
            get { return gameController.GetAnswerLockingEnabled (gameInstanceId); }
        }

        public override string ToString ()
        {
            return string.Format ("[GameCommand: gameInstanceId={0}]", gameInstanceId);
        }
    }
}
