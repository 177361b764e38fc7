/*
 * Describes Twitter access: initialise with a key and secret, log in, then tweet through the
 * system composer when IsSystemTweetComposerSupported allows it, or straight to the API. Failures
 * carry a reason string, and GetJson turns a dictionary or list into text.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Elvator.Business.Control.Interface
{
    public interface ITwitterManager
    {
        bool IsInited();
        void Init(string key, string secret);

        bool IsLoggedIn();
        void Login (Action<string> onSucceed, Action<string> onFailWithReason);
        void Logout();

        string GetAccessToken();

        bool IsSystemTweetComposerSupported();
        void TweetWithSystemTweetComposer(string tweetText, Action onSucceed, Action<string> onFailWithReason);
        void TweetDirectToTwitterAPI(string tweetText, Action<object> onSucceed, Action<string> onFailWithReason);

        void FetchUserDetails(Action<object> onSucceed, Action<string> onFailWithReason);

        string GetJson (IDictionary dict);
        string GetJson (IList list);
    }
}
