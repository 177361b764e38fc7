/*
 * Adds an int Balance and a RegisteredForFreeGame flag to BaseResponse; ToString prints only these
 * two values, not inherited ones.
 */
namespace Elvator.Business.Domain.Response
{
	public class PayResponse : BaseResponse
	{
		public PayResponse ()
		{
		}

		public int Balance {
			get;
			set;
		}

		public bool RegisteredForFreeGame {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[PayResponse: Balance={0}, RegisteredForFreeGame={1}]", Balance, RegisteredForFreeGame);
		}
	}
}
