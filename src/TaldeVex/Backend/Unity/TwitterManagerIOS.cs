/*
 * Implements the mobile Twitter manager on top of the TwitterBinding calls. Apart from Init and
 * the two GetJson overloads, every method wraps its work in a lambda handed to
 * ThreadMarshaller.Instance. It either waits for a value and casts it, or waits until the lambda
 * is done. Calls whose result arrives later first register one-shot handlers through the base
 * class's Set...Callbacks helpers and only then start the native action. Their outcome therefore
 * reaches the caller's delegates through TwitterManager events, not through a return value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Elvator.Business.Control.Interface;
using Prime31;
using UnityEngine;
using MisaTro.Services;



namespace TaldeVex.Backend.Unity
{
	public class TwitterManagerIOS : TwitterManagerMobile
	{
		public override void Init(string key, string secret)
		{
			TwitterBinding.init(key, secret);
			
			_isInited = true;
		}
	
	    public override bool IsLoggedIn()
	    {
			// The marshaller hands back an object, so the result is unboxed to bool here.
			return (bool) ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillReturn(new MarshallableFunc("TwitterIsLoggedIn",() => TwitterBinding.isLoggedIn()));
	    }
	    
	    public override void Login(Action<string> onSucceed, Action<string> onFailWithReason)
	    {
			ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillDone(new MarshallableAction("TwitterLogin",() =>
			                 {
				// Handlers are subscribed before the dialog opens, so any login event it raises
				// already has a listener; the outcome reaches the caller only through onSucceed or
				// onFailWithReason.
				SetLoginCallbacks(onSucceed, onFailWithReason);
				TwitterBinding.showLoginDialog();
				}));
		}

	    public override void Logout()
	    {
	      ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillDone(new MarshallableAction("TwitterLogout",() => TwitterBinding.logout()));
	    }

	    public override string GetAccessToken()
	    {
	        return (string) ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillReturn(new MarshallableFunc("TwitterGetAccessToken",() =>
                {
					// The token comes from the stored player preference rather than from the
					// binding; Unity returns an empty string when that key is absent.
					return PlayerPrefs.GetString("kLoggedInUser");
                }));
	    }

	    public override void FetchUserDetails(Action<object> onSucceed, Action<string> onFailWithReason)
	    {
			ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillDone(new MarshallableAction("TwitterFetchUserDetails",() => {
				// This uses the generic request handlers, so the verify_credentials result reaches
				// onSucceed as whatever object requestDidFinishEvent carries.
				SetRequestCallbacks(onSucceed, onFailWithReason);
				TwitterBinding.performRequest("GET", "1.1/account/verify_credentials.json", null);
			}));
		}

	    public override bool IsSystemTweetComposerSupported()
	    {
			return (bool) ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillReturn(new MarshallableFunc("TwitterIsComposerSupported",() => TwitterBinding.isTweetSheetSupported()));
	    }
	   

	    public override void TweetWithSystemTweetComposer(string tweetText, System.Action onSucceed, System.Action<string> onFailWithReason)
	    {
			ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillDone(new MarshallableAction("TwitterTweetWithComposer",
			                 () => {
				SetSystemTweetComposerCallbacks(onSucceed, onFailWithReason);
				TwitterBinding.showTweetComposer(tweetText);
			}));
		}

	    public override void TweetDirectToTwitterAPI(string tweetText, Action<object> onSucceed, Action<string> onFailWithReason)
	    {
			ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillDone(new MarshallableAction("TwitterTweetDirect",() => {
				// Posting reports through the same request events as FetchUserDetails, so
				// onSucceed receives the raw request result object.
				SetRequestCallbacks(onSucceed, onFailWithReason);
				TwitterBinding.postStatusUpdate(tweetText);
			}));
		}

	    public override string GetJson(IDictionary dict)
	    {
	    	// Serialization goes through the toJson extension methods on IDictionary and IList.
	    	return dict.toJson();
	    }

	    public override string GetJson(IList list)
	    {
	    	return list.toJson();
	    }
	}
}
