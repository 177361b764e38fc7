/*
 * Selects which of two analytics back ends receives events.
 */
namespace TaldeVex.Core.Native.Analytics
{
	public enum AnalyticsService{
		GOOGLE, UMENG
	}
}
