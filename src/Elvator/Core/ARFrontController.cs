/*
 * Unity component that, on Awake, records itself as the shared Instance and gives the AR
 * controller from ControllerRepository to both Vuforia listeners, which must be assigned in the
 * scene.
 */
using System;
using System.Resources;

using UnityEngine;
using Vuforia;

using Elvator.Core;
using Elvator.Services;
using Elvator.UI.Spinner;
using Elvator.UI.TabMenu;
using Elvator.UI.Master;
using Elvator.UI.Popup;
using Elvator.UI.NavBar;
using MisaTro.Services;
using MisaTro.Utilities;
using JaldaTor.Control;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;


using Elvator.UI.UnityWebView;
using Elvator.UI.TermsAndConditions;
using Debug = MisaTro.Services.Debug;
using TaldeVex.Domain.Model;
using Elvator.UI.Shared;
using Elvator.UI.Game.ButtonPatterns;
using Elvator.UI.CinemaSelect;
using TaldeVex.Core.Native;
namespace Elvator.Core
{
	public class ARFrontController:MonoBehaviour{
		
		public static ARFrontController Instance = null;
		
		public TaldeVex.Core.Native.AR.VuforiaEventListener vuforiaListener;
		public TaldeVex.Core.Native.AR.VuforiaCloudEventHandler vuforiaCloudListener;
		
		public QCARBehaviour QCAR;
		
		bool _isInited = false;
		
		private void Awake()
		{
			// Any exception is logged instead of propagated, so a failure in a listener's Init
			// does not stop the rest of Awake's caller.
			try {
				Init();
			}
			catch(Exception e)
			{
				Debug.LogError("Application initialization failed with exception: \n" + e, Debug.LogTag.Untagged);
			}
		}

		private void Init()
		{
			// Repeated calls are no-ops. The flag is set before the listeners are initialized, so
			// a throw there is not retried on a later call.
			if(_isInited) return;
			Instance = this;
			_isInited = true;

			vuforiaListener.Init(ControllerRepository.GetARControllerInstance());
			vuforiaCloudListener.Init(ControllerRepository.GetARControllerInstance());
			
		}
	}
}
