using UnityEngine;

namespace JaldaTor.Control.Transition
{
	public class FrameDelaySnapTransition : UITransitionController
	{
		public FrameDelaySnapTransition()
		{

		}

		public static FrameDelaySnapTransition CreateTransition ()
		{
			var mc = UITransitionController.TransitionHolder.AddComponent<FrameDelaySnapTransition> ();
			return mc;
		}

		public override void Init(){

		}

		protected override void OnDestroy(){

		}

		public override void BeginTransition()
		{
			FrameZero ();
		}

		void FrameZero()
		{
			// Always run the action to completion when done!
			if ( To == null && From == null )
			{
				EndTransition ();
				return;
			}

			if ( To == From )
			{
				EndTransition ();
				return;
			}

			if ( To != null && !To.IsViewLoaded )
			{
				To.LoadView();
				To.HideView(false);

				// Wait for one headless frame before telling the new scene to appear.
				MisaTro.Services.DelayedAction.PerformAfterFrames(1,FrameOne);
				return;
			}
			else
			{
				if ( From != null )
					From.HideView();

				if ( To != null )
					To.ShowView();
				
				// Done
				EndTransition ();
			}
		}
		
		void FrameOne()
		{
			// Frame 2 - tell the new one to appear. Tell the previous one to disappear.
			if ( To != null )
				To.ShowView(false);

			if ( From != null )
				From.HideView();

			EndTransition ();
		}
	}
}
