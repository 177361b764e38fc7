/*
 * Gives read access to a game's endgame sequence: the start time and the winning pyramid are
 * fetched from the GameController by game id on each read, not cached.
 */
using System;
using UnityEngine;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
    public class EndgameSequenceCommand : BaseCommand
    {
        protected readonly GameController gameController;
        protected readonly GameInstanceId gameId;

        public EndgameSequenceCommand (GameController gameController, GameInstanceId gameId)
        {
            this.gameController = gameController;
            this.gameId = gameId;
        }

        /// <summary>
        /// Unlike the question times, this DateTime is not nullable.
        /// </summary>
        public DateTime EndgameSequenceStartTime {
            get { return gameController.GetEndgameSequenceStartTime (gameId); }
        }

        public int WinningPyramid {
            get { return gameController.GetWinningPyramid (gameId); }
        }

        public override string ToString ()
        {
            return string.Format ("[EndgameSequenceCommand: gameId={0}]", gameId);
        }
    }
}
