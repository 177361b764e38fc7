/*
 * Holds one sync timestamp as unparsed text; ToString prints it in a bracketed label.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class SynchDetails
	{
		public SynchDetails ()
		{
		}

		public string SynchTimeStamp {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[SynchDetails: synchTimeStamp={0}]", SynchTimeStamp);
		}
	}
}
