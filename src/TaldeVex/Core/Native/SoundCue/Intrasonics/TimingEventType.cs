/*
 * Timing events from the sound-cue decoder, such as interruption, timeout, end and sync.
 */
namespace TaldeVex.Core.Native.SoundCue.Intrasonics
{
	public enum TimingEventType{
		ID_EVENT, ID_EVENT_EE_INTERRUPTED, ID_EVENT_EE_TIMEOUT, ID_EVENT_EE_END, ID_EVENT_EE_SYNC, 
		ID_EVENT_EE_EVENT
	}
}
