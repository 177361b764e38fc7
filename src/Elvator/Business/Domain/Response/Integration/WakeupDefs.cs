/*
 * Wraps a list of WakeupDef entries; ToString joins their texts with no separator.
 */
using System.Collections.Generic;

namespace Elvator.Business.Domain.Response.Integration
{
	public class WakeupDefs
	{
		public WakeupDefs ()
		{
		}

		public List<WakeupDef> Wakeup {
			get;
			set;
		}

		public override string ToString ()
		{
			System.Text.StringBuilder sb = new  System.Text.StringBuilder ();
			
			// Without braces this if guards the whole foreach, so a null list gives an empty
			// string.
			if (Wakeup != null)
			foreach (WakeupDef commonWrapper in Wakeup) {
				sb.Append (commonWrapper);
			}
			
			return sb.ToString();
		}
	}
}
