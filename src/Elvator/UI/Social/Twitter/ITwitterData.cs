/*
 * Disposable data for the Twitter view: its controller, the user's icon URL, full name and Twitter
 * name, and the base tweet text.
 */
using System;

namespace Elvator.UI.Social.Twitter
{
    public interface ITwitterData : IDisposable
    {
        TwitterViewController Controller { get; set; }
        string _userIconURL { get; }
        string _userFullName { get; }
        string _userTwitterName { get; }
        string _tweetBaseText { get; }
    }
}
