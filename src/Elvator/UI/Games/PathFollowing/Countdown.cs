/*
 * Decides whether a timed segment has ended by comparing the elapsed time with its duration, and
 * wraps the answer in a result struct.
 */
namespace Elvator.UI.Games.PathFollowing
{
    public static class Countdown
    {
        public struct TickResult
        {
            public bool ShouldSwitchToNextSegment { get; set; }
        }

        public static TickResult Tick(float time, float duration)
        {
            // Reaching the duration exactly counts as finished, so Tick(2f, 2f) switches; a
            // duration of zero switches at once when the time is zero.
            if (time < duration)
            {
                return new TickResult
                {
                    ShouldSwitchToNextSegment = false
                };
            }
            else
            {
                return new TickResult
                {
                    ShouldSwitchToNextSegment = true
                };
            }
        }
    }
}
