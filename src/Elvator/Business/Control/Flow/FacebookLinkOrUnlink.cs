/*
 * Runs the Facebook link or unlink request as a chain of steps, each reporting progress through
 * Status. If the Facebook manager is not logged in, or is logged in while the social controller
 * holds no details, it logs in, fetches and stores the user's details, then binds; otherwise it
 * binds at once. Details are needed even for unlinking because the controller's unbind throws
 * without them. Network callbacks hand the next step to a worker thread through ThreadMarshaller.
 */
using System;
using System.Linq;
using System.Threading;

using Elvator.Business.Control.Controller;

using TaldeVex.Backend.Com;

using TaldeVex.Core.Controller;

using MisaTro.Services;

namespace Elvator.Business.Control.Flow
{
	public class FacebookLinkOrUnlink : TaldeVex.Domain.Request.BaseRequest
	{
		public class ReturnCodes : TaldeVex.Domain.Request.BaseRequest.ReturnCodes
		{
		}
		public class RequestStatus : TaldeVex.Domain.Request.BaseRequest.SocialNetworkLinkStatus
		{
		}

		//dependencies
		private SocialController _social;

		//ctor params
		private bool _shouldLink;

		/// <summary>
		/// Resolves the social controller when the request is built, whereas ShareToFacebook
		/// resolves it when executed.
		/// </summary>
		public FacebookLinkOrUnlink(bool shouldLink)
		{
			this._shouldLink = shouldLink;

			this._social = ControllerRepository.GetSocialControllerInstance();
		}

		protected override void ExecuteAsync()
		{
			// Checks the Facebook manager's own IsInited, not the controller's flag.
			if(!this._social.Facebook.IsInited)
			{
				Debug.LogError("LOGIC FAIL: social controller not initialized despite being retreived from controller repo");
				this.Status = "LOGIC_FAILURE";
				return;
			}

			//check if there are user details - if not, full facebook login is necessary
			//(we always check the facebook lib in case the user logs into facebook outside of the app)
			if(!this._social.Facebook.IsLoggedIn)
			{
				// Clearing details here means FetchDetails must store fresh ones from this login
				// before Bind can run.
				this._social.SetFacebookDetailsStale();
				this.Login();
			}
			else if(!this._social.HasFacebookDetails)
			{
				Debug.LogWarning("Facebook is logged in, but we do not have user details. We must log in again.");

				this.Login();
			}
			else
			{
				//now do the actual bind:
				this.Bind();
			}
		}
		
		#region task chain
		private void Login()
		{
			this.Status = "LOGGING_IN";

			this._social.Facebook.Login
			(
				() =>
				{
					Debug.LogInfo("Facebook Login succeeded");
					this.Status = "LOGIN_SUCCEEDED";

					//the login callback must be marshalled to a worker thread:
					ThreadMarshaller.Instance.CallMethodOnWorkerThread
					(
						() =>
						{
							this.LoginSucceeded();
						}
					);
				},
				() => //on user cancel:
				{
					Debug.LogWarning("Facebook Login cancelled");
					// Both cancel and failure log out, so the next run takes the not-logged-in
					// branch again.
					this._social.Facebook.Logout();

					this.Status = "LOGIN_CANCELLED";
				},
				() =>
				{
					this._social.Facebook.Logout();
					Debug.LogWarning("Facebook Login failed");
					this.Status = "LOGIN_FAILED";
				}
			);
		}
		private void LoginSucceeded()
		{
			this.FetchDetails();
		}

		private void FetchDetails()
		{
			//go ahead and do this work:
			this.Status = "FETCHING_DETAILS";

			//wait half a second, to show the animation
			Thread.Sleep(500);

			this._social.Facebook.FetchUserDetails
			(
				(details) =>
				{
					// A null result ends the chain with FETCH_DETAILS_FAILED. A missing id makes
					// StoreFacebookDetails throw, which ends the chain with LOGIC_FAILURE. Bind
					// runs only after a successful store.
					if(details == null)
					{
						this.Status = "FETCH_DETAILS_FAILED";
						return;
					}

					try
					{
						this._social.StoreFacebookDetails(details);
					}
					catch(Exception e)
					{
						Debug.LogError("Failed to store Facebook details" + e);
						this.Status = "LOGIC_FAILURE";
						return;
					}

					this.Status = "FETCH_DETAILS_SUCCEEDED";

					//marshal the bind to a worker thread
					ThreadMarshaller.Instance.CallMethodOnWorkerThread(() => { this.Bind(); });
				}
			);
		}
		/// <summary>
		/// Any exception from the controller, such as missing details or an uninitialized
		/// controller, ends with BINDING_FAILED, just like a false backend result. Analytics
		/// records success and error separately for linking and unlinking.
		/// </summary>
		private void Bind()
		{
			var bindAttemptSucceeded = false;

			this.Status = "BINDING";

			//wait half a second, to show the animation
			Thread.Sleep(500);

			try
			{
				if(this._shouldLink)
				{
					bindAttemptSucceeded = this._social.BindFacebook();
					if(bindAttemptSucceeded)
					{
						TaldeVex.Backend.Com.ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage( "LinkFacebookSuccess" );
					}
					else
					{
						TaldeVex.Backend.Com.ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage( "LinkFacebookError" );
					}
				}
				else
				{
					bindAttemptSucceeded = this._social.UnbindFacebook();
					if(bindAttemptSucceeded)
					{
						TaldeVex.Backend.Com.ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage( "UnLinkFacebookSuccess" );
					}
					else
					{
						TaldeVex.Backend.Com.ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage( "UnLinkFacebookError" );
					}

					// Logs out after every unlink attempt that did not throw, whether or not the
					// backend accepted it.
					this._social.Facebook.Logout();
				}
			}
			catch(Exception e)
			{
				Debug.LogError("Exception trying to Bind or Unbind Facebook = " + e);
				this.Status = "BINDING_FAILED";
				return;
			}

			if(!bindAttemptSucceeded)
			{
				this.Status = "BINDING_FAILED";
				return;
			}
			this.Status = "BINDING_SUCCEEDED";
		}
		#endregion task chain
	}
}
