/*
 * Drives a native Java WeChat manager through AndroidJavaObject. Init registers the base class's
 * OnCallBackMessage as the listener's static callback, makes sure a listener GameObject exists,
 * and builds the Java object with the listener's object name and method names. Later calls invoke
 * Java methods through ThreadMarshaller and return their bool. Login and the share methods store
 * the caller's delegate first, because the real outcome arrives later as a message routed through
 * OnCallBackMessage.
 */
using System;
using UnityEngine;
using Elvator.Business.Control.Interface;
using MisaTro.Services;
using MisaTro.Utilities;

namespace TaldeVex.Backend.Unity
{
	public class WechatManagerAndroid : WechatManagerBase
	{
		AndroidJavaObject wechatNativeManager;
		
		#region implemented abstract members of WechatManagerBase
		
		/// <summary>
		/// Guards Init's check-and-set of isInited so that concurrent callers create the Java
		/// object only once.
		/// </summary>
		private object _padLock= new object();
		
		public override bool IsInited
		{
			get { return isInited; }
		}
		public override void Init ()
		{
			lock(_padLock) 
			{
				if(!isInited) 
				{
					// Set before the native object exists, so any reply message already has a
					// handler.
					WechatEventListener.callBack = OnCallBackMessage;
					
					ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillDone(new MarshallableAction("WechatInit",() => {
						// listenerCallbackRefName stays null until some listener's Init has run,
						// so a listener object is created only when none has registered yet.
						if (WechatEventListener.listenerCallbackRefName == null)
							new GameObject("_WechatEventListener").AddComponent<WechatEventListener>().Init();
						wechatNativeManager = new AndroidJavaObject("com.yummimedia.wechat.WechatManager", 
						                                               "YOUR_WECHAT_APP_ID", 
						                                               WechatEventListener.listenerCallbackRefName, 
						                                               WechatEventListener.onAuthCallback, 
						                                               WechatEventListener.onShareCallback);
					}));
					
					isInited = true;
				}
			}
		}
		
		public override bool IsAppInstalled
		{
			get 
			{
				return (bool) ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillReturn(new MarshallableFunc("WechatAppInstalled",() => {
					// wechatNativeManager is assigned only in Init, so this and the other native
					// calls need Init to have run first.
					return wechatNativeManager.Call<bool>("isAppInstalled");
				}));
			}
		}
		public override bool LaunchApp ()
		{
			return (bool) ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillReturn(new MarshallableFunc("WechatLaunchApp",() => {
				return wechatNativeManager.Call<bool>("launchApp");
			}));
		}
		
		public override bool Login (Action<WechatResponse> onFinished)
		{
			// Only one auth delegate is kept, so a second Login before the reply replaces the
			// first. The returned bool is the Java call's result, not the auth outcome.
			OnAuthCallBack = onFinished;
			return (bool) ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillReturn(new MarshallableFunc("WechatLogin",() => {
				return wechatNativeManager.Call<bool>("authenticate");
			}));
		}
		public override void Logout ()
		{
		}
		
		public override bool ShareImage (string image, int scene, Action<WechatResponse> onFinished)
		{
			if(string.IsNullOrEmpty(image))
			{
				// Null or empty input throws before the share delegate is replaced or anything
				// native is called.
				throw new ArgumentNullException("Image is empty cannot share. Aborting");
			}
			
			OnShareCallBack = onFinished;
			return (bool) ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillReturn(new MarshallableFunc("WechatShareImage",() => {
				// scene is passed unchanged as an int to the Java method.
				return wechatNativeManager.Call<bool>("shareImage", image, scene);
			}));
		}
		public override bool ShareText (string message, int scene, Action<WechatResponse> onFinished)
		{
			if(string.IsNullOrEmpty(message))
			{
				throw new ArgumentNullException("Message is empty cannot share. Aborting");
			}
			OnShareCallBack = onFinished;
			return (bool) ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillReturn(new MarshallableFunc("WechatShareText",() => {
				return wechatNativeManager.Call<bool>("shareText", message, scene);
			}));
		}
		public override bool ShareLink (string title, string description, string imageThumpLink, string webLink, int scene, Action<WechatResponse> onFinished)
		{
			if(string.IsNullOrEmpty(title) || string.IsNullOrEmpty(description) || string.IsNullOrEmpty(imageThumpLink) || string.IsNullOrEmpty(webLink))
			{
				throw new ArgumentNullException("Title or description or imageThumpLink or webLink is empty cannot share. Aborting");
			}
			OnShareCallBack = onFinished;
			return (bool) ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillReturn(new MarshallableFunc("WechatShareLink",() => {
				return wechatNativeManager.Call<bool>("shareLink", title, description, imageThumpLink, webLink, scene);
			}));
		}
		
		#endregion
	}
}
