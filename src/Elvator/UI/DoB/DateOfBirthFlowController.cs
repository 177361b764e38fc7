/*
 * Runs the date-of-birth step as a flow around one DateOfBirthViewController, which must be
 * assigned in the editor, and shares the UpdatePersonalInformation request with it. When the view
 * reports done, the flow ends with Transition(null). If shouldUseNavBar is set, the view is pushed
 * onto the master nav bar stack without its own title and chevron; otherwise the flow transitions
 * to the view directly with both shown.
 */
using UnityEngine;

using TaldeVex.Core.Controller;
using TaldeVex.Domain.Request;

using Elvator.UI.NavBar;
using Elvator.UI.Master;
using Elvator.UI.UpdatePersonalInfo;
using Elvator.Services;

using MisaTro.Services;
using JaldaTor.Control;
using JaldaTor.Control.Flow;
using System;

namespace Elvator.UI.DoB
{
	public class DateOfBirthFlowController : FrameDelaySnapFlowController, IUpdatePersonalInformationFlow
	{
		public bool shouldUseNavBar = false;
		public DateOfBirthViewController dateOfBirth;
		
		/// <summary>
		/// Reads and writes go straight through to the view, so either one throws
		/// NullReferenceException while dateOfBirth is null.
		/// </summary>
		public UpdatePersonalInformation Request {
			get {
				return dateOfBirth.Request;
			}
			set {
				dateOfBirth.Request = value;
			}
		}
		
		public override void Init ()
		{
			if (dateOfBirth == null) {
				throw new System.InvalidOperationException ("A sub-view-controller is null. This flow cannot run. Please fill all slots in the editor.");
			}
			// A missing view fails Init before anything else happens. A present view is set to
			// unload whenever it is hidden.
			dateOfBirth.unloadOnHide = true;
		}
				
		
		protected override void OnDestroy ()
		{
		}
		
		
		protected override void Run ()
		{
			// OnDone is wired before the view is shown, so a valid confirm ends this flow.
			this.dateOfBirth.OnDone = () => {
				Transition (null);
			};
			if (shouldUseNavBar) {
				this.dateOfBirth.ShouldShowTitle = false;
				this.dateOfBirth.ShouldShowChevron = false;
				UIControllerLibrary library = UIMasterController.Instance.Library;
				NavBarViewController navbar = (NavBarViewController)library.NavBar.Controller;
				navbar.Stack.Push (this.dateOfBirth);
			} else {
				this.dateOfBirth.ShouldShowTitle = true;
				this.dateOfBirth.ShouldShowChevron = true;
				Transition (this.dateOfBirth);
			}
		}
	}
}
