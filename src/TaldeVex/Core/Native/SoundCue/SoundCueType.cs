/*
 * Chooses which of two audio-cue decoding engines is used.
 */
namespace TaldeVex.Core.Native.SoundCue
{
	public enum SoundCueType{
		Intrasonics, Mufin
	}
}
