/*
 * Sound-cue decoder event groups: confidence reports, timing events and errors.
 */
namespace TaldeVex.Core.Native.SoundCue.Intrasonics
{
	public enum EventCategory{
		CONFIDENCE, TIMING, ERROR
	}
}
