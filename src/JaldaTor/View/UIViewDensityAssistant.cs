/*
 * Scales its own transform during Awake by screen density relative to a 320 ppi baseline. It also
 * records the aspect ratio as the longer side over the shorter.
 */
using UnityEngine;

namespace JaldaTor.View {
	public class UIViewDensityAssistant : MonoBehaviour {	
		public const int BASELINE_PIXELS_PER_INCH = 320;
		
		public float PixelsPerInch { get; private set; }
		public float DensityRatio { get; private set; }
		public float AspectRatio { get; private set; }
		public string AspectRatioString { get; private set; }
		
		private void Awake () {
			
			PixelsPerInch = Screen.dpi;
			
			// A Screen.dpi below 1 means unknown; 82 is used instead, giving a ratio of 82 / 320 =
			// 0.25625.
			if( PixelsPerInch < 1 ) {
				Debug.Log ( "Could not determine PPI, assuming Sam's monitor @ 82ppi, but choosing 320ppi for zero scaling.");
				PixelsPerInch = 82; // Developer monitor, since it will probably tell us this at editor time.
			}
			
			if( Screen.width > Screen.height ) {
				
				// Long side over short side, so 1920x1080 gives about 1.78 in either orientation.
				AspectRatio = (float)Screen.width / (float)Screen.height;
				
			} else {
				
				AspectRatio = (float)Screen.height / (float)Screen.width;
				
			}
			
			// Example: 640 ppi gives 2, doubling the scale; 320 ppi leaves it unchanged.
			DensityRatio = PixelsPerInch / BASELINE_PIXELS_PER_INCH;
			
			Debug.Log ( "Pixels per Inch = "+PixelsPerInch+"\nAspect Ratio = "+AspectRatio+"\nDensity Ratio = "+DensityRatio);
			
			this.transform.localScale = new Vector3( DensityRatio, DensityRatio, DensityRatio);
		}
	}
	
}
