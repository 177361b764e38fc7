/*
 * Runs the gender view as a flow step and forwards the personal-information request to it. Run
 * either pushes the view onto the nav bar stack, hiding the view's own title, chevron and skip, or
 * transitions to it directly with those shown. Finishing the view transitions to null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JaldaTor.Control.Flow;
using TaldeVex.Domain.Request;

using Elvator.UI.UpdatePersonalInfo;
using Elvator.UI.Master;
using Elvator.UI.NavBar;


namespace Elvator.UI.Gender
{
	public class GenderFlowController : FrameDelaySnapFlowController, IUpdatePersonalInformationFlow
	{
		/// <summary>
		/// Chooses between pushing onto the shared nav bar and a direct transition, and whether the
		/// view shows its own title, chevron and skip.
		/// </summary>
		public bool shouldUseNavBar;
		
		public GenderViewController gender;

		public UpdatePersonalInformation Request {
			get
			{
				return gender.Request;
			}
			set 
			{
				gender.Request = value;
			}
		}

		public override void Init ()
		{
			if ( gender == null)
			{
				// The flow refuses to run without the view controller, because Request and Run
				// both dereference it.
				throw new InvalidOperationException("A sub-view-controller is null. This flow cannot run. Please fill all slots in the editor.");
			}
			
			gender.unloadOnHide = true;
			
		}

		protected override void OnDestroy()
		{
		}

		protected override void Run ()
		{
			// Completing the gender view ends this flow with a transition to null.
			gender.OnDone = () =>
			{
				Transition(null);
			};

			bool shouldHideParentUI = (shouldUseNavBar == false);
			gender.ShouldShowTitle = shouldHideParentUI;
			gender.ShouldShowChevron = shouldHideParentUI;
			gender.ShouldShowSkip = shouldHideParentUI;
			
			if (shouldUseNavBar)
			{
				UIControllerLibrary library = UIMasterController.Instance.Library;
				NavBarViewController navBarViewController = (NavBarViewController)library.NavBar.Controller;
				
				// In nav bar mode, the view is pushed onto the master nav bar's stack instead of
				// transitioning this flow.
				navBarViewController.Stack.Push (gender);
			}
			else
			{
				Transition(this.gender);
			}
		}
		
		
	}
}
