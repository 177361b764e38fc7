/*
 * Builds the native service objects for the frontend, picking an implementation from
 * Application.platform each time a method is called. Every Construct method returns a new
 * instance, so callers own it and must keep it if they need one shared object.
 */
using Elvator.Business.Control.Interface;
using TaldeVex.Backend.Unity;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Native;
using TaldeVex.Core.Native.CalendarAlert;

namespace Elvator.Business.Native
{  
   public class FrontendFactory : IFrontendFactory
   {    
      public string GetPersistentDataPath()
      {
         return UnityEngine.Application.persistentDataPath;
      }

      public IResourcesController ConstructResourcesController()
      {
         return new ResourcesController();
      }

      public IDeviceController ConstructDeviceController()
      {
         return new DeviceController();
      }

      public IFacebookManager ConstructFacebookManager()
      {
         // The same Facebook implementation is used on every platform.
         return new FacebookManagerFB();
      }

      public ITwitterManager ConstructTwitterManager()
      {
         // Android is checked first, then iOS. Every other platform, the editor included, gets the
         // editor implementation.
         if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            return new TwitterManagerAndroid();
         if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            return new TwitterManagerIOS();
         return new TwitterManagerEditor();
      }

      public IWechatManager ConstructWechatManager()
      {
         // Only Android has a dedicated WeChat implementation; iOS and every other platform fall
         // through to the default.
         if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            return new WechatManagerAndroid();
         return new WechatManagerDefault();
      }
      
      public ICalendarAlertManager ConstructAlertManager()
      {
         // Every branch below assigns nm, so the null is always replaced before the return.
         ICalendarAlertManager nm = null;
         if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            nm = new CalendarAlertManagerAndroid();
         else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            nm = new CalendarAlertManagerIOS();
         else
            nm = new CalendarAlertManagerDefault();
         return nm;
      }
   }
}
