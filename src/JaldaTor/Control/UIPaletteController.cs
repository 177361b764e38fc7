using System;

using UnityEngine;

namespace JaldaTor.Control
{
	[Serializable]
	public class UIPalette {
	}

	public class UIPaletteController : UIController {
		//////////////////////////////////////////////////
		// delegates
		//////////////////////////////////////////////////
		public delegate void OnAppReskin(UIPalette palette);

		public static OnAppReskin onAppReskin;
		
		//////////////////////////////////////////////////
		// private member variables
		//////////////////////////////////////////////////
		private static UIPaletteController _instance;

		public IPaletteLibrary library;
		
		//////////////////////////////////////////////////
		// public properties
		//////////////////////////////////////////////////
		public static UIPalette CurrentPalette {
			get;
			set;
		}
		
		/// <summary>
		/// Gets the instance of UIPaletteController singleton.
		/// </summary>
		/// <value>
		/// The instance.
		/// </value>
		public static UIPaletteController Instance {
			get
			{
				if ( _instance == null ) {
					throw new InvalidOperationException("Cannot fetch instance, it has not had a chance to init.");
				}
				
				return _instance;
			}
		}

		//////////////////////////////////////////////////
		// IUIController compliant methods
		//////////////////////////////////////////////////
		/// <summary>
		/// Init this instance.
		/// </summary>
		public override void Init() {
			if ( _instance != null ) {
				throw new InvalidOperationException("More than one instance present. Not permitted.");
			}

			if ( library == null ) {
				throw new InvalidOperationException("No helper present. Helper is required.");
			}

			_instance = this;
			library.InitWithController(this);
			CurrentPalette = library.DefaultPalette;
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected override void OnDestroy() {
		}

		//////////////////////////////////////////////////
		// public methods
		//////////////////////////////////////////////////
		/// <summary>
		/// Reskin with the specified palette.
		/// </summary>
		/// <param name="palette">Palette.</param>
		public void Reskin(UIPalette palette) {
			if ( palette == null ) {
				return;
			}
			
			CurrentPalette = palette;

			if ( onAppReskin == null ) {
				return;
			}

			onAppReskin(CurrentPalette);
		}
	}
}
