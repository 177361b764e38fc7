using System;

namespace JaldaTor.Control.Flow
{
    /// <summary>
    /// Base of the UI flows: a flow runs from BeginFlow and hands the last view controller it showed
    /// to OnFlowDone; CreateAction chains a following flow onto that.
    /// </summary>
    public abstract class UIFlowController : UIController, IUIFlowController
    {
        public bool ShouldSkipFlow { get; set; }
        public Action<UIViewController> OnFlowDone { get; set; }

        public abstract void BeginFlow();
        public abstract void BeginFlow(UIViewController last);

        public static Action<UIViewController> CreateAction(UIFlowController next)
        {
            return (last) => next.BeginFlow(last);
        }
    }
}
