/*
 * iOS Mufin manager calling functions linked into the player binary. Start passes
 * Application.streamingAssetsPath and the MuffinEventListener object name, then runs the base
 * start so queued triggers are added. Stop halts the plugin and clears the base listening flag.
 */
namespace TaldeVex.Core.Native.SoundCue.Muffin
{
    using UnityEngine;
    using System.Runtime.InteropServices;

    public class IOSMuffinManager : MuffinManager
    {
        /// <summary>
        /// "__Internal" resolves these in the app's own native code, so they are available only in
        /// an iOS build.
        /// </summary>
        [DllImport("__Internal")]
        public static extern void StartPlugin(string path, string callBackRefName);

        [DllImport("__Internal")]
        public static extern void StopPlugin();

        [DllImport("__Internal")]
        public static extern void LoadSingleFingerPrintFromDirectory(string path);

        public IOSMuffinManager() : base()
        {
        }

        public override void StartListening()
        {
                if (Application.platform != RuntimePlatform.IPhonePlayer)
                    return;

            MisaTro.Services.Debug.LogWarning("About to start listening: listenerCallbackRefName: " + MuffinEventListener.listenerCallbackRefName, 
                MisaTro.Services.Debug.LogTag.Untagged);
            // The streaming assets folder is the path given at start; single fingerprints are
            // loaded later through LoadSingleFingerPrint.
            StartPlugin(Application.streamingAssetsPath, MuffinEventListener.listenerCallbackRefName);
            base.StartListening();
        }

        public override void StopListening()
        {
                if (Application.platform != RuntimePlatform.IPhonePlayer)
                    return;

            MisaTro.Services.Debug.LogWarning("About to stop listening: ", 
                MisaTro.Services.Debug.LogTag.Untagged);
            StopPlugin();
            base.StopListening();
        }

        public override void LoadSingleFingerPrint(string path)
        {
                // Guard keeps the extern from being called outside an iOS player.
                if (Application.platform != RuntimePlatform.IPhonePlayer)
                    return;

            MisaTro.Services.Debug.LogWarning("About to load single fingerprint: " + path, 
                MisaTro.Services.Debug.LogTag.Untagged);
            LoadSingleFingerPrintFromDirectory(path);
        }
    }
}
