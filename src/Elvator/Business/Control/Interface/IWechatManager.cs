/*
 * Describes WeChat access: check installation, launch, log in, and share an image, text or link to
 * an integer scene. Actions return a bool and later report through a WechatResponse callback.
 */
using System;
using TaldeVex.Backend.Unity;

namespace Elvator.Business.Control.Interface
{
	public interface IWechatManager
	{
		bool IsInited { get; }
		void Init();

		bool IsAppInstalled { get; }
		bool LaunchApp();
		bool Login(Action<WechatResponse> onFinished);
		void Logout();
		bool ShareImage(string image, int scene, Action<WechatResponse> onFinished);
		bool ShareText(string message, int scene, Action<WechatResponse> onFinished);
		bool ShareLink(string title, string description, string imageThumpLink, string webLink, int scene, Action<WechatResponse> onFinished);
	}
}
