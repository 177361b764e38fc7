/*
 * Text-to-speech queueing: flush pending speech, or add after it.
 */
namespace TaldeVex.Core.Native.Utils
{
	public enum TTSQueueMode {
		Flush, Add
	}
}
