using System;
using System.Collections.Generic;
using Elvator.Business.Control.Interface;
using Facebook;
using MisaTro.Services;

namespace Elvator.Business.Native
{
   public class FacebookManagerFB : IFacebookManager
   {
      #region Class Constants
      const string INITIAL_PERMISSIONS = "basic_info, email";
      const string PUBLISH_PERMISSIONS = "publish_actions";
      const float LOGIN_TIMEOUT = 30.0f;
      const string CANCELLED = "{\"cancelled\":true}";
      #endregion

      #region Construction / Initialisation
      // EXPLICTIT default constructor is important so our FacebookManager factory can "activate" an instance of it
      public FacebookManagerFB() { }
      public bool IsInited { get; private set; }
      public void Init()
      {
         var self = this;

         FB.Init( delegate() { self.IsInited = true;  Debug.LogInfo("Facebook.Init completed.", Debug.LogTag.Untagged); }, (bool isUnityShown) =>
         {
            Debug.LogInfo("Facebook.OnHideUnity: isUnityShown = " + isUnityShown, Debug.LogTag.Untagged);
         }, null);
      }

     
      #endregion

      #region IFacebookManager Implementation Detail
      public bool IsLoggedIn { get { return FB.IsLoggedIn; } }
      public string AccessToken{ get { return FB.AccessToken; } }
      public DateTime AccessTokenExpiresAt { get { return FB.AccessTokenExpiresAt; } }
      public string UserId { get { return FB.UserId; } }
      public string AppId { get { return FB.AppId; } }
      
      public void Login(Action onSucceed, Action onCancel, Action onFail)
      {
         if (onSucceed == null) { throw new ArgumentNullException("onSucceed"); }
         if (onCancel == null) { throw new ArgumentNullException("onCancel"); }
         if (onFail == null) { throw new ArgumentNullException("onFail"); }

         // Capture
         var self = this;

         // FB methods need to be marshalled to the UI thread
         ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("FB.Login", () => 
         {   
            // This will fire when the timeout expires, and, crucially, will
            // mark the login as handled, to ensure that it doesn't silently take
            // later on.
            var timer = new LoginTimer();

            var timeout = new Action(() => { self.OnLoginTimedOut(timer, onFail); });

            // Must be called on the UI thread.
            FB.Login(INITIAL_PERMISSIONS, delegate( FBResult result )
            {
               if (timer.isLoginCalledButYetToBeHandled == false)
               {
                  // Facebook has called back, but the timer has already expired, so don't do anything.
                  Debug.LogError("Login called back, but too late! Timeout already executed.", Debug.LogTag.Untagged);
               }
               else
               {
                  // Facebook handled the login request in time. 
                  // Set the flag to prevent the timeout from firing.
                  timer.isLoginCalledButYetToBeHandled = false;

                  self.LogFacebookResult("Login", result);

                  if (FB.IsLoggedIn) { onSucceed.Invoke(); }
                  else if (result.Text == CANCELLED) { onCancel.Invoke(); }
                  else { onFail.Invoke(); }
               }
            });

            // Remember to mark the timer as "active".
            timer.isLoginCalledButYetToBeHandled = true;

            // Start the timer
            DelayedAction.PerformAfterSeconds(LOGIN_TIMEOUT, timeout);
         }), false);
      }

      void OnLoginTimedOut(LoginTimer timer, Action onFail)
      {
         // Exit early if the login has already been handled
         if (timer.isLoginCalledButYetToBeHandled == false) { return; }

         // Mark the login as handled
         timer.isLoginCalledButYetToBeHandled = false;

         // From the user's perspective, this is a login failure
         onFail();
      }

      public void Logout()
      {
         // Facebook methods need to be marshalled to the UI thread
         ThreadMarshaller.Instance.CallMethodOnUIThread( new MarshallableAction("FB.Logout", () => { FB.Logout(); }), false );
      }
      
      public void GetPermissions(Action<ICollection<string>> permissions)
      {
         // Facebook methods need to be marshalled to the UI thread
         ThreadMarshaller.Instance.CallMethodOnUIThread( new MarshallableAction("FB.Logout", () => 
         { 
            FB.API("/me/permissions", HttpMethod.GET, delegate( FBResult result ) 
            { 
               LogFacebookResult("Check Permissions", result);               
            });
         }), false);
      }

      void LogFacebookResult(string operation, FBResult result)
      {
         Debug.LogInfo(string.Format("LogFacebookResult: operation = {0}\nresult: text = {1}\nerror = {2}", operation, result.Text, result.Error), Debug.LogTag.Untagged);
      }
      

      public bool HasPublishPermissions()
      {
         return true;
      }

      public void AuthorizePublish(Action onSucceed, Action onCancel, Action onFail)
      {
         if (onSucceed == null) { throw new ArgumentNullException("onSucceed"); }
         if (onCancel == null) { throw new ArgumentNullException("onCancel"); }
         if (onFail == null) { throw new ArgumentNullException("onFail"); }

         onSucceed();
      }

      public void FetchUserDetails(Action<IDictionary<string, object>> onComplete)
      {
         // FB methods need to be marshalled to the UI thread
         ThreadMarshaller.Instance.CallMethodOnUIThread( new MarshallableAction("FacebookFetchUserDetails", () => 
         {      
            FB.API("/me", HttpMethod.GET, delegate( FBResult result ) 
            { 
               LogFacebookResult("Fetch User Details", result);
               onComplete((IDictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(result.Text));

            });

         }), false);
      }

      public void Share(FacebookShareParameters args, Action onSucceed, Action onCancel, Action onFail)
      {
         if (onSucceed == null) { throw new ArgumentNullException("onSucceed"); }
         if (onCancel == null) { throw new ArgumentNullException("onCancel"); }
         if (onFail == null) { throw new ArgumentNullException("onFail"); }
         if (args == null) { throw new ArgumentNullException("args"); }

         // FB methods need to be marshalled to the UI thread
         ThreadMarshaller.Instance.CallMethodOnUIThread( new MarshallableAction("FacebookFetchUserDetails", () => 
         {      
            FB.Feed(string.Empty, args.Link, args.Name, args.Caption, args.Description, args.Picture,
               string.Empty, string.Empty, string.Empty, string.Empty, null,
               delegate(FBResult result)
               {
                  this.LogFacebookResult("Share", result);

               // Check for null results
               if (result == null || string.IsNullOrEmpty(result.Text))
               {
                  onFail();
                  return;
               }
               
               // Check for cancelled
               if (result.Text == CANCELLED)
               {
                  onCancel();
                  return;
               }

               // Deserialise the result
               Dictionary<string, object> resultDict;
               try
               { 
               	resultDict = (Dictionary<string, object>) Facebook.MiniJSON.Json.Deserialize(result.Text);
               }
               catch
               {
                  onFail();
                  return;
               }
               
               // Check for empty result dictionary
               if (resultDict == null)
               {
                  onFail();
                  return;
               }
               
               // Check for the two success types
               if (resultDict.ContainsKey("id")) { onSucceed(); return; }
               if (resultDict.ContainsKey("post_id")) { onSucceed(); return; }
               
               // If we get here, it's a fail
               onFail();
            });

         }), false);
      }
      #endregion
      #region Class Definitions
      class LoginTimer
      {
         public bool isLoginCalledButYetToBeHandled = false;
      }
      #endregion
   }
}
