/*
 * Runs onboarding as a chain of screens: scan, then microphone, then the microphone-permissions
 * subflow, then location selection. Init checks that every slot is filled and wires each screen's
 * callback to the next step. Run attaches the permissions completion handler and shows the scan
 * screen. Selecting a city posts an OnCitySelection notification and finishes, and a location
 * failure also finishes, without posting.
 */
using UnityEngine;
using System;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Controller;
using JaldaTor.Control;
using JaldaTor.Control.Flow;
using JaldaTor.Control.Transition;
using Elvator.UI.MicPermissions;
using MisaTro.Services;
using static Elvator.Services.ElvatorNotification;
using Elvator.UI.CityPicker.CN;

namespace Elvator.UI.Onboarding.CN
{
	public class OnboardingFlowController : FrameDelaySnapFlowController
	{
		public OnboardingViewController scan;
		public OnboardingViewController microphone;
		public MicPermissionsFlowController micPermissions;
		public LocationSelectionFlowController location;
	
		public override void Init() 
		{
			// All four slots are filled in the editor; one empty slot stops the flow at Init
			// instead of failing later.
			if( scan == null || microphone == null || micPermissions == null || location == null )
			{
				throw new InvalidOperationException("A sub-view-controller is null. This flow cannot run. Please fill all slots in the editor.");
			}

			scan.OnContinueButtonPressed = () =>
			{
				Transition(microphone);
			};

			microphone.OnContinueButtonPressed = () =>
			{
				micPermissions.BeginFlow(microphone);
			};

			location.OnCitySelected = (City city) =>
			{
				NotificationCenter.PostNotification( new OnCitySelection() { city = city } );
				Finish();
			};
			location.OnFailed = () =>
			{
				Finish();
			};
		}

		/// <summary>
		/// Before transitioning, it records the subflow's last screen as _current, so that
		/// Transition moves away from the screen the subflow ended on.
		/// </summary>
		private void OnMicPermissionsFlowDone(UIViewController last)
		{
			_current = last;
			Transition(location.GetMainView());
			location.BeginFlow();
		}
			
		/// <summary>
		/// Unloads both onboarding screens, then transitions to null to close the flow.
		/// </summary>
		private void Finish()
		{
			scan.UnloadView();
			microphone.UnloadView();
			Transition(null);
		}

		protected override void OnDestroy() {
		}

		protected override void Run() 
		{
			micPermissions.OnFlowDone = OnMicPermissionsFlowDone;
			Transition(scan);
		}
	}
}
