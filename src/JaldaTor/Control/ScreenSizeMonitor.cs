/*
 * Polls the screen every frame: a change of size raises onScreenResize, a change of orientation
 * posts JalnomexNotification.DeviceOrientationChanged. The orientation coroutines ask the screen to
 * rotate and wait (a few frames at most) until its size matches.
 */
using System.Collections;
using UnityEngine;
using MisaTro.Services;

namespace JaldaTor.Control {
	public class ScreenSizeMonitor : MonoBehaviour {
		public delegate void OnScreenResize();

		public static OnScreenResize onScreenResize;

		private const int MaxFramesToRotate = 30;

		private int lastWidth;
		private int lastHeight;
		private ScreenOrientation lastOrientation;

		public static ScreenSizeMonitor Instance {
			get;
			private set;
		}

		public void Init() {
			Instance = this;
			lastWidth = Screen.width;
			lastHeight = Screen.height;
			lastOrientation = Screen.orientation;
		}

		void Update() {
			if ( Instance != this ) {
				return;
			}

			if ( Screen.width != lastWidth || Screen.height != lastHeight ) {
				lastWidth = Screen.width;
				lastHeight = Screen.height;

				if ( onScreenResize != null ) {
					onScreenResize();
				}
			}

			if ( Screen.orientation != lastOrientation ) {
				lastOrientation = Screen.orientation;
				NotificationCenter.PostNotification(new JalnomexNotification.DeviceOrientationChanged() { sender = this, newOrientation = lastOrientation });
			}
		}

		public IEnumerator SetOrientationToLandscape() {
			Screen.orientation = ScreenOrientation.Landscape;

			for ( int i = 0; i < MaxFramesToRotate && Screen.width < Screen.height; i++ ) {
				yield return null;
			}
		}

		public IEnumerator SetOrientationToPortrait() {
			Screen.orientation = ScreenOrientation.Portrait;

			for ( int i = 0; i < MaxFramesToRotate && Screen.width > Screen.height; i++ ) {
				yield return null;
			}
		}
	}
}
