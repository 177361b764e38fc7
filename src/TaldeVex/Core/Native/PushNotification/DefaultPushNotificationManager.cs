/*
 * Fallback push manager for non-Android platforms: registration and unregistration do nothing,
 * return true and never invoke the callbacks, and the trigger cue id is whatever was last stored
 * in PushTriggerCueId.
 */
namespace TaldeVex.Core.Native.PushNotification
{
    using System; // for Action

    public class DefaultPushNotificationManager : PushNotificationManager
    {
        public DefaultPushNotificationManager()
        {
        }

        public override bool RegisterForPush(string deviceToken, Action<string, string> registerCallback, string pushServiceName)
        {
            return true;
        }

        public override bool UnregisterFromPush(Action<string> unregisterCallback, string pushServiceName)
        {
            return true;
        }

        public override string getPushTriggerCueId()
        {
            return PushTriggerCueId;
        }

    }
}
