/*
 * Adds a game start time and a server address to BaseResponse; ToString prints only these two
 * values, not inherited members.
 */
namespace Elvator.Business.Domain.Response
{
	public class JoinGameResponse : BaseResponse
	{
		public JoinGameResponse ()
		{
		}

		public string GameStartTime {
			get;
			set;
		}

		public string ServerAddress {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[JoinGameResponse: GameStartTime={0}, ServerAddress={1}]", GameStartTime, ServerAddress);
		}
	}
}
