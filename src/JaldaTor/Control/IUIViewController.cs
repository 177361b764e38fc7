/*
 * View lifecycle: LoadView and UnloadView return a bool, ShowView and HideView return nothing, and
 * three flags report the loaded, visible and fully loaded states.
 */
using UnityEngine;

namespace JaldaTor.Control
{
    public interface IUIViewController
    {
        bool IsViewLoaded { get; }
        bool IsViewVisible { get; }
        bool IsViewLoadedCompletely { get; }

        bool LoadView();
        bool UnloadView();
        void ShowView();
        void HideView();
    }
}
