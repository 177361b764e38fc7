/*
 * Carries a list of CampaignInfo entries and renders them as one string.
 */
using System.Collections.Generic;
using Elvator.Business.Domain.Response.Integration;

namespace Elvator.Business.Domain.Response
{
	public class CampaignsUpdate
	{
		public CampaignsUpdate ()
		{
		}
		public List<CampaignInfo> CampaignInfo {
			get;
			set;
		}

		public override string ToString ()
		{
			System.Text.StringBuilder sb = new  System.Text.StringBuilder ();

			// A null list yields an empty string instead of throwing in the loop below.
			if (CampaignInfo == null) {
				return sb.ToString();
			}
			// Entries are joined with no separator, and a null entry appends nothing.
			foreach (CampaignInfo commonWrapper in CampaignInfo) {
				sb.Append (commonWrapper);
			}

			return sb.ToString();
		}
	}
}
