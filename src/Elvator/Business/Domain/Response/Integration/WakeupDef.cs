/*
 * Holds one wakeup message: its type, title and descriptions, a click URL and label, images at
 * three resolutions, a list of TriggerDef entries, a trigger offset, a start time as text and a
 * load-spreading offset.
 */
using System.Collections.Generic;

namespace Elvator.Business.Domain.Response.Integration
{
	public class WakeupDef
	{
		public WakeupDef ()
		{
		}

		public string WakeupType {
			get;
			set;
		}

		public string MessageTitle {
			get;
			set;
		}

		public string MessageShortDescription {
			get;
			set;
		}

		public string MessageLongDescription {
			get;
			set;
		}

		public string ClickUrl {
			get;
			set;
		}

		public string ClickUrlLabel {
			get;
			set;
		}

		public string ImageUrlHighRes {
			get;
			set;
		}

		public string ImageUrlMidRes {
			get;
			set;
		}

		public string ImageUrlLowRes {
			get;
			set;
		}

		public List<TriggerDef> Trigger {
			get;
			set;
		}

		/// <summary>
		/// One value for the whole wakeup, separate from each trigger's own OffsetInSec.
		/// </summary>
		public long TriggerOffset {
			get;
			set;
		}

		public string StartTime {
			get;
			set;
		}

		public long LoadSpreadingOffsetInSec {
			get;
			set;
		}

		public override string ToString ()
		{
			System.Text.StringBuilder sb = new  System.Text.StringBuilder ();
			
			// Trigger texts are joined first, with no separator, and the result fills the Triggers
			// slot; a null list leaves that slot empty.
			if (Trigger != null) {
				foreach (TriggerDef commonWrapper in Trigger) {
					sb.Append (commonWrapper);
				}
			}
			return string.Format ("[WakeupDef: WakeupType={0}, MessageTitle={1}, MessageShortDescription={2}, MessageLongDescription={3}" +
				",ClickUrl={4}, ClickUrlLabel={5}, ImageUrlHighRes={6}, ImageUrlMidRes={7}, ImageUrlLowRes={8}, Triggers={9}," +
				"TriggerOffset={10}, StartTime={11}, LoadSpreadingOffsetInSec{12}]", WakeupType, MessageTitle, MessageShortDescription,
				MessageLongDescription, ClickUrl, ClickUrlLabel, ImageUrlHighRes, ImageUrlMidRes, ImageUrlLowRes,
				sb.ToString (), TriggerOffset, StartTime, LoadSpreadingOffsetInSec);
		}
	}
}
