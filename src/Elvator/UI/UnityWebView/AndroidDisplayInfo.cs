using UnityEngine;
using Elvator.Services;

// Use android.util.DisplayMetrcs to get display density & font scale factor.
// http://developer.android.com/reference/android/util/DisplayMetrics.html
namespace Elvator.UI.UnityWebView
{
	public class AndroidDisplayInfo
	{
		// Constructor
		public AndroidDisplayInfo ()
		{
		}

		/*
		 * Properties
		 */

		// The logical density of the display. This is a scaling factor for the
		// Density Independent Pixel unit, where one DIP is one pixel on an
		// approximately 160 dpi screen (for example a 240x320, 1.5"x2" screen),
		// providing the baseline of the system's display.
		public float Density {
			get ;
			protected set ;
		}

		// The screen density expressed as dots-per-inch. May be either
		// DENSITY_LOW, DENSITY_MEDIUM, or DENSITY_HIGH.
		public int DensityDPI {
			get;
			protected set;
		}

		// The absolute width of the display in pixels.
		public int WidthPixels {
			get;
			protected set;
		}

		public int HeightPixels {
			get;
			protected set;
		}

		// A scaling factor for fonts displayed on the display. This is the same
		// as density, except that it may be adjusted in smaller increments at
		// runtime based on a user preference for the font size.
		public float ScaledDensity {
			get;
			protected set;
		}

		// The exact physical pixels per inch of the screen in the X dimension.
		public float XDPI {
			get;
			protected set;
		}

		// The exact physical pixels per inch of the screen in the Y dimension.
		public float YDPI {
			get;
			protected set;
		}

		// Get values
		public string ToString ()
		{
			return ("Density " + Density + " DensityDPI " + DensityDPI + " WidthPixels " + WidthPixels + " HeightPixels " + HeightPixels + " ScaledDensity " + ScaledDensity + " XDPI " + XDPI + " YDPI " + YDPI);
		}

		public void GetInfo ()
		{
			AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaClass JDisplayMetrics = new AndroidJavaClass ("android.util.DisplayMetrics");
            AndroidJavaObject currentDisplayMetrics = new AndroidJavaObject("android.util.DisplayMetrics", new object[0]);

			AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
			AndroidJavaObject windowManager = activity.Call<AndroidJavaObject> ("getWindowManager");
			AndroidJavaObject display = windowManager.Call<AndroidJavaObject>("getDefaultDisplay");

			display.Call ("getMetrics", currentDisplayMetrics);

			Density = currentDisplayMetrics.Get<float>("density");
			DensityDPI = currentDisplayMetrics.Get<int>("densityDpi");
			WidthPixels = currentDisplayMetrics.Get<int>("widthPixels");
			HeightPixels = currentDisplayMetrics.Get<int>("heightPixels");
			ScaledDensity = currentDisplayMetrics.Get<float>("scaledDensity");
			XDPI = currentDisplayMetrics.Get<float>("xdpi");
			YDPI = currentDisplayMetrics.Get<float>("ydpi");
		}
	}
}
