/*
 * Holds a trigger's state, text and an offset in seconds, and round-trips them through
 * ISerializable. The state is written as its int value and read back by casting that int to
 * TriggerState.
 */
using System;
using System.Runtime.Serialization;
using MisaTro.Services;

namespace TaldeVex.Domain.Model
{
	[Serializable()]
	public class Trigger :ISerializable
	{
		private TriggerState state;
		
		private string text;
		
		/// <summary>
		/// Kept as a long and not interpreted here; the class does no time arithmetic with it.
		/// </summary>
		private long offsetInSec;
		
		public Trigger ()
		{
		}
		
		/// <summary>
		/// GetValue throws if any of the three keys is missing, so the stored data must contain all
		/// of them.
		/// </summary>
		public Trigger(SerializationInfo info, StreamingContext context)
        {
            // Reset the property value using the GetValue method.
            state = (TriggerState)(int)info.GetValue("state", typeof(int));
            text = (string)info.GetValue("text", typeof(string));
            offsetInSec = (long)info.GetValue("offsetInSec", typeof(long));
        }
		
		public TriggerState State {
			get {
				return state;
			}
			set {
				state = value;
			}
		}
		
		public string Text {
			get {
				return text;
			}
			set {
				text = value;
			}
		}
		
		public long OffsetInSec {
			get {
				return offsetInSec;
			}
			set {
				offsetInSec = value;
			}
		}
		
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue("state", (int)state);
			info.AddValue("text", text);
			info.AddValue("offsetInSec", offsetInSec);
		}

        public override string ToString()
        {
            return string.Format(@"[Trigger: State={0}, Text={1}, OffsetInSec={2}]", State, Text, OffsetInSec);
        }
	}
}
