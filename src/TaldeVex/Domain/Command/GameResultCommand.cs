/*
 * Carries the outcome of one finished game in read-only fields: whether it was won, the game
 * instance, the player's answers, the count of correct answers and any prizes won. All values are
 * set once in the constructor and then only read through getters.
 */
using System;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command {
	public class GameResultCommand : BaseCommand {
		protected readonly bool         gameWon;
		protected readonly GameInstanceId gameInstanceId;
		protected readonly Answer[]     playerAnswers;
		protected readonly int          correctAnswers;
		protected readonly Prize[]      wonPrizes;

		/// <summary>
		/// The arrays are stored as the references passed in, without copies, and correctAnswers is
		/// taken as given rather than counted from playerAnswers.
		/// </summary>
		public GameResultCommand(bool gameWon, GameInstanceId gameInstanceId, Answer[] playerAnswers, int correctAnswers, Prize[] wonPrizes) {
			this.gameWon = gameWon;
			this.gameInstanceId = gameInstanceId;
			this.playerAnswers = playerAnswers;
			this.correctAnswers = correctAnswers;
			this.wonPrizes = wonPrizes;
		}

		public bool GameWon {
			get { return gameWon; }
		}

		public Prize[] WonPrizes {
			get { return wonPrizes; }
		}

		public GameInstanceId GameInstanceId {
			get { return gameInstanceId; }
		}

		public Answer[] PlayerAnswers {
			get { return playerAnswers; }
		}

		public int CorrectAnswers {
			get { return correctAnswers; }
		}

		public override String ToString() {
			return string.Format("[GameResultCommand: gameWon={0}, wonPrizes={1}, gameInstanceId={2}, correctAnswers={3}, playerAnswers={4} ]",
				gameWon, wonPrizes, gameInstanceId, correctAnswers, playerAnswers);
		}
	}
}
