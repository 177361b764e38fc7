using System;
using System.Resources;

using UnityEngine;
using Vuforia;

using Elvator.Core;
using Elvator.Services;
using Elvator.Services.Log;
using Elvator.UI.Spinner;
using Elvator.UI.TabMenu;
using Elvator.UI.Master;
using Elvator.UI.Popup;
using Elvator.UI.Lottery;
using Elvator.UI.NavBar;
using MisaTro.Services;
using MisaTro.Utilities;
using JaldaTor.Control;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Manager.DownloadEngine.Record;


using TaldeVex.Core.Manager.Repository;
using Elvator.Services.Log.Printer;
using TaldeVex.Backend.Bef;
using Elvator.UI.UnityWebView;
using Elvator.UI.TermsAndConditions;
using Elvator.Services.Log.Printer.UnityConsole;
using Debug = MisaTro.Services.Debug;
using TaldeVex.Backend.Com.ActivateInitialContent;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Service;
using TaldeVex.Core.CTServices;
using Elvator.Services.Love;
using Elvator.UI.Account;
using TaldeVex.Backend.Bef.SSISServices;
using Elvator.Services.Download;
using Elvator.UI.Shared;
using Elvator.UI.Game.Game1;
using Elvator.UI.Game.ButtonPatterns;
using Elvator.UI.AR;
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
			if(_isInited) return;
			Instance = this;
			_isInited = true;

			vuforiaListener.Init(ControllerRepository.GetARControllerInstance());
			vuforiaCloudListener.Init(ControllerRepository.GetARControllerInstance());
			
		}
	}
}
