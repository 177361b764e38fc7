/*
 * The Android Twitter manager wraps each call into the native Twitter plugin in a function or
 * action, runs it on the UI thread and blocks the caller until it finishes. Operations with remote
 * results (login, fetching user details, posting) only register callbacks and start the work, so
 * their outcomes arrive later through those callbacks. The access token is read directly from the
 * plugin's Android shared preferences, and the system tweet composer is reported as unsupported.
 */
using System;
using Elvator.Core;
using Elvator.Business.Control.Interface;
using Elvator.Business.Control.Controller;
using TaldeVex.Core.Controller;
using MisaTro.Services;
using TaldeVex.Backend.Com;

using UnityEngine;

namespace TaldeVex.Backend.Unity
{
	public class TwitterManagerAndroid : TwitterManagerMobile
	{
		public TwitterManagerAndroid ()
		{
		}
		
		/// <summary>
		/// Marks the manager initialized right after handing the key and secret to the plugin; the
		/// flag comes from the base class.
		/// </summary>
		public override void Init( string key, string secret )
		{
			TwitterAndroid.init( key, secret );
			_isInited = true;
		}
		
		public override bool IsLoggedIn()
		{
			// The boxed result of the UI-thread call is unboxed to bool, so the lambda must always
			// return a bool.
			return (bool) ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillReturn(
				new MarshallableFunc("TwitterIsLoggedIn", () => {
					return TwitterAndroid.isLoggedIn();
				}
			), false);
		}
		
		public override void Login(Action<string> onSucceed, Action<string> onFailWithReason)
		{
			// Callbacks are registered before the dialog opens so they are in place for its
			// response; the blocking wait covers only these two steps, not the login itself.
			ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillDone(
				new MarshallableAction("TwitterLogin", () => {
					SetLoginCallbacks(onSucceed, onFailWithReason);
					TwitterAndroid.showLoginDialog();
			    } 
			), false);
			
			// NOTE: Android login takes a while, so make sure that for the next
			// handler invocation we don't immediately query GetAccessToken something
			
		}
		
		public override void Logout()
		{
			ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillDone(
				new MarshallableAction("TwitterLogout", () => {
					TwitterAndroid.logout();
			    } 
			), false);
		}
		
		public override string GetAccessToken() {
			return (string) ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillReturn(
				new MarshallableFunc("TwitterGetAccessToken", () => {
					// Reads the saved token from the activity's private shared preferences (mode
					// 0); getString returns null when nothing is stored, so callers then get null.
					using (AndroidJavaClass jc 			= new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					using (AndroidJavaObject jo 			= jc.GetStatic<AndroidJavaObject>("currentActivity"))
					using (AndroidJavaObject twitterPrefs 	= jo.Call<AndroidJavaObject>("getSharedPreferences", "Twitter_Preferences", 0))
					{
						string accessToken 				= twitterPrefs.Call<string>("getString", "auth_key", null);
						string accessTokenSecret		= twitterPrefs.Call<string>("getString", "auth_secret_key", null);
						return accessToken;
					}
			    } 
			), false);
		}

		// Needed to fetch screen name
		public override void FetchUserDetails(Action<object> onSucceed, Action<string> onFailWithReason)
		{			
			ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillDone(
				new MarshallableAction("TwitterFetchUserDetails", () => {
					SetRequestCallbacks(onSucceed, onFailWithReason);
					// The response goes to the callbacks set just above; this endpoint returns the
					// account behind the stored credentials, which supplies the screen name.
					TwitterAndroid.performRequest("GET", "1.1/account/verify_credentials.json");
			    } 
			), false);
		}

		public override bool IsSystemTweetComposerSupported()
		{
			return false;
		}

		public override void TweetWithSystemTweetComposer(string tweetText, Action onSucceed, Action<string> onFailWithReason)
		{
			// Fails synchronously through onFailWithReason and never calls onSucceed, matching
			// IsSystemTweetComposerSupported returning false.
			onFailWithReason("System tweet composer not supported");
		}

		/// <summary>
		/// Returns srcString untouched when it or oldValue is null or empty, which also keeps
		/// string.Replace from throwing on an empty oldValue.
		/// </summary>
		string ReplaceString(string srcString, string oldValue, string newValue)
		{
			if (string.IsNullOrEmpty(srcString) || string.IsNullOrEmpty(oldValue))
				return srcString;
			return srcString.Replace(oldValue, newValue);
		}
		
		public override void TweetDirectToTwitterAPI(string tweetText, 
			Action<object> onSucceed, Action<string> onFailWithReason)
		{
			// Every asterisk becomes a plus before posting, so "a*b*c" is sent as "a+b+c"; a null
			// or empty tweet passes through as it is.
			tweetText = ReplaceString(tweetText, "*", "+");
			
			ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillDone(
				new MarshallableAction("TwitterTweetDirect", () => {
					SetRequestCallbacks(onSucceed, onFailWithReason);
					// NOTE: May need to find a workaround if tweetText contains '%'...
					TwitterAndroid.postStatusUpdate(tweetText);
			    } 
			), false);
		}

		// helper method
		public override string GetJson(System.Collections.IDictionary dict)
		{
			// Serializes through the plugin's JSON extension methods; the IList overload below
			// does the same for lists.
			return Prime31.JsonExtensions.toJson(dict);
		}
		
		public override string GetJson(System.Collections.IList list)
		{
			return Prime31.JsonExtensions.toJson(list);
		}

	}
}
