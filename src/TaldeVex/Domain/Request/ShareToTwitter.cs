/*
 * Posts a tweet through the social controller's Twitter client, logging the user in first when
 * needed. ExecuteAsync resolves the social controller and stops with LOGIC_FAILURE if Twitter is
 * not initialized. Otherwise it either calls Share directly or runs Login, whose success callback
 * calls Share. Each client callback is moved onto a new thread through ThreadMarshaller before it
 * touches Status. Status moves through LOGGING_IN, LOGIN_SUCCEEDED and SHARING to a SHARE_
 * outcome, or stops at LOGIN_FAILED or LOGIN_CANCELLED.
 */
using System;
using MisaTro.Model;
using MisaTro.Services;


using TaldeVex.Domain.Model;

using Elvator.Business.Control.Controller;

namespace TaldeVex.Domain.Request
{
	public class ShareToTwitter : BaseRequest
	{
		public class ReturnCodes: BaseRequest.ReturnCodes {}

		public new class RequestStatus: BaseRequest.RequestStatus {
			public const string LOGGING_IN = "LOGGING_IN";
			public const string LOGIN_FAILED = "LOGIN_FAILED";
			public const string LOGIN_CANCELLED = "LOGIN_CANCELLED";
			public const string LOGIN_SUCCEEDED = "LOGIN_SUCCEEDED";

			public const string SHARING = "SHARING";
			public const string SHARE_FAILED = "SHARE_FAILED";
			public const string SHARE_CANCELLED = "SHARE_CANCELLED";
			public const string SHARE_SUCCEEDED = "SHARE_SUCCEEDED";

		}

		private SocialController _social;
		string _tweetText;

		/// <summary>
		/// A null text is rejected before anything is stored.
		/// </summary>
		public ShareToTwitter (string tweetText)
		{
			if (tweetText == null) {
				throw new ArgumentNullException ("tweetText");
			}
			_tweetText = tweetText;
			MisaTro.Services.Debug.LogDebug("tweetText = "+tweetText);
		}

		protected override void ExecuteAsync ()
		{
			_social = TaldeVex.Core.Controller.ControllerRepository.GetSocialControllerInstance ();

			if (!_social.Twitter.IsInited()) {
				MisaTro.Services.Debug.LogError("LOGIC FAIL: social controller not initialized despite being retreived from controller repo");
				this.Status = RequestStatus.LOGIC_FAILURE;
				return;
			}

			// When the client is not logged in, the stored Twitter details are marked stale before
			// the new login starts.
			if (!_social.Twitter.IsLoggedIn()) {
				MisaTro.Services.Debug.LogError("Trying to share, but user is not logged in, indicating the link flow was not run first." +
				                                   "This is currently not desired behavior, but it will work as a guard against edge cases.");
				_social.SetTwitterDetailsStale();
				Login();
			} else {
				Share ();
			}
		}

		/// <summary>
		/// Success hands over to Share on a new thread. Failure ends the request, and
		/// IsP31ReasonACancellation decides between LOGIN_CANCELLED and LOGIN_FAILED from the
		/// reason string.
		/// </summary>
		private void Login ()
		{
			this.Status = RequestStatus.LOGGING_IN;
			_social.Twitter.Login (
					(string screenName) => {
						ThreadMarshaller.Instance.CallMethodOnNewThread(()=>{
							MisaTro.Services.Debug.LogInfo ("Twitter Login succeeded with screenName = " + screenName);
							this.Status = RequestStatus.LOGIN_SUCCEEDED;
							Share ();
						});
					},
					(string reason) => {
						ThreadMarshaller.Instance.CallMethodOnNewThread(()=>{
							if (SocialController.IsP31ReasonACancellation (reason)) {
								MisaTro.Services.Debug.LogWarning ("Twitter Login cancelled with reason = " + reason);
								this.Status = RequestStatus.LOGIN_CANCELLED;
							} else {
								MisaTro.Services.Debug.LogWarning ("Twitter Login failed with reason = " + reason);
								this.Status = RequestStatus.LOGIN_FAILED;
							}
						});
					} 
		 	);
		}

		/// <summary>
		/// Sends the stored text straight to the Twitter API. The success data is only logged, and
		/// a failure reason is split into cancellation or failure the same way as in Login.
		/// </summary>
		private void Share() {
			this.Status = RequestStatus.SHARING;
			_social.Twitter.TweetDirectToTwitterAPI (
					_tweetText,
					(object data) => {
						ThreadMarshaller.Instance.CallMethodOnNewThread(() => {
							MisaTro.Services.Debug.LogInfo("Tweet succeeded: data = "+data);
							this.Status = RequestStatus.SHARE_SUCCEEDED;
						});
					},
					(string reason) => {
						ThreadMarshaller.Instance.CallMethodOnNewThread(() => {
							if(SocialController.IsP31ReasonACancellation(reason)){
								MisaTro.Services.Debug.LogWarning("Tweet cancelled: reason = "+reason);
								this.Status = RequestStatus.SHARE_CANCELLED;
							} else {
								MisaTro.Services.Debug.LogError("Tweet failed: reason = "+reason);
								this.Status = RequestStatus.SHARE_FAILED;
							}
						});
					}
			);
		}
	}
}
