/*
 * Describes one theme by type, name, numeric version and expiry text; ThemeDefs holds a list of
 * them, and ToString prints all four values.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class ThemeDef
	{
		public ThemeDef ()
		{
		}

		public string ThemeType {
			get;
			set;
		}

		public string ThemeName {
			get;
			set;
		}

		public long VersionNo {
			get;
			set;
		}

		public string ThemeExpiry {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[XMLTheme: ThemeType={0}, ThemeName={1}, VersionNo={2}, ThemeExpiry={3}]", ThemeType, ThemeName, VersionNo, ThemeExpiry);
		}
	}
}
