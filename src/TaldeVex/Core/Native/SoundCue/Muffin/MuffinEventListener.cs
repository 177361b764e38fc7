/*
 * Receives Mufin identification results sent by native code to this GameObject. It parses the
 * colon-separated text into a MufinEvent and passes the event to
 * MuffinManager.GetInstance().OnEvent. Each parsed field is also copied into the static
 * muffinDataDebug.
 */
namespace TaldeVex.Core.Native.SoundCue.Muffin
{
    using UnityEngine;
    using MisaTro.Services;

    public class MuffinEventListener : MonoBehaviour
    {
        /// <summary>
        /// Set by Init from the object's name; the platform managers pass it to native code at
        /// start, so Init must run first.
        /// </summary>
        public static string listenerCallbackRefName;
		public static MuffinData muffinDataDebug;

        public void Init()
        {
            listenerCallbackRefName = gameObject.name;
            MisaTro.Services.Debug.LogDebug("listenerCallbackRefName: " + listenerCallbackRefName, MisaTro.Services.Debug.LogTag.Untagged);
        }

        /// <summary>
        /// Receiver when Mufin identifies a fingerprint from microphone.
        /// Invoked from iOS and Android
        /// </summary>
        public void onMuffinMessageRecieved(string identificationResult)
        {
			MisaTro.Services.Debug.LogDebug("MuffinEventListener:onMuffinMessageRecieved: " + identificationResult,
				MisaTro.Services.Debug.LogTag.Untagged);
            // A result with fewer than three fields parses to null, which OnEvent ignores.
            if (!string.IsNullOrEmpty(identificationResult))
            {
                MufinEvent mufinEvent = ParseMufinEvent(identificationResult);
                MuffinManager.GetInstance().OnEvent(mufinEvent);
            }
        }

        /// <summary>
        /// The format is eventId:confidence:offset, and extra fields are ignored; "cue7:80:250"
        /// gives EventId "cue7", ConfidenceLevel 80 and Offset 250. The numeric fields use Parse,
        /// so they must be plain integers.
        /// </summary>
        private MufinEvent ParseMufinEvent(string identificationResult)
        {
            if (!string.IsNullOrEmpty(identificationResult))
            {
                string[] results = identificationResult.Split(new char[]{':'});
                if (results.Length > 2)
                {
                    MufinEvent mufinEvent = new MufinEvent();

                    if (!string.IsNullOrEmpty(results[0]))
                    {
                        // The chained assignment writes the same value to the event and to
                        // muffinDataDebug.
                        muffinDataDebug.EventId = mufinEvent.EventId = results[0];
                    }

                    if (!string.IsNullOrEmpty(results[1]))
                    {
						muffinDataDebug.ConfidenceLevel = mufinEvent.ConfidenceLevel = int.Parse(results[1]);
                    }

                    if (!string.IsNullOrEmpty(results[2]))
                    {
						muffinDataDebug.Offset = mufinEvent.Offset = long.Parse(results[2]);
                    }

                    return mufinEvent;
                }
            }

            return null;
        }


    }
}
