/*
 * Confidence grades a sound-cue decoder gives a detection, plus unknown.
 */
namespace TaldeVex.Core.Native.SoundCue.Intrasonics
{
	public enum DecoderConfidenceLevel{
		HIGH, MEDIUM, LOW, UNKNOWN
	}
}
