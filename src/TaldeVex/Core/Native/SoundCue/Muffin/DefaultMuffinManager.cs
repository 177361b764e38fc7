/*
 * Fallback Mufin manager for platforms other than Android and iOS. Native calls are replaced by
 * error logs, but start and stop still run the base logic, so triggers are still queued,
 * registered and matched by MuffinManager.OnEvent.
 */
namespace TaldeVex.Core.Native.SoundCue.Muffin
{
    using UnityEngine;

    public class DefaultMuffinManager : MuffinManager
    {
        public DefaultMuffinManager()
            : base()
        {
        }

        public override void StartListening()
        {
            MisaTro.Services.Debug.LogError("This device doesn't support Muffin Startup", MisaTro.Services.Debug.LogTag.Untagged);
            base.StartListening();
        }

        public override void StopListening()
        {
            MisaTro.Services.Debug.LogError("This device doesn't support Muffin Stopping", MisaTro.Services.Debug.LogTag.Untagged);
            base.StopListening();
        }

        /// <summary>
        /// No fingerprint is loaded, so metadata paths of triggers added by the base class have no
        /// effect here.
        /// </summary>
        public override void LoadSingleFingerPrint(string path)
        {
            MisaTro.Services.Debug.LogError("This device doesn't support Muffin LoadSingleFingerPrint", MisaTro.Services.Debug.LogTag.Untagged);
        }
    }
}
