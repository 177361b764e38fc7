/*
 * Forwards the game's analytics, push and sharing calls to one static Java class through Unity's
 * Android bridge, creating and disposing a fresh class handle on every call. A locked one-time
 * init passes the keys and sets a shared flag. Every analytics method checks that flag and
 * silently does nothing until init has succeeded. Attribute dictionaries cross the bridge as a
 * single JSON string, and a null or empty dictionary falls back to the plain event or value call.
 * Push registration and the sharing calls skip the flag, so they run even before init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using MisaTro.Utilities;


public class UmengServiceManager {

	/// <summary>
	/// Set only after the native init call returns without throwing; the analytics methods read it
	/// without taking the lock.
	/// </summary>
	private static bool inited = false;

	private static object _padLock = new object();

	// 初始化Umah Services
	public static void initUmengServices(string appKey, string msgSecret, string channel){

		// The lock makes concurrent first calls run the native init at most once.
		lock (_padLock) {
			if(inited){
				return;
			}

			// 传入参数错误
			if (string.IsNullOrEmpty(appKey) ||
			    string.IsNullOrEmpty(msgSecret) ||
			    string.IsNullOrEmpty(channel)){
				// Invalid arguments leave inited false, so a later call with valid keys can still
				// initialize.
				return;
			}

			using (AndroidJavaClass _ClassClient = new AndroidJavaClass ("com.obdatec.cncinime3.plugin.UmengNativePlugin")) {
				_ClassClient.CallStatic ("initUmengServices", appKey, msgSecret, channel);
			}
			
			// Set after the native call, so an exception thrown there leaves inited false and a
			// retry is possible.
			inited = true;
		}
	}

	/// <summary>
	/// Hands a scene object name and method name to the native side; there is no inited check, so
	/// this may run before init.
	/// </summary>
	public static void RegisterForPushNotification(string gameObjectName, string callbackMethodName){

		using (AndroidJavaClass _ClassClient = new AndroidJavaClass ("com.obdatec.cncinime3.plugin.UmengNativePlugin")) {
			_ClassClient.CallStatic ("registerForNotification", gameObjectName, callbackMethodName);
		}

	}

	public static void UnregisterForPushNotification(string gameObjectName, string callbackMethodName){

		
		using (AndroidJavaClass _ClassClient = new AndroidJavaClass ("com.obdatec.cncinime3.plugin.UmengNativePlugin")) {
			_ClassClient.CallStatic ("unregisterFromNotification", gameObjectName, callbackMethodName);
		}
	}

	// 应用统计
	public static void MobclickAgentOnResume(){
		if(!inited){
			return;
		}
		using (AndroidJavaClass _ClassClient = new AndroidJavaClass ("com.obdatec.cncinime3.plugin.UmengNativePlugin")) {
			_ClassClient.CallStatic ("analyticsOnResume");
		}
	}

	public static void MobclickAgentOnPause(){
		if(!inited){
			return;
		}
		using (AndroidJavaClass _ClassClient = new AndroidJavaClass ("com.obdatec.cncinime3.plugin.UmengNativePlugin")) {
			_ClassClient.CallStatic ("analyticsOnPause");
		}
	}

	public static void OnPageStart(String pageName){
		if(!inited){
			return;
		}
		using (AndroidJavaClass _ClassClient = new AndroidJavaClass ("com.obdatec.cncinime3.plugin.UmengNativePlugin")) {
			_ClassClient.CallStatic ("analyticsOnPageStart", pageName);
		}
	}

	public static void OnPageEnd(String pageName){
		if(!inited){
			return;
		}
		using (AndroidJavaClass _ClassClient = new AndroidJavaClass ("com.obdatec.cncinime3.plugin.UmengNativePlugin")) {
			_ClassClient.CallStatic ("analyticsOnPageEnd", pageName);
		}
	}

	public static void TrackEvent(string eventId){
		if(!inited){
			return;
		}
		using (AndroidJavaClass _ClassClient = new AndroidJavaClass ("com.obdatec.cncinime3.plugin.UmengNativePlugin")) {
			_ClassClient.CallStatic ("analyticsOnEvent", eventId);
		}
	}

	public static void TrackEventWithAttributes(string eventId, Dictionary<string, string> attributes){
		if(!inited){
			return;
		}
		// Null or empty attributes degrade to the plain event, e.g. an empty dictionary ends up as
		// analyticsOnEvent(eventId).
		if (DictionaryUtils.IsNullOrEmpty (attributes)) {
			TrackEvent (eventId);
			return;
		}

		using (AndroidJavaClass _ClassClient = new AndroidJavaClass ("com.obdatec.cncinime3.plugin.UmengNativePlugin")) {
			// The whole dictionary becomes one JSON string argument, e.g. {"level":"3"}.
			_ClassClient.CallStatic ("analyticsOnEventWithAttributes", eventId, MiniJson.Serialize(attributes));
		}
	}

	public static void TrackEventWithAttributesAndValue(string eventId, Dictionary<string, string> attributes, long value){
		if(!inited){
			return;
		}
		// With empty attributes the value is kept: the call goes through TrackEventWithValue,
		// which checks inited again.
		if (DictionaryUtils.IsNullOrEmpty (attributes)) {
			TrackEventWithValue (eventId, value);
			return;
		}
		
		using (AndroidJavaClass _ClassClient = new AndroidJavaClass ("com.obdatec.cncinime3.plugin.UmengNativePlugin")) {
			_ClassClient.CallStatic ("analyticsOnEventWithAttributesAndValue", eventId, MiniJson.Serialize(attributes), value);
		}
	}

	public static void ReportError(string error){
		if(!inited){
			return;
		}
		using (AndroidJavaClass _ClassClient = new AndroidJavaClass ("com.obdatec.cncinime3.plugin.UmengNativePlugin")) {
			_ClassClient.CallStatic ("analyticsOnError", error);
		}
	}

	public static void TrackEventWithValue(string eventId, long value){
		if(!inited){
			return;
		}
		using (AndroidJavaClass _ClassClient = new AndroidJavaClass ("com.obdatec.cncinime3.plugin.UmengNativePlugin")) {
			_ClassClient.CallStatic ("analyticsOnEventWithValue", eventId, value);
		}
	}

	// 第三方授权

	public static void shareToWeibo(string text, string imageUrl, string gameObjectName){
		// No inited check; the gameObjectName is passed to the native side unchanged.
		using (AndroidJavaClass _ClassClient = new AndroidJavaClass ("com.obdatec.cncinime3.plugin.UmengNativePlugin")) {
			_ClassClient.CallStatic ("shareToWeibo", text, imageUrl, gameObjectName);
		}
	}

	/// <summary>
	/// The bool and the object name are forwarded as given, with no inited check.
	/// </summary>
	public static void linkWithWeibo(bool isWeiboLinked, string gameObjectName){
		using (AndroidJavaClass _ClassClient = new AndroidJavaClass ("com.obdatec.cncinime3.plugin.UmengNativePlugin")) {
			_ClassClient.CallStatic ("linkWithWeibo", isWeiboLinked, gameObjectName);
		}
	}


	
}
