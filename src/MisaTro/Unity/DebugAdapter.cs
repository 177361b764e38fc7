/*
 * Routes messages from the MisaTro Debug service to the Unity console by matching each level to
 * the corresponding UnityEngine.Debug call. Init must be called to register the component as
 * Debug.Adapter before any messages reach Unity.
 */
using UnityEngine;
using MisaTro.Services;
using Debug = MisaTro.Services.Debug;

namespace MisaTro.Unity
{

    public class DebugAdapter : MonoBehaviour, MisaTro.Services.IDebugAdapter
    {

        // Constructor ----

        public DebugAdapter()
        {
        }

        // Public methods ----

        public void Init()
        {
            Debug.Adapter = this;
        }

        public void Log(string message, Debug.StandardLogLevel level)
        {
            // Only ERROR, WARNING and NORMAL are mapped; a message with any other level is not
            // written anywhere.
            switch (level)
            {
                case Debug.StandardLogLevel.ERROR:
                    UnityEngine.Debug.LogError(message);
                    break;
                case Debug.StandardLogLevel.WARNING:
                    UnityEngine.Debug.LogWarning(message);
                    break;
                case Debug.StandardLogLevel.NORMAL:
                    UnityEngine.Debug.Log(message);
                    break;
            }
        }

        public void Report(string message)
        {
        }

    }
}
