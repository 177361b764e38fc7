#region Using Directives

using JaldaTor.Control;
using MisaTro.Services;


#endregion

namespace Elvator.UI.Loader
{
    // loading screen class

    public class LoaderViewController : UIViewController, IOverlay
    {

        public LoaderViewController() { }

        // UIViewController Life Cycle Management

        public override void Init()
        {
        }

        protected override void OnDestroy()
        {
        }
        // spin loader
        public void StartSpinner() { }

        // spin loader
        public void StopSpinner() { }
    }

}
