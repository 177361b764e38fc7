/*
 * Runs a full-screen overlay that shows exactly one of three modes over a translucent screen: a
 * spinner, a loading label, or a location label with pin, or none of them. Each Show method and
 * HideAll returns early until the view is loaded, since the outlets are not bound before then, and
 * sets the screen alpha: 0.5 for all modes except location, which is fully opaque. Rotation is
 * separate from which sprite is enabled: _shouldSpin is set in ViewDidShow and cleared in
 * ViewDidHide, and while it is set Update turns the spinner by -45 degrees every 0.1 s.
 */
using Elvator.UI.Shared;
using JaldaTor.Control;
using UnityEngine;

     
namespace Elvator.UI.Spinner
{
	public class SpinnerViewController :  UIViewControllerDynamic, IOverlay
	{

        private float _timer = 0;
        private float _period = 0.1f;
        private float _eulerAnglePerPeriod = -45;

        /// <summary>
        /// Gates Update; true only between ViewDidShow and ViewDidHide.
        /// </summary>
        private bool _shouldSpin;

		#region Outlets
		[UIOutlet ("Spinner")]
		public UISprite Spinner { get; set; }
		
		[UIOutlet ("LoadingLabel")]
		public UILabel LoadingLabel { get; set; }
		[UIOutlet ("LocationLabel")]
		public UILabel LocationLabel { get; set; }
		
		[UIOutlet ("LocationPin")]
		public UISprite LocationPin { get; set; }
		
		[UIOutlet ("TranslucentScreen")]
		public UISprite TranslucentScreen { get; set; }
		#endregion
		
		protected override void ViewDidShow ()
		{
            base.ViewDidShow();
            // Resets rotation so each showing starts from the same orientation.
            this.Spinner.transform.localEulerAngles = new Vector3(0, 0, 0);
            _shouldSpin = true;
		}
		
		protected override void OnAppReskin (UIPalette basePalette)
		{
			Elvator.UI.Shared.ElvatorPalette palette = (Elvator.UI.Shared.ElvatorPalette)(basePalette);
			
			LocationPin.color = palette.keyHue;
		}
		
		protected override void ViewDidHide ()
		{
			base.ViewDidHide ();

            _shouldSpin = false;
            // Resetting on hide as well leaves the sprite upright if it is shown again before the
            // next ViewDidShow.
            this.Spinner.transform.localEulerAngles = new Vector3(0, 0, 0);
 		}

        public void ShowSpinner()
        {
            if(IsViewLoaded == false)
            {
                return;
            }
            // Half transparent, so the content underneath stays visible while the spinner shows.
            TranslucentScreen.alpha = .5f;

            LoadingLabel.enabled = false;
            LocationLabel.enabled = false;
            LocationPin.enabled = false;
            Spinner.enabled = true;
        }

        public void ShowLoadingLabel()
        {
            if(IsViewLoaded == false)
            {
               return;
            }
            TranslucentScreen.alpha = .5f;

            Spinner.enabled = false;
            LocationLabel.enabled = false;
            LocationPin.enabled = false;
            LoadingLabel.enabled = true;
            
        }

        public void ShowLocation()
        {
            if(IsViewLoaded == false)
            {
                return;
            }
            // Fully opaque: the location mode hides everything underneath.
            TranslucentScreen.alpha = 1f;

            Spinner.enabled = false;
            LoadingLabel.enabled = false;
            LocationLabel.enabled = true;
            LocationPin.enabled = true;
            
        }

        public void HideAll()
        {
            if (IsViewLoaded == false)
            {
                return;
            }
            TranslucentScreen.alpha = .5f;

            Spinner.enabled = false;
            LoadingLabel.enabled = false;
            LocationLabel.enabled = false;
            LocationPin.enabled = false;
        }

        void Update()
        {
            if(!_shouldSpin)
            {
                return;
            }
            // Leftover time past the period is dropped on reset, so at most one 45-degree step
            // happens per frame.
            _timer += Time.deltaTime;
            if (_timer >= _period)
            {
                _timer = 0;
                OnPeriod();
            }
        }

        void OnPeriod()
        {
            float eulerAngle = this.Spinner.transform.localEulerAngles.z + _eulerAnglePerPeriod;
            if (eulerAngle > 360)
            {
                eulerAngle -= 360;
            }

            this.Spinner.transform.localEulerAngles = new Vector3(0, 0, eulerAngle);
        }

        protected override void SendAnalyticsEvent()
        {
        }
	}
}
