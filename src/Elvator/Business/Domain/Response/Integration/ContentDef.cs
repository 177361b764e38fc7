/*
 * Links a numeric contentId to its ContentDetails and GPSInfo; ToString nests both, printing null
 * parts empty.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class ContentDef
	{
		public ContentDef ()
		{
		}

		public long contentId {
			get;
			set;
		}

		public ContentDetails details {
			get;
			set;
		}

		public GPSInfo gPS {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[ContentDef: ContentId={0}, Details={1}, GPS={2}]", contentId, details, gPS);
		}
	}
}
