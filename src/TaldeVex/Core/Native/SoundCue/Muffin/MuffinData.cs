/*
 * Decoded sound-cue result: confidence level, event id and a long offset.
 */
namespace TaldeVex.Core.Native.SoundCue.Muffin
{
	public struct MuffinData {
        public int ConfidenceLevel;
        public string EventId;
        public long Offset;
    }
}
