/*
 * Links or unlinks the player's Twitter account, depending on the flag given at construction.
 * ExecuteAsync checks that the Twitter client is initialized, then goes straight to Bind when the
 * client is logged in and user details are stored. Otherwise it runs Login, whose success leads to
 * FetchDetails and, once the details are stored, to Bind. Client callbacks are moved onto a new
 * thread through ThreadMarshaller before they update Status. Each stage reports its own status,
 * from LOGGING_IN through FETCHING_DETAILS to BINDING_SUCCEEDED or BINDING_FAILED.
 */
using System;
using System.Collections;

using MisaTro.Model;
using MisaTro.Services;


using TaldeVex.Domain.Model;

using Elvator.Business.Control.Controller;
using System.Collections.Generic;

namespace TaldeVex.Domain.Request
{
	public class TwitterLinkOrUnlink : BaseRequest
	{
		public class ReturnCodes: BaseRequest.ReturnCodes {}

		public new class RequestStatus: BaseRequest.SocialNetworkLinkStatus {}

		private SocialController _social;
		private bool _shouldLink;

		/// <summary>
		/// The social controller is resolved at construction, so ExecuteAsync uses the instance
		/// that was current then.
		/// </summary>
		public TwitterLinkOrUnlink (bool shouldLink)
		{
			_shouldLink = shouldLink;
			_social = TaldeVex.Core.Controller.ControllerRepository.GetSocialControllerInstance ();
		}

		protected override void ExecuteAsync ()
		{
			if (!_social.Twitter.IsInited()) {
				MisaTro.Services.Debug.LogError("LOGIC FAIL: social controller not initialized despite being retreived from controller repo");
				this.Status = RequestStatus.LOGIC_FAILURE;
				return;
			}

			if (!_social.Twitter.IsLoggedIn()) {
				_social.SetTwitterDetailsStale();
				Login ();
			} else if (!_social.HasTwitterDetails) {
				MisaTro.Services.Debug.LogWarning("Twitter is logged in, but we do not have user details. We must log in again.");
				Login();
			} else {
				Bind ();
			}
		}

		private void Login ()
		{
			this.Status = RequestStatus.LOGGING_IN;
			_social.Twitter.Login (
					(string name) => {
						ThreadMarshaller.Instance.CallMethodOnNewThread(()=>{
							MisaTro.Services.Debug.LogInfo ("Twitter Login succeeded with name = " + name);
							this.Status = RequestStatus.LOGIN_SUCCEEDED;
							LoginSucceeded();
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

		private void LoginSucceeded ()
		{
			FetchDetails ();
		}

		private void FetchDetails ()
		{
			this.Status = RequestStatus.FETCHING_DETAILS;
			_social.Twitter.FetchUserDetails (
					(object details) => {
						ThreadMarshaller.Instance.CallMethodOnNewThread(()=>{
							// An errors key in the returned dictionary counts as failure even
							// though the success callback ran. Its JSON is built only for the log,
							// and a failure to build it is logged as well.
							var detailsDict = (IDictionary<string, object>)details;
							object errors = null;
							if(detailsDict.TryGetValue("errors", out errors)){
								try {
									var detailsList = (IDictionary) details;
									string json = _social.Twitter.GetJson(detailsList);
									MisaTro.Services.Debug.LogError("TWITTER DETAILS DICT ERROR OBJ:"+ json);
								} catch 
								(System.Exception e){
									MisaTro.Services.Debug.LogError(string.Empty+e);
								}
								this.Status = RequestStatus.FETCH_DETAILS_FAILED;
								return;
							} else {
								try {
									// If storing the details throws, the request ends as
									// LOGIC_FAILURE and Bind is not reached.
									_social.StoreTwitterDetails(detailsDict);
								} catch (System.Exception e){
									MisaTro.Services.Debug.LogError(string.Empty+e);
									this.Status = RequestStatus.LOGIC_FAILURE;
									return;
								}
								this.Status = RequestStatus.FETCH_DETAILS_SUCCEEDED;
								Bind ();
							}
						});
					},
					(string reason) => {
						ThreadMarshaller.Instance.CallMethodOnNewThread(()=>{
							MisaTro.Services.Debug.LogWarning ("Twitter Fetch details failed with reason = " + reason);
							this.Status = RequestStatus.FETCH_DETAILS_FAILED;
						});
					} 
			);
		}

		/// <summary>
		/// Binds or unbinds according to the flag and sends an analytics page event naming the
		/// outcome. When unlinking, it logs out of Twitter once UnbindTwitter returns. Any
		/// exception in this block, including one from analytics or logout, ends as BINDING_FAILED
		/// even when the bind itself returned true.
		/// </summary>
		private void Bind() {
			this.Status = RequestStatus.BINDING;
			bool succeeded = false;
			try {

				if (_shouldLink) {
					succeeded = _social.BindTwitter();
					if(succeeded){
						TaldeVex.Backend.Com.ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("LinkTwitterSuccess");
					}else{
						TaldeVex.Backend.Com.ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("LinkTwitterError");
					}
				} else {
					succeeded = _social.UnbindTwitter();
					if(succeeded){
						TaldeVex.Backend.Com.ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("unLinkTwitterSuccess");
					}else{
						TaldeVex.Backend.Com.ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("unLinkTwitterError");
					}
					_social.Twitter.Logout();
				}
			} catch (System.Exception e) {
				MisaTro.Services.Debug.LogError("Exception trying to Bind or Unbind Twitter = "+e);
				this.Status = RequestStatus.BINDING_FAILED;
				return;
			}
			if (!succeeded) {
				this.Status = RequestStatus.BINDING_FAILED;
			} else {
				this.Status = RequestStatus.BINDING_SUCCEEDED;
			}
		}
	}
}
