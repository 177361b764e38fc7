/*
 * Captures device facts once (screen size, platform name, unique id, model and, on Android only,
 * the locale) and serves them through getters. Initialize must be called first, because every
 * getter throws InvalidOperationException while the initialized flag is false. The values are
 * snapshots taken at initialization, so later changes such as a screen resize are not picked up
 * unless Initialize runs again.
 */
using System;
using UnityEngine;
using TaldeVex.Core.Controller;

namespace TaldeVex.Backend.Unity
{
	public class DeviceController: IBaseController, IDeviceController
	{
		/// <summary>
		/// Set only at the end of _Initialize, after every field is filled; if capture throws
		/// midway, the flag stays false and the getters keep throwing.
		/// </summary>
		private bool	_initialized = false;
		private int 	_screenWidth;
		private int 	_screenHeight;
		private string 	_clientType;
		private string 	_uniqueDeviceId;
		private string 	_deviceModel;
		private string 	_deviceLocale;

	    public DeviceController() {
	    }

		public void Initialize() {
			_Initialize();
		}

		private void _Initialize() {
			this._screenHeight 		= Screen.height;
			this._screenWidth 		= Screen.width;
			// Stores the RuntimePlatform enum name as text.
			this._clientType 		= Application.platform.ToString();
			this._uniqueDeviceId 	= SystemInfo.deviceUniqueIdentifier;
			this._deviceModel 		= SystemInfo.deviceModel;

			// native call to get the locale as it does not work on unity
			this._deviceLocale = Application.platform == RuntimePlatform.Android ? GetLocaleFromDevice() : null;
			
			this._initialized = true;
		}

		public int GetScreenWidth() {
			if (!this._initialized) {
				throw new InvalidOperationException("Cannot get information: Device Controller not yet initialized.");
			}
			return this._screenWidth;
		}

		public int GetScreenHeight() {
			if (!this._initialized) {
				throw new InvalidOperationException("Cannot get information: Device Controller not yet initialized.");
			}
			return this._screenHeight;
		}		

		public string GetClientType() {
			if (!this._initialized) {
				throw new InvalidOperationException("Cannot get information: Device Controller not yet initialized.");
			}
			return this._clientType;
		}

		public string GetUniqueDeviceId() {
			if (!this._initialized) {
				throw new InvalidOperationException("Cannot get information: Device Controller not yet initialized.");
			}
			return this._uniqueDeviceId;
		}

		public string GetDeviceModel() {
			if (!this._initialized) {
				throw new InvalidOperationException("Cannot get information: Device Controller not yet initialized.");
			}
			return this._deviceModel;
		}

		/// <summary>
		/// Returns null on every platform except Android, because the locale is read natively only
		/// there.
		/// </summary>
		public string GetDeviceLocale() {
			if (!this._initialized) {
				throw new InvalidOperationException("Cannot get information: Device Controller not yet initialized.");
			}
			return this._deviceLocale;	
		}
		
		// access android java to get the device locale. EX: "en_CA" OR "fr_FR"
		public string GetLocaleFromDevice() {
			// Each using disposes its Java reference in reverse order; any Java exception
			// propagates, and during _Initialize that leaves the controller uninitialized.
			string locale = null;

			// get the current activity
			using (AndroidJavaClass jc 			= new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject jo 			= jc.GetStatic<AndroidJavaObject>("currentActivity"))
			
			// call getApplicationContext()
			using (AndroidJavaObject jo2 			= jo.Call<AndroidJavaObject>("getApplicationContext"))
			
			// call getResources()
			using (AndroidJavaObject jo3 			= jo2.Call<AndroidJavaObject>("getResources"))
			
			// call getConfiguration()
			using (AndroidJavaObject jo4 			= jo3.Call<AndroidJavaObject>("getConfiguration"))
			
			// call locale
			using (AndroidJavaObject jo5			= jo4.Get<AndroidJavaObject>("locale"))
			{
				// get the actual locale as a string, ex "en_US"
				locale = jo5.Call<string>("toString");
			}
			Debug.Log("Android locale: " + locale);
			return locale;
		}
	}
}
