/*
 * Holds endgame timing for a game: a pull delay, whether an endgame exists, its start time as
 * text, the winning pyramid number and two durations; GlobalGameConfig carries it in Endgame.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class EndgameDef
	{
		public EndgameDef ()
		{
		}

		public long NextPullDelay {
			get;
			set;
		}

		public bool HasEndgame {
			get;
			set;
		}

		public string EndgameStart {
			get;
			set;
		}

		public int WinningPyramid {
			get;
			set;
		}

		public long EndgameFinalPageDuration {
			get;
			set;
		}

		public long EndgameDuration {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[XMLEndgame: NextPullDelay={0}, HasEndgame={1}, EndgameStart={2}, WinningPyramid={3}, EndgameFinalPageDuration={4}, EndgameDuration={5}]", NextPullDelay, HasEndgame, EndgameStart, WinningPyramid, EndgameFinalPageDuration, EndgameDuration);
		}
	}
}
