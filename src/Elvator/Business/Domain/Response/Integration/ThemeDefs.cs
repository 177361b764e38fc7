/*
 * Holds a theme URL and a list of ThemeDef entries; ToString joins only the entries' texts, with
 * no separator, and leaves ThemeUrl out.
 */
using System.Collections.Generic;

namespace Elvator.Business.Domain.Response.Integration
{
	public class ThemeDefs
	{
		public ThemeDefs ()
		{
		}

		public string ThemeUrl {
			get;
			set;
		}

		public List<ThemeDef> Theme {
			get;
			set;
		}

		public override string ToString ()
		{
			System.Text.StringBuilder sb = new  System.Text.StringBuilder ();
			
			// A null Theme iterates an empty list, so the result is an empty string.
			foreach (ThemeDef commonWrapper in Theme ?? new List<ThemeDef> ()) {
				sb.Append (commonWrapper);
			}
			
			return sb.ToString();
		}
	}
}
