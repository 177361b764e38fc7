/*
 * Wraps a single LocationSpecific flag for a content item, held in ContentDef.gPS.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class GPSInfo
	{
		public GPSInfo ()
		{
		}

		public bool LocationSpecific {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[GPSInfo: LocationSpecific={0}]", LocationSpecific);
		}
	}
}
