/*
 * Describes a Weibo session: initialise, log in, and share a message with an image given as a
 * string or as raw bytes. Callbacks report a bool result.
 */
using System;

namespace Elvator.Business.Control.Interface
{
    public interface IWeiboManager
    {
        bool IsInited { get; }
        void Init();

        bool IsLoggedIn { get; }
        void Login(Action<bool> onFinished);
        void Logout();

        void Share (string message, string image, Action<bool> onFinished);
        void Share (string message, byte [] image, Action<bool> onFinished);
    }
}
