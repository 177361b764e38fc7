/*
 * Plain holder for one parsed WeChat reply, filled by ParseResponse.
 */
using System;

namespace TaldeVex.Backend.Unity
{
	public class WechatResponse
	{
		public enum ResponseCode 
		{
			/// <summary>
			/// These numeric values match the code strings that ParseResponse recognises; UNKNOWN
			/// marks any other or missing code.
			/// </summary>
			SUCCESS = 0,
			USER_CANCEL = -2,
			AUTH_DENIED = -4,
			UNKNOWN = -999
		}
		
		public enum ResponseType
		{
			AUTH,
			SHARE,
			UNKNOWN
		}
		
		public ResponseCode ResponseState{get;set;}
		
		public ResponseType RepsonseFormat{get; set;}
		
		public string UserName{get;set;}
		
		public string Token{get;set;}
		
		public DateTime ExpiryDate{get;set;}
		
		public string ResultUrl{get;set;}
		
		public  override string ToString ()
		{
			return string.Format ("[WechatResponse: ResponseState={0}, RepsonseFormat={1}, UserName={2}, Token={3}, ExpiryDate={4}, ResultUrl={5}]", ResponseState, RepsonseFormat, UserName, Token, ExpiryDate, ResultUrl);
		}
		
		
	}
}
