/*
 * Shared base for WeChat managers that holds the initialised flag and the auth and share
 * delegates. It turns text replies from the native side into WechatResponse objects.
 * OnCallBackMessage parses a message whose fields are separated by '||' and hands the result to
 * the auth or share delegate according to its first field. A response of UNKNOWN type reaches
 * neither delegate.
 */
using System;
using Elvator.Business.Control.Interface;
using MisaTro.Utilities;
namespace TaldeVex.Backend.Unity
{
	public abstract class WechatManagerBase : IWechatManager
	{
		
		#region IWechatManager implementattion

		public abstract bool IsInited{ get; }

		public abstract void Init();

		public abstract bool IsAppInstalled {  get;  }

		public abstract bool LaunchApp();

		public abstract bool Login(Action<WechatResponse> onFinished);

		public abstract void Logout();

		public abstract bool ShareImage(string image, int scene, Action<WechatResponse> onFinished);

		public abstract bool ShareText(string message, int scene, Action<WechatResponse> onFinished);

		public abstract bool ShareLink(string title, string description, string imageThumpLink, string webLink, int scene, Action<WechatResponse> onFinished);

		#endregion

		protected bool isInited;

		/// <summary>
		/// Set by a subclass's Login and invoked on every AUTH reply; nothing here clears it after
		/// use.
		/// </summary>
		protected Action<WechatResponse> OnAuthCallBack {get;set;}
		
		protected Action<WechatResponse> OnShareCallBack {get;set;}
		
		/// <summary>
		/// On the call back message.
		/// </summary>
		/// <description>
		/// Message - 
		/// AUTH||ErrorCodeNumber||SampleUserId||sampleUserTokenId||expiryDate(after epoch in milliseconds)||SampleUrl
		/// </description>
		/// <param name="message">Message.</param>
		public void OnCallBackMessage(string message)
		{
			WechatResponse response = ParseResponse(message);
			
			switch(response.RepsonseFormat) 
			{
				case WechatResponse.ResponseType.AUTH :
					if(OnAuthCallBack != null) OnAuthCallBack(response);
					break;
				case WechatResponse.ResponseType.SHARE :
					if(OnShareCallBack != null) OnShareCallBack(response);
					break;
			}
		}
		
		/// <summary>
		/// Returns null for a null or empty message or one without a '||' separator; otherwise type
		/// and state start as UNKNOWN and are filled from the split parts.
		/// </summary>
		private WechatResponse ParseResponse(string message)
		{
			if(!string.IsNullOrEmpty(message))
			{
				// StringSplitOptions.None keeps empty fields so positions stay fixed; for example
				// 'AUTH||-2' splits into 'AUTH' and '-2', giving AUTH with USER_CANCEL.
				string[] responseValues = message.Split(new string[]{"||"},StringSplitOptions.None);
				
				if(responseValues.Length > 1)
				{
					WechatResponse retResponse = new WechatResponse();
					retResponse.RepsonseFormat = WechatResponse.ResponseType.UNKNOWN;
					if(!string.IsNullOrEmpty(responseValues[0]))
					{
						switch(responseValues[0])
						{
							case "AUTH" :
								retResponse.RepsonseFormat = WechatResponse.ResponseType.AUTH;
								break;
							case "SHARE" :
								retResponse.RepsonseFormat = WechatResponse.ResponseType.SHARE;
								break;
							default :
								retResponse.RepsonseFormat = WechatResponse.ResponseType.UNKNOWN;
								break;
						}
					}
					
					retResponse.ResponseState = WechatResponse.ResponseCode.UNKNOWN;
					if(!string.IsNullOrEmpty(responseValues[1]))
					{
						// Only the codes 0, -2 and -4 are recognised, so 'SHARE||-1' yields SHARE
						// with ResponseState UNKNOWN.
						switch(responseValues[1])
						{
							case "0" :
								retResponse.ResponseState = WechatResponse.ResponseCode.SUCCESS;
								break;
							case "-2" :
								retResponse.ResponseState = WechatResponse.ResponseCode.USER_CANCEL;
								break;
							case "-4" :
								retResponse.ResponseState = WechatResponse.ResponseCode.AUTH_DENIED;
								break;
						}
					}
					
					// User fields are read only for a successful AUTH: index 2 is the user name, 3
					// the token, 4 the expiry in milliseconds since the epoch per the summary
					// above, and 5 the URL.
					if(retResponse.RepsonseFormat == WechatResponse.ResponseType.AUTH &&
					    retResponse.ResponseState == WechatResponse.ResponseCode.SUCCESS)
					{
						if(!string.IsNullOrEmpty(responseValues[2]))
						{
							retResponse.UserName = responseValues[2];
						}
						if(!string.IsNullOrEmpty(responseValues[3]))
						{
							retResponse.Token = responseValues[3];
						}
						
						if(!string.IsNullOrEmpty(responseValues[4]))
						{
							long epoch = 0;
							// A non-numeric expiry leaves ExpiryDate at its default instead of
							// failing the parse.
							if(long.TryParse(responseValues[4],out epoch))
							{
								retResponse.ExpiryDate = DateTimeUtils.GetDateTimeFromEpoch(epoch);
							}
						}
						
						if(!string.IsNullOrEmpty(responseValues[5]))
						{
							retResponse.ResultUrl = responseValues[5];
						}
					}
					
					return retResponse;
				}
			}
			
			return null;
		}
	}
}
