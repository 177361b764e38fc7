/*
 * Posts a Facebook share built from five caller-supplied strings and reports each stage through
 * the RequestStatus constants. ExecuteAsync logs in first if the Facebook manager is not logged
 * in; CheckAuthorized then asks for publish permission only when it is missing, and Share posts
 * the stored parameters. A step that waits on a network callback continues on a worker thread
 * through ThreadMarshaller, and any cancel or failure sets its status and stops the chain. Each
 * step sleeps half a second on its thread before acting.
 */
using System;
using System.Linq;
using System.Threading;

using Elvator.Business.Control.Controller;
using Elvator.Business.Control.Interface;

using TaldeVex.Backend.Com;

using TaldeVex.Core.Controller;

using MisaTro.Services;

namespace Elvator.Business.Control.Flow
{
	public class ShareToFacebook : TaldeVex.Domain.Request.BaseRequest
	{
		public class ReturnCodes : TaldeVex.Domain.Request.BaseRequest.ReturnCodes
		{
		}
		/// <summary>
		/// A run moves through the login, authorize and share groups in that order. The login and
		/// authorize groups are skipped when already satisfied, so a run can go straight to
		/// SHARING.
		/// </summary>
		public class RequestStatus : TaldeVex.Domain.Request.BaseRequest.RequestStatus
		{
			#region Login status
			/// <summary>
			/// We are logging in with facebook
			/// </summary>
			public const string LOGGING_IN = "LOGGING_IN";

			/// <summary>
			/// Login failed, and facebook provided error (That is, the user did not cancel)
			/// </summary>
			public const string LOGIN_FAILED = "LOGIN_FAILED";

			/// <summary>
			/// Login was cancelled, indiciating that the user cancelled logging in
			/// </summary>
			public const string LOGIN_CANCELLED = "LOGIN_CANCELLED";

			/// <summary>
			/// Login has succeeded with facebook.
			/// </summary>
			public const string LOGIN_SUCCEEDED = "LOGIN_SUCCEEDED";
			#endregion

			#region Authorize status
			/// <summary>
			/// We are asking facebook for publish permissions
			/// </summary>
			public const string AUTHORIZING_PUBLISH = "AUTHORIZING_PUBLISH";
			/// <summary>
			/// Asking for publish permission failed, and facebook provided error (That is, the user did not cancel)
			/// </summary>
			public const string AUTHORIZE_PUBLISH_FAILED = "AUTHORIZE_PUBLISH_FAILED";
			/// <summary>
			/// Asking for publish permission was cancelled by the user
			/// </summary>
			public const string AUTHORIZE_PUBLISH_CANCELLED = "AUTHORIZE_PUBLISH_CANCELLED";
			/// <summary>
			/// Asking for publish permission succeeded with facebook, and we are ready to share
			/// </summary>
			public const string AUTHORIZE_PUBLISH_SUCCEEDED = "AUTHORIZE_PUBLISH_SUCCEEDED";
			#endregion

			#region Share status
			/// <summary>
			/// We are sharing with facebook
			/// </summary>
			public const string SHARING = "SHARING";
			/// <summary>
			/// Sharing failed, and facebook provided error (That is, the user did not cancel)
			/// </summary>
			public const string SHARE_FAILED = "SHARE_FAILED";
			/// <summary>
			/// Sharing was cancelled by the user
			/// </summary>
			public const string SHARE_CANCELLED = "SHARE_CANCELLED";
			/// <summary>
			/// Sharing succeeded with facebook
			/// </summary>
			public const string SHARE_SUCCEEDED = "SHARE_SUCCEEDED";
			#endregion Share status
		}

		//dependencies
		private SocialController _social;

		//ctor params
		private FacebookShareParameters _shareParameters;

		/// <summary>
		/// Each argument must be non-null but may be empty. The values are copied into one
		/// FacebookShareParameters object that Share hands to the manager.
		/// </summary>
		public ShareToFacebook(string link, string name, string caption, string description, string picture)
		{
			if(link == null)
			{
				throw new ArgumentNullException("link");
			}
			if(name == null)
			{
				throw new ArgumentNullException("name");
			}
			if(caption == null)
			{
				throw new ArgumentNullException("caption");
			}
			if(description == null)
			{
				throw new ArgumentNullException("description");
			}
			if(picture == null)
			{
				throw new ArgumentNullException("picture");
			}

			this._shareParameters = new FacebookShareParameters()
			{
				Link = link,
				Name = name,
				Caption = caption,
				Description = description,
				Picture = picture
			};
		}

