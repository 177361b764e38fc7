/*
 * Holds the NGUI roots the views attach to (the scaled root and the pixel-perfect root) and a
 * widget spanning the whole screen, whose size views read. Init makes this the shared instance.
 */
using UnityEngine;

namespace JaldaTor.Control {
	public class RootViewHolder : MonoBehaviour {
		public UIRoot UIRoot;
		public UIRoot UIRootPxielPerfect;
		public UIWidget fullScreenWidget;

		public static RootViewHolder Instance {
			get;
			private set;
		}

		public void Init() {
			Instance = this;
		}
	}
}
