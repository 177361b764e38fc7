/*
 * Builds the platform-facing services for resources, device, Facebook, Twitter, WeChat and
 * calendar alerts, so callers can depend only on these interfaces.
 */
using TaldeVex.Core.Controller;
using Elvator.Business.Control.Interface;
using TaldeVex.Core.Native.CalendarAlert;

namespace Elvator.Business.Control.Interface
{
    public interface IFrontendFactory
    {
        IResourcesController ConstructResourcesController();
        IDeviceController ConstructDeviceController();
        IFacebookManager ConstructFacebookManager();
        ITwitterManager ConstructTwitterManager();
        IWechatManager ConstructWechatManager();
        ICalendarAlertManager ConstructAlertManager();
    }
}
