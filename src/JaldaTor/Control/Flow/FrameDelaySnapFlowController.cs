using JaldaTor.Control.Transition;

namespace JaldaTor.Control.Flow
{
    /// <summary>
    /// A flow that moves between its view controllers with a FrameDelaySnapTransition.
    /// Subclasses start in Run and call Transition; Transition(null) ends the flow with the view
    /// controller last shown (still showing, for the next flow to transition from).
    /// </summary>
    public abstract class FrameDelaySnapFlowController : UIFlowController
    {
        protected UIViewController _current;

        protected abstract void Run();

        public override void BeginFlow()
        {
            BeginFlow(null);
        }

        public override void BeginFlow(UIViewController last)
        {
            _current = last;

            if (ShouldSkipFlow)
            {
                Transition(null);
                return;
            }

            Run();
        }

        protected void Transition(UIViewController to)
        {
            if (to == null)
            {
                if (OnFlowDone != null)
                {
                    OnFlowDone(_current);
                }
                return;
            }

            var transition = UITransitionController.CreateTransition<FrameDelaySnapTransition>();
            transition.From = _current;
            transition.To = to;
            transition.OnTransitionDone = () => Destroy(transition);
            _current = to;
            transition.BeginTransition();
        }
    }
}
