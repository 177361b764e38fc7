/*
 * Placeholder Intrasonics manager for platforms other than Android and iOS; start and stop only
 * log a warning and start no native listening.
 */
namespace TaldeVex.Core.Native.SoundCue.Intrasonics
{
    using UnityEngine;

    public class DefaultIntrasonicsManager : IntrasonicsManager
    {
        public DefaultIntrasonicsManager()
            : base()
        {
        }

        public override void StartListening()
        {
            MisaTro.Services.Debug.LogWarning(this, "This device doesn't support Intrasonics Startup");
        }

        public override void StopListening()
        {
            MisaTro.Services.Debug.LogWarning(this, "This device doesn't support Intrasonics Stopping");
        }
    }
}
