/*
 * Fallback WeChat manager that does nothing. Init only sets the flag, the app is reported as not
 * installed, every action returns false, and the stored delegates are never set, so no callback
 * ever fires.
 */
using System;
using UnityEngine;
using Elvator.Business.Control.Interface;

namespace TaldeVex.Backend.Unity
{
	public class WechatManagerDefault : WechatManagerBase
	{
		#region implemented abstract members of WechatManagerBase
		public override bool IsInited {
			get {
				return isInited;
			}
		}
		public override void Init ()
		{
			isInited = true;
		}
		public override bool IsAppInstalled {
			get {
				return false;
			}
		}
		public override bool LaunchApp ()
		{
			return false;
		}
		/// <summary>
		/// onFinished is ignored, so callers learn of failure only from the false return.
		/// </summary>
		public override bool Login (Action<WechatResponse> onFinished)
		{
			return false;
		}
		public override void Logout ()
		{
		}
		public override bool ShareImage (string image, int scene, Action<WechatResponse> onFinished)
		{
			return false;
		}
		public override bool ShareText (string message, int scene, Action<WechatResponse> onFinished)
		{
			return false;
		}
		public override bool ShareLink (string title, string description, string imageThumpLink, string webLink, int scene, Action<WechatResponse> onFinished)
		{
			return false;
		}
		#endregion
	}
}
