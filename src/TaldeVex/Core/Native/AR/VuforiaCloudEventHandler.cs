/*
 * Connects Vuforia cloud recognition to the AR controller. Awake copies the access and secret keys
 * from config onto the CloudRecoBehaviour on the same GameObject. Start then registers this object
 * as that component's event handler, so the keys are in place before any events arrive.
 * Initialization is announced through NotificationCenter, errors are logged, and each new search
 * result becomes a VuforiaEvent passed to the ARController.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using TaldeVex.Core.Controller;
using MisaTro.Utilities;
using MisaTro.Services;
using Elvator.Services;



namespace TaldeVex.Core.Native.AR
{
	public class VuforiaCloudEventHandler : MonoBehaviour, ICloudRecoEventHandler 
	{
		#region Declerations
		CloudRecoBehaviour cloudRecoBehaviour;
		bool _isInitialized =false;
		bool _targetFinderInitialized = false;
		
		#endregion
		
		
		#region Public Methods
		
		public VuforiaCloudEventHandler()
		{
			
		}
		
		/// <summary>
		/// Checks that arc is non-null and sets the flags once; any later call returns at once. The
		/// controller is not stored, because OnNewSearchResult looks it up from
		/// ControllerRepository instead.
		/// </summary>
		public void Init(ARController arc)
		{
			if (_isInitialized)
				return;

			if (arc == null)
				throw new ArgumentNullException("arc");

			_isInitialized = true;
			_targetFinderInitialized = false;
		}
		
		#endregion
		
		#region Unity LifeCycle
		
		void Awake()
		{
			cloudRecoBehaviour = this.GetComponent<CloudRecoBehaviour>();
			cloudRecoBehaviour.AccessKey = TaldeVex.Core.Controller.ControllerRepository.GetConfigControllerInstance().VuforiaAccessKey;
			cloudRecoBehaviour.SecretKey = TaldeVex.Core.Controller.ControllerRepository.GetConfigControllerInstance().VuforiaSecretKey;
		}
		
		
		void Start() {
			UnityEngine.Debug.Log("VuforiaCloudEventHandler: Start");
			// Unity's bool conversion skips registration when the component is missing or
			// destroyed.
			if (cloudRecoBehaviour) {
				cloudRecoBehaviour.RegisterEventHandler(this);
			}
			
		}
		
		#endregion
		
		
		#region ICloudRecoEventHandler

		public void OnInitialized()
		{
			UnityEngine.Debug.Log("VuforiaCloudEventHandler:OnInitialized");
			NotificationCenter.PostNotification(new Elvator.Services.ElvatorNotification.ARIsInitialized());
		}
		
		public void OnInitError(TargetFinder.InitState initError)
		{
			MisaTro.Services.Debug.LogError("VuforiaCloudEventHandler: OnInitError: " + initError, MisaTro.Services.Debug.LogTag.Untagged);
		}
		
		public void OnUpdateError(TargetFinder.UpdateState updateError)
		{
			MisaTro.Services.Debug.LogError("VuforiaCloudEventHandler: OnUpdateError: " + updateError, MisaTro.Services.Debug.LogTag.Untagged);
		}
		
		public void OnStateChanged(bool scanning)
		{
			MisaTro.Services.Debug.LogError("VuforiaCloudEventHandler: OnStateChanged: " + scanning, MisaTro.Services.Debug.LogTag.Untagged);
		}
		
		public void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult)
		{
			UnityEngine.Debug.Log("VuforiaCloudEventHandler: OnNewSearchResult: " + targetSearchResult);
			VuforiaEvent vuforiaEvent = new VuforiaEvent();
			vuforiaEvent.UniqueIdentifier = targetSearchResult.UniqueTargetId;
			// MetaData is set only when the string parses to a non-empty JSON object. An empty
			// string leaves it null without logging, while a parse result that is null or empty is
			// logged and also leaves it null. The timestamp is the local time at the moment of the
			// callback.
			string mDataString = targetSearchResult.MetaData;
			if (!string.IsNullOrEmpty(mDataString))
			{
				Dictionary<string, object> metaData = MiniJson.Deserialize(mDataString) as Dictionary<string, object>;
				if (!DictionaryUtils.IsNullOrEmpty(metaData))
				{
					vuforiaEvent.MetaData = metaData;
				}
				else
				{
					MisaTro.Services.Debug.LogInfo("Metadata null.", MisaTro.Services.Debug.LogTag.Untagged);
				}
			}
			
			vuforiaEvent.Timestamp = DateTime.Now;
			ControllerRepository.GetARControllerInstance().OnEvent(vuforiaEvent);
			
		}
		#endregion
		
	}
}
