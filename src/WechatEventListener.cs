/*
 * MonoBehaviour that receives native WeChat replies by method name and forwards each one, prefixed
 * with its kind, to a single static callback. Init publishes this GameObject's name and the two
 * handler names for WechatManagerAndroid to pass to Java.
 */
using System;
using UnityEngine;

public class WechatEventListener : MonoBehaviour
{
	[HideInInspector]
	public static string listenerCallbackRefName;
	
	[HideInInspector]
	public static string onAuthCallback;
	
	[HideInInspector]
	public static string onShareCallback;
	
	[HideInInspector]
	public static Action<string> callBack{private get; set;}
	
	public void Init()
	{
		listenerCallbackRefName = gameObject.name;
		onAuthCallback = "OnAuthCallback";
		onShareCallback = "OnShareCallback";
	}
	
	public void OnAuthCallback(string authResp)
	{
		string retMessage = "AUTH";
		// An empty reply yields just 'AUTH', which ParseResponse turns into null because it has no
		// separator.
		if(!string.IsNullOrEmpty(authResp)) 
		{
			retMessage = retMessage + "||" + authResp;
		}
		if(callBack != null)
		{
			callBack.Invoke(retMessage);
		}
	}
	
	public void OnShareCallback(string shareResp)
	{
		string retMessage = "SHARE";
		if(!string.IsNullOrEmpty(shareResp)) 
		{
			retMessage = retMessage + "||" + shareResp;
		}
		if(callBack != null)
		{
			callBack.Invoke(retMessage);
		}
	}
}
