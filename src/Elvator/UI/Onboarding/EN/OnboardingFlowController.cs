/*
 * Runs the English onboarding sequence: welcome, then discover, then a microphone-permission
 * sub-flow, with each step linked through continue callbacks set in Init. Init must run before
 * Run, because Init installs those callbacks and Run attaches the permission flow's completion
 * handler before showing welcome. Both the permission flow's completion and tailoring's continue
 * unload all three onboarding views and transition to null, which ends the flow.
 */
using UnityEngine;
using MisaTro.Services;
using MisaTro.Utilities;
using JaldaTor.Control;
using JaldaTor.Control.Flow;
using Elvator.UI.MicPermissions;
using System;

namespace Elvator.UI.Onboarding.EN
{
    public class OnboardingFlowController: FrameDelaySnapFlowController
    {
        public OnboardingViewController welcome;
        public OnboardingViewController discover;
        public MicPermissionsFlowController micPermissions;
        public OnboardingViewController tailoring;

        /// <summary>
        /// Every slot must be filled in the editor. A single null slot aborts setup before any
        /// callback is attached.
        /// </summary>
        public override void Init ()
        {
            if ( null == welcome )
            {
                throw new System.InvalidOperationException("A sub-view-controller is null. This flow cannot run. Please fill all slots in the editor.");
            }

            if ( null == discover )
            {
                throw new System.InvalidOperationException("A sub-view-controller is null. This flow cannot run. Please fill all slots in the editor.");
            }

            if ( null == micPermissions )
            {
                throw new System.InvalidOperationException("A sub-view-controller is null. This flow cannot run. Please fill all slots in the editor.");
            }

            if ( null == tailoring )
            {
                throw new System.InvalidOperationException("A sub-view-controller is null. This flow cannot run. Please fill all slots in the editor.");
            }

            welcome.OnContinueButtonPressed = delegate { Transition( discover ); };
            // The permission sub-flow starts from discover and hands control back through
            // OnMicPermissionsFlowDone.
            discover.OnContinueButtonPressed = delegate { micPermissions.BeginFlow( discover ); };

            tailoring.OnContinueButtonPressed = delegate
            {
                welcome.UnloadView();
				discover.UnloadView();
				tailoring.UnloadView();

				Transition( null );
            };
        }

		private void OnMicPermissionsFlowDone( UIViewController last )
		{
			// Adopts the permission flow's last controller as the current one before the closing
			// transition.
			_current = last;

			// same as tailored continue step above
			welcome.UnloadView();
			discover.UnloadView();
			tailoring.UnloadView();

			Transition( null );
		}

        protected override void OnDestroy ()
        {
        }

        protected override void Run()
        {
			// The completion handler is attached here rather than in Init, so it is set again each
			// time the flow runs.
			micPermissions.OnFlowDone = OnMicPermissionsFlowDone;
            Transition( welcome );
        }
    }
}