		protected override void ExecuteAsync()
		{
			// Resolved when the request executes rather than when it is built.
			this._social = ControllerRepository.GetSocialControllerInstance();

			//validate initedness:
			if(!this._social.Facebook.IsInited)
			{
				Debug.LogError("LOGIC FAIL: social controller not initialized despite being retreived from controller repo");
				this.Status = "LOGIC_FAILURE";
				return;
			}

			//the user must be logged in, because this flow should not be called if the user has not linked their account
			//	(the flow for linking will also perform the login).
			Debug.LogInfo("Asking if is logged in.");
			Thread.Sleep(500);
			if(!this._social.Facebook.IsLoggedIn)
			{
				Debug.LogError
				(
					"Trying to share, but user is not logged in, indicating the link flow was not run first." +
					"This is currently not desired behavior, but it will work as a guard against edge cases."
				);

				// Clears stored Facebook details before the recovery login. The share path itself
				// never reads them.
				this._social.SetFacebookDetailsStale();

				//this is a 'hacky' way too recover in an edge case - logging in to share when we should have 
				//logged in when we linked. It should not ever be a normal path
				this.Login();
			}
			else
			{
				//then always check the user authorized button press - that is what sharing is.
				this.CheckAuthorized();
			}
		}

		
		#region task chain
		private void Login()
		{
			Debug.LogInfo("Facebook Login.");
			Thread.Sleep(500);
			this.Status = RequestStatus.LOGGING_IN;

			// Success continues to CheckAuthorized on a worker thread. Cancel and failure log out
			// and end the chain.
			this._social.Facebook.Login
			(
				() =>
				{
					Debug.LogInfo("Facebook Login succeeded.");
					this.Status = RequestStatus.LOGIN_SUCCEEDED;

					//the login callback must be marshalled to a worker thread:
					ThreadMarshaller.Instance.CallMethodOnWorkerThread
					(
						() =>
						{
							this.CheckAuthorized();
						}
					);
				},
				() => //on user cancel:
				{
					Debug.LogWarning("Facebook Login cancelled");
					this._social.Facebook.Logout();

					this.Status = RequestStatus.LOGIN_CANCELLED;
				},
				() =>
				{
					this._social.Facebook.Logout();
					Debug.LogWarning("Facebook Login failed");
					this.Status = RequestStatus.LOGIN_FAILED;
				}
			);
		}
		private void CheckAuthorized()
		{
			Debug.LogInfo("Facebook CheckAuthorized.");
			Thread.Sleep(500);
			// Checked on every run. With permission already granted, no prompt is shown and Share
			// runs directly.
			if(!this._social.Facebook.HasPublishPermissions())
			{
				this.AuthorizePublish();
			}
			else
			{
				this.Share();
			}
		}
		private void AuthorizePublish()
		{
			Debug.LogInfo("Facebook AuthorizePublish.");
			this.Status = RequestStatus.AUTHORIZING_PUBLISH;
			Thread.Sleep(500);
			// Unlike the login callbacks, cancel and failure here leave the session logged in, so
			// a later run goes straight to CheckAuthorized.
			this._social.Facebook.AuthorizePublish
			(
				() =>
				{
					Debug.LogInfo("Facebook Authorize Publish succeeded.");
					this.Status = RequestStatus.AUTHORIZE_PUBLISH_SUCCEEDED;

					//the authorize callback must be marshalled to a worker thread:
					ThreadMarshaller.Instance.CallMethodOnWorkerThread
					(
						() =>
						{
							this.Share();
						}
					);
				},
				() => //on user cancel:
				{
					Debug.LogWarning("Facebook Authorize Publish failed");
					this.Status = RequestStatus.AUTHORIZE_PUBLISH_CANCELLED;
				},
				() =>
				{
					Debug.LogWarning("Facebook Authorize Publish failed");
					this.Status = RequestStatus.AUTHORIZE_PUBLISH_FAILED;
				}
			);
		}

		/// <summary>
		/// Share's callbacks only set a final status, so no further step is handed to a worker
		/// thread.
		/// </summary>
		private void Share()
		{
			Debug.LogInfo("Facebook Share.");
			//first update status
			this.Status = RequestStatus.SHARING;

			//wait half a second, to show the animation
			Thread.Sleep(500);

			this._social.Facebook.Share
			(
				this._shareParameters,
				() => //on success
				{
					Debug.LogInfo("Facebook Share succeeded");
					this.Status = RequestStatus.SHARE_SUCCEEDED;
				},
				() => //on user cancel:
				{
					Debug.LogWarning("Facebook Share was cancelled");
					this.Status = RequestStatus.SHARE_CANCELLED;
				},
				() => //on failure
				{
					Debug.LogWarning("Facebook Share failed");
					this.Status = RequestStatus.SHARE_FAILED;
				}
			);
		}
		#endregion task chain
	}
}
