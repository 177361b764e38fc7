using System;
using System.Collections;
using System.Collections.Generic;
using MisaTro.Tests.Integration;
using MisaTro.Services;
using Elvator.Business.Native;

namespace Elvator.Business.Tests.Integration
{
   /// <summary>
   /// Concrete subclass of MisaTro.Tests.Integration.BaseTest that 
   /// represents a integration test for FacebookManagerFB.
   /// </summary>
   public class FacebookManagerFBTest : BaseTest
   {      
      FacebookManagerFB subject;
      bool wait;
      
      protected override IEnumerator Run()
      {
         // Declare a copy of the expected inited stated to increase readability
         var inited = true;
         
         // Instantiate the subject
         this.subject = new FacebookManagerFB();
         
         // Verify that a newly instantiated FacebookManagerFB is not inited
         Assert.That(subject.IsInited == false);
         
         // Initialise the subject
         this.subject.Init();
         
         // Wait for the subject to initialise
         while (this.subject.IsInited == false) yield return null;
         
         // Logout to put the subject into a known state
         FB.Logout();
         
         // Verify that the subject is now initialised
         Assert.That(this.subject.IsInited == inited);
         
         // Verify that the subject is not yet logged in
         Assert.That(subject.IsLoggedIn == false);
         
         // Verify that the UserId is null or empty
         Assert.IsNullOrEmpty(this.subject.UserId);

         // Verify that the AppId is not null or empty
         Assert.IsNotNullOrEmpty(this.subject.AppId);

         // Verify that the Access token is null or empty
         Assert.IsNullOrEmpty(this.subject.AccessToken);

         // Verify that the AccessTokenExpiresAt is zero until facebook logs in
         Assert.That(this.subject.AccessTokenExpiresAt == default(DateTime));

         // Skip a second between each sub test
         yield return new UnityEngine.WaitForSeconds(1.0f);
         
         // Test Login
         Debug.LogInfo("Login", Debug.LogTag.Untagged);
         this.wait = true;
         this.subject.Login(new Action(this.OnLoginSucceeded),
                            new Action(this.OnLoginCancelledOrFailed),
                            new Action(this.OnLoginCancelledOrFailed));

         // Wait for callback
         while (this.wait) yield return null;

         yield return new UnityEngine.WaitForSeconds(1.0f);
         
         // Test FetchUserDetails
         Debug.LogInfo("FetchUserDetails", Debug.LogTag.Untagged);
         this.wait = true;
         this.subject.FetchUserDetails(new Action<IDictionary<string, object>>(this.OnFetchUserDetails));

         // Wait for callback
         while (this.wait) yield return null;

         // Clean up reference to the subject
         this.subject = null;
         
         yield break;
      }
      
      void OnLoginSucceeded()
      {
         Debug.LogInfo("OnLoginSucceeded", Debug.LogTag.Untagged);
         
         var loggedIn = true;
         
         // Verify that the subject is logged in
         Assert.That(this.subject.IsLoggedIn == loggedIn);
         
         // Verify that the UserId is not null or empty
         Assert.IsNotNullOrEmpty(this.subject.UserId);


         // Verify that the Access token is not null or empty
         Assert.IsNotNullOrEmpty(this.subject.AccessToken);

         this.wait = false;
      }
      
      void OnLoginCancelledOrFailed()
      {
         Debug.LogInfo("OnLoginCancelledOrFailed", Debug.LogTag.Untagged);
         
         // Verify that the subject is not logged in
         Assert.That(this.subject.IsLoggedIn == false);

         // Verify that the UserId is null or empty
         Assert.IsNullOrEmpty(this.subject.UserId);

         // Verify that the Access token is null or empty
         Assert.IsNullOrEmpty(this.subject.AccessToken);

         IntegrationTest.Fail(this.gameObject, "login failed... perhaps you didn't login within the timeout?");
         
         // Implicitally stop test
         base.StopAllCoroutines();
      }
      
      void OnFetchUserDetails(IDictionary<string, object> dict)
      {
         Debug.LogInfo("OnFetchUserDetailsSucceeded", Debug.LogTag.Untagged);
         
         Assert.That(dict != null);
         Assert.That(dict.ContainsKey("id"));
         Assert.That(dict.ContainsKey("name"));
         
         this.wait = false;
      }
      
      void OnShareSucceeded()
      {
         Debug.LogInfo("OnShareSucceeded", Debug.LogTag.Untagged);
         this.wait = false;
      }
      
      void OnShareCancelledOrFailed()
      {
         Debug.LogInfo("OnShareCancelledOrFailed", Debug.LogTag.Untagged);
         
         IntegrationTest.Fail(this.gameObject, "share failed or was cancelled... :(");
         
         // Implicitally stop test
         base.StopAllCoroutines();
      }
   }
}
