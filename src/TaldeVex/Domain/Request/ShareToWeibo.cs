/*
 * Defines a Weibo share request that keeps the text and the image string to share. Like the other
 * social requests in this namespace, it declares statuses for the login and share stages.
 */
using System;

using MisaTro.Model;
using MisaTro.Services;


using TaldeVex.Domain.Model;


using Elvator.Business.Control.Controller;


namespace TaldeVex.Domain.Request
{
	public class ShareToWeibo : BaseRequest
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
		
		private string _weiboText;
		private string _weiboImage;
		private Asset weiboImageAsset;
		
		
		/// <summary>
		/// Both arguments must be non-null or construction throws before either one is stored.
		/// </summary>
		public ShareToWeibo(string weiboText, string weiboImage)
		{
			if (weiboText == null || weiboImage == null) 
			{
				throw new ArgumentNullException ("weibo details empty");
			}
			_weiboText = weiboText;
			_weiboImage = weiboImage;
		}
		
		protected override void ExecuteAsync ()
		{
		}
	}
}
