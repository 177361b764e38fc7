/*
 * Schedules an action after a number of frames or seconds.
 */
using System;

namespace MisaTro.Services
{
    public interface IDelayedAction
    {
        void PerformAfterFrames(Action action, int frames);
        void PerformAfterSeconds(Action action, float seconds);
    }
}
