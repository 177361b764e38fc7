/*
 * The editor's Twitter manager does no network work: Init only sets a flag, the user is never
 * logged in, and login, detail fetches and both tweet paths fail at once through onFailWithReason
 * without calling onSucceed. The token and JSON methods return fixed text instead of real data.
 */
using System;
using Elvator.Business.Control.Interface;
using MisaTro.Services;
using MisaTro.Utilities;

namespace TaldeVex.Backend.Unity
{
	public sealed class TwitterManagerEditor : ITwitterManager
	{
		public static event Action<string> loginFailedEvent;
		
		private bool _isInited = false;
		public void Init( string key, string secret )
		{
			_isInited = true;
		}
		
		public bool IsInited()
		{
			return _isInited;
		}
		
		public bool IsLoggedIn()
		{
			return false;
		}
		
		public void Login(Action<string> onSucceed, Action<string> onFailWithReason)
		{
			onFailWithReason("Cannot login to Twitter in editor. Not implemented.");
		}
		
		public void Logout()
		{
		}
		
		/// <summary>
		/// Returns a non-null message instead of null, so a caller that tests only for null will
		/// treat it as a token.
		/// </summary>
		public string GetAccessToken()
		{
			Debug.LogWarning("No access token on editor");
			return "No access token on editor";
		}
		
		public void FetchUserDetails(Action<object> onSucceed, Action<string> onFailWithReason)
		{
			onFailWithReason("No user in editor. Not implemented.");
		}
		
		public bool IsSystemTweetComposerSupported()
		{
			return false;
		}
		
		public void TweetWithSystemTweetComposer(string tweetText, 
			Action onSucceed, Action<string> onFailWithReason)
		{
			onFailWithReason("Cannot tweet in editor. Not implemented.");
		}
		
		public void TweetDirectToTwitterAPI(string tweetText, 
			Action<object> onSucceed, Action<string> onFailWithReason)
		{
			onFailWithReason("Cannot tweet in editor. Not implemented.");
		}

		/// <summary>
		/// Ignores its input; both overloads return the same fixed text, which is not valid JSON.
		/// </summary>
		public string GetJson(System.Collections.IDictionary dict)
		{
			return "Not implemented in editor.";
		}
		
		public string GetJson(System.Collections.IList list)
		{
			return "Not implemented in editor.";
		}
	}
}
