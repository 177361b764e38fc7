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
         return new FacebookManagerFB();
      }

      public ITwitterManager ConstructTwitterManager()
      {
         return new TwitterManagerAndroid();
      }

      public IWechatManager ConstructWechatManager()
      {
         return new WechatManagerAndroid();
      }
      
      public ICalendarAlertManager ConstructAlertManager()
      {
         ICalendarAlertManager nm = null;
         // Pointless Native Coupling for now...
         nm = new CalendarAlertManagerAndroid();
         return nm;
      }
   }
}
