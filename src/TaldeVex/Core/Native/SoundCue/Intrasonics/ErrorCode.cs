/*
 * Sound-cue decoder errors: an engine event error or a lost microphone.
 */
namespace TaldeVex.Core.Native.SoundCue.Intrasonics
{
	public enum ErrorCode{
		ID_ERROR_EVENT_ENGINE, ID_ERROR_MIC_LOST
	}
}
