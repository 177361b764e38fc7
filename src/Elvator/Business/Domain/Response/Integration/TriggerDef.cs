/*
 * One wakeup trigger: a state, a text and an OffsetInSec value held as a long; WakeupDef lists
 * these in Trigger.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class TriggerDef
	{
		public TriggerDef ()
		{
		}

		public string State {
			get;
			set;
		}
		public string Text {
			get;
			set;
		}
		public long OffsetInSec {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[TriggerDef: State={0}, Text={1}, OffsetInSec={2}]", State, Text, OffsetInSec);
		}
	}
}
