/*
 * Puts the cinema-select view controller on the nav bar stack, either as the only entry or on top
 * of the current stack. It then moves to the next flow step, via Transition(null), when that
 * controller reports it is done or when CallTransition is called.
 */
using UnityEngine;
using System.Collections;
using JaldaTor.Control.Flow;
using Elvator.UI.NavBar;
using System;
using JaldaTor.Control;
using Elvator.UI.Master;

namespace Elvator.UI.CinemaSelect
{
	public class CinemaSelectFlowController : FrameDelaySnapFlowController {

        #region /* Inspector */

        public bool clearNavBarOnRun;

        public CinemaSelectViewController cinemaSelect;

        #endregion

        #region /* Life Cycle */

        public override void Init()
        {
            // Init throws when the inspector slot is empty, instead of failing later inside Run.
            if (cinemaSelect == null )
            {
                throw new System.InvalidOperationException("A sub-view-controller is null. This flow cannot run. Please fill all slots in the editor.");
            }
        }

        protected override void OnDestroy()
        {

        }

        protected override void Run()
        {
            UIMasterController master = UIMasterController.Instance;
            UIControllerLibrary library = master.Library;

            NavBarViewController navController = (NavBarViewController)library.NavBar.Controller;

            if (clearNavBarOnRun)
            {
                // When clearing, the currently shown view is hidden, the nav bar is shown, and the
                // stack is left holding only cinemaSelect.
                if (_current != null) _current.HideView();

                navController.ShowView();
                navController.Stack.ClearAndPush(cinemaSelect);
            }
            else
            {

                navController.Stack.Push(cinemaSelect);
            }

            // Reassigned on every Run, replacing any earlier handler. It transitions exactly as
            // CallTransition does.
            cinemaSelect.OnDone = () =>
            {
                Transition(null);
            };
        }

        #endregion

        public void CallTransition()
        {
            Transition(null);
        }
    }
}
