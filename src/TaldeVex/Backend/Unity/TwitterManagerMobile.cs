/*
 * Abstract base for mobile Twitter managers that keeps the initialised flag set by subclasses in
 * Init. It also supplies three helpers that bridge TwitterManager's static events to per-call
 * delegates. Each helper calls TwitterManager.ResetSubscriptions and then attaches handlers that
 * detach themselves when they fire, before forwarding to the caller. A subclass must therefore
 * call the helper before it triggers the native action.
 */
using System;
using System.Collections;
using Elvator.Business.Control.Interface;
using UnityEngine;
using MisaTro.Services;



namespace TaldeVex.Backend.Unity
{
	public abstract class TwitterManagerMobile : ITwitterManager
	{
		/// <summary>
		/// Only a subclass's Init sets this; IsInited just reports it.
		/// </summary>
		protected bool _isInited = false;
		
		public bool IsInited()
		{
			return _isInited;
		}
		
		public abstract void Init(string key, string secret);
		public abstract bool IsLoggedIn();
		public abstract void Logout();
		public abstract void Login(Action<string> onSucceed, Action<string> onFailWithReason);
		public abstract string GetAccessToken();
		public abstract void FetchUserDetails(Action<object> onSucceed, Action<string> onFailWithReason);
		public abstract bool IsSystemTweetComposerSupported();
		public abstract void TweetWithSystemTweetComposer(string tweetText, Action onSucceed, Action<string> onFailWithReason);
		public abstract void TweetDirectToTwitterAPI(string tweetText, Action<object> onSucceed, Action<string> onFailWithReason);
		public abstract string GetJson(IDictionary dict);
		public abstract string GetJson(IList list);
		
		protected void SetLoginCallbacks(Action<string> onSucceed, Action<string> onFailWithReason)
		{
			// Both are declared as null first so each lambda can name its own variable to
			// unsubscribe, because C# rejects reading a local inside its own initializer.
			Action<string> onLoginSucceeded = null;
			Action<string> onLoginFailed = null;
	       
	       	TwitterManager.ResetSubscriptions();
	        	onLoginSucceeded = (screenName) => 
        		{
        			// Removing this handler before forwarding means a later login-succeeded event
        			// is not delivered to this caller's onSucceed again.
        			TwitterManager.loginSucceededEvent -= onLoginSucceeded;
           		 	onSucceed (screenName);
	        		};

			onLoginFailed = (error) => 
				{
					TwitterManager.loginFailedEvent -= onLoginFailed;
					onFailWithReason(error);
				};
			
			TwitterManager.loginSucceededEvent += onLoginSucceeded;
			TwitterManager.loginFailedEvent += onLoginFailed;
		}
	
		protected void SetRequestCallbacks(Action<object> onSucceed, Action<string> onFailWithReason)
		{
			Action<object> onRequestSucceeded = null;
			Action<string> onRequestFailed = null;
	       
	        	TwitterManager.ResetSubscriptions();
				onRequestSucceeded = (reqResult) => 
	        		{
					TwitterManager.requestDidFinishEvent -= onRequestSucceeded;
	            		onSucceed(reqResult);
	        		};
				
				onRequestFailed = (error) => 
	        		{
					TwitterManager.requestDidFailEvent -= onRequestFailed;
	            		onFailWithReason(error);
	        		};
				
				TwitterManager.requestDidFinishEvent += onRequestSucceeded;
				TwitterManager.requestDidFailEvent += onRequestFailed;
		}

		protected void SetSystemTweetComposerCallbacks(Action onSucceed, Action<string> onFailWithReason)
		{
			Action<bool> onComposeCompleted = null;

	       		TwitterManager.ResetSubscriptions();

			// The composer reports a single bool, so both outcomes share one handler, and a false
			// result becomes a fixed message for onFailWithReason.
			onComposeCompleted = (didSucceed) => 
	    			{
				TwitterManager.tweetSheetCompletedEvent -= onComposeCompleted;
				if (didSucceed)
				{
					onSucceed();
				}
				else
				{
					onFailWithReason("Tweet sheet cancelled or failed.");
				}
			};

			TwitterManager.tweetSheetCompletedEvent += onComposeCompleted;
		}
	}
}
