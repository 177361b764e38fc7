/*
 * Starts a UI flow, optionally after a given view; OnFlowDone receives a view, and ShouldSkipFlow
 * is a settable flag.
 */
using System;

namespace JaldaTor.Control.Flow
{
    public interface IUIFlowController
    {
        bool ShouldSkipFlow { get; set; }
        Action<UIViewController> OnFlowDone { get; set; }

        void BeginFlow();
        void BeginFlow(UIViewController last);
    }
}
