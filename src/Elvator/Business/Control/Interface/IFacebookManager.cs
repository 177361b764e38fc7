/*
 * Describes a Facebook session: initialise, log in to get an access token with its expiry and the
 * user id, check or request publish permission, fetch user details as a key-value map, and share.
 * Login, authorisation and sharing report through separate success, cancel and failure callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Elvator.Business.Control.Interface
{
    public interface IFacebookManager
    {
        bool IsInited { get; }
        void Init();
    
        bool IsLoggedIn { get; }
        string AccessToken { get; }
        DateTime AccessTokenExpiresAt { get; }
        string UserId { get; }
        string AppId { get; }
    
        void Login(Action onSucceed, Action onCancel, Action onFail);
        void Logout();
        bool HasPublishPermissions();
        void AuthorizePublish(Action onSucceed, Action onCancel, Action onFail);
        void FetchUserDetails(Action<IDictionary<string,object>> onComplete);
        void Share(FacebookShareParameters args, Action onSucceed, Action onCancel, Action onFail);
    }
}
