// Stands in for the phone's microphone and the two audio-cue Java plug-ins, com.jalnomex.android.intrasonics.IntrasonicsPlugin
// and com.yummimedia.mufin.MufinPlugin: SoundCueDevice.Hear(cueId) is the host's "the microphone hears cue ID"; each plug-in
// that is listening reports it to its listener object in the text its C# listener parses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AndroidPlugins
{
    public static class SoundCueDevice
    {
        /// <summary>Returns false when no plug-in is listening.</summary>
        public static bool Hear(string cueId, int confidence = 100)
        {
            bool heard = IntrasonicsPlugin.Hear(cueId);
            return MufinPlugin.instance.Hear(cueId, confidence) | heard;
        }
    }

    [JavaClass("com.jalnomex.android.intrasonics.IntrasonicsPlugin")]
    public static class IntrasonicsPlugin
    {
        static volatile string listener;

        public static void startIntrasonics(string objectName) => listener = objectName;
        public static void stopIntrasonics() => listener = null;

        internal static bool Hear(string cueId)
        {
            string target = listener;
            if (target == null) return false;
            EngineHost.SendMessage(target, "onIntrasonicsDecoderEvent", "ID_EVENT:" + cueId + ":" + DateTimeOffset.Now.ToUnixTimeMilliseconds());
            return true;
        }
    }

    [JavaClass("com.yummimedia.mufin.MufinPlugin")]
    public class MufinPlugin
    {
        public static MufinPlugin instance = new MufinPlugin();
        public readonly List<string> FingerPrints = new List<string>();
        volatile string listener;

        public void startMufin(string objectName) => listener = objectName;
        public void stopMufin() => listener = null;
        public void loadSingleFingerPrint(string path) { lock (FingerPrints) FingerPrints.Add(path); }

        internal bool Hear(string cueId, int confidence)
        {
            string target = listener;
            if (target == null) return false;
            EngineHost.SendMessage(target, "onMuffinMessageRecieved", cueId + ":" + confidence + ":0");
            return true;
        }
    }
}
