/*
 * Shares a link with a title, description and image URL through the social controller's WeChat
 * client. ExecuteAsync resolves the social controller and stops with LOGIC_FAILURE if WeChat is
 * not initialized. Share then sets SHARING, stops with APP_NOT_INSTALLED when the app is missing,
 * and otherwise calls ShareLink. The single response callback is moved onto a new thread and
 * handed to ShareSucceeded, which maps the response state onto the final status.
 */
using System;

using MisaTro.Model;
using MisaTro.Services;


using TaldeVex.Domain.Model;


using Elvator.Business.Control.Controller;
using TaldeVex.Backend.Unity;

namespace TaldeVex.Domain.Request
{
	public class ShareToWechat : BaseRequest
	{
		public class ReturnCodes: BaseRequest.ReturnCodes {}

		public new class RequestStatus: BaseRequest.RequestStatus {
			public const string APP_NOT_INSTALLED = "APP_NOT_INSTALLED";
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
		private string _wechatTitle;
		private string _wechatDescription;
		private string _wechatImageUrl;
		private string _wechatLink;
		private int _scene;
		
		
		/// <summary>
		/// All four strings must be non-null or construction throws; scene is stored unchecked and
		/// passed to ShareLink unchanged.
		/// </summary>
		public ShareToWechat(string wechatTitle, string wechatDescription, string wechatImageUrl, string wechatLink, int scene)
		{
			if (wechatTitle == null || wechatDescription == null ||  wechatImageUrl == null || wechatLink == null) 
			{
				throw new ArgumentNullException ("weibo details empty");
			}
			_wechatTitle = wechatTitle;
			_wechatDescription = wechatDescription;
			_wechatImageUrl = wechatImageUrl;
			_wechatLink = wechatLink;
			_scene = scene;
		}
		
		protected override void ExecuteAsync ()
		{
			_social = TaldeVex.Core.Controller.ControllerRepository.GetSocialControllerInstance ();
			
			if (!_social.Wechat.IsInited) {
				MisaTro.Services.Debug.LogError("LOGIC FAIL: social controller not initialized despite being retreived from controller repo");
				this.Status = RequestStatus.LOGIC_FAILURE;
				return;
			}
			Share ();
		}
		
		
		private void Share() {
			this.Status = RequestStatus.SHARING;
			// When the app is missing, ShareLink is never called, so no callback follows.
			if (!_social.Wechat.IsAppInstalled) {
				this.Status = RequestStatus.APP_NOT_INSTALLED;
				return;
			}
			_social.Wechat.ShareLink(
				_wechatTitle,
				_wechatDescription, 
				_wechatImageUrl, 
				_wechatLink, 
				_scene,
				(TaldeVex.Backend.Unity.WechatResponse resp) => {
					ThreadMarshaller.Instance.CallMethodOnNewThread(()=>{
						ShareSucceeded(resp);
					});
				}
			);
        }

        /// <summary>
        /// Runs for every response, not only successful ones: SUCCESS gives SHARE_SUCCEEDED,
        /// USER_CANCEL gives SHARE_CANCELLED, and any other state gives SHARE_FAILED.
        /// </summary>
        private void ShareSucceeded(TaldeVex.Backend.Unity.WechatResponse response) {
            if (response.ResponseState == TaldeVex.Backend.Unity.WechatResponse.ResponseCode.SUCCESS) {
                this.Status = RequestStatus.SHARE_SUCCEEDED;
            } else if (response.ResponseState == TaldeVex.Backend.Unity.WechatResponse.ResponseCode.USER_CANCEL) {
                this.Status = RequestStatus.SHARE_CANCELLED;
            } else {
                this.Status = RequestStatus.SHARE_FAILED;
            }   
        }
	}
}
