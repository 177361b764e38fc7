using UnityEngine;
using MisaTro.Services;
using Debug = MisaTro.Services.Debug;

namespace JaldaTor.Control
{
	public abstract class UIPaginatedViewController : UIViewControllerDynamic , IPaginate {
		//////////////////////////////////////////////////
		// public member variables
		//////////////////////////////////////////////////
		/// <summary>
		/// Page indicator dot prefab.
		/// </summary>
		public GameObject		pageDotPrefab;
		
		/// <summary>
		/// Page indicator sprites.
		/// </summary>
		public UISprite[]		pageDotSprites;

		//////////////////////////////////////////////////
		// constructors
		//////////////////////////////////////////////////
		protected UIPaginatedViewController() {
		}

		//////////////////////////////////////////////////
		// IPaginate
		//////////////////////////////////////////////////
		public int PageIndex {
			get;
			set;
		}
		
		public int TotalPages {
			get;
			set;
		}
		
		//////////////////////////////////////////////////
		// UIOutlets
		//////////////////////////////////////////////////
		[UIOutlet("PageDotGrid")]
		public UIGrid PageDotGrid {
			get;
			set;
		}
		
		//////////////////////////////////////////////////
		// protected methods
		//////////////////////////////////////////////////
		/// <summary>
		/// When the view loads, this refreshes the page dots.
		/// </summary>
		protected override void ViewDidLoad() {
			base.ViewDidLoad();
			
			RefreshPageDots();
		}
		
		/// <summary>
		/// Raises the app reskin event. Is triggered when new palette
		/// is applied via UIPaletteController
		/// </summary>
		/// <param name="basePalette">Base palette.</param>
		protected override void OnAppReskin(UIPalette basePalette) {
			base.OnAppReskin(basePalette);
			
            RefreshPageDotColors();
		}

		protected override void OnScreenResize() {
			base.OnScreenResize();

			if ( PageDotGrid ) {
				PageDotGrid.Reposition();
			}
		}

		//////////////////////////////////////////////////
		// properties
		//////////////////////////////////////////////////
		public Color PageDotColorInactive {
			get;
			set;
		}

		public Color PageDotColorActive {
			get;
			set;
		}

		//////////////////////////////////////////////////
		// private methods
		//////////////////////////////////////////////////
		/// <summary>
		/// Refreshs the page dots - essentially clears them out and loads them again.
		/// </summary>
		private void RefreshPageDots() {
			ClearPageDots();
			
			if ( PageDotGrid == null ) {
				Debug.LogWarning("No UIGrid found for page dots.", Debug.LogTag.Untagged);
				return;
			}
			
			pageDotSprites = new UISprite[ TotalPages ];
			
			float cellWidthAll;

			for ( int i = 0; i < TotalPages; i++ ) {
				GameObject pageDotInstance = (GameObject) Instantiate(pageDotPrefab);
				pageDotInstance.transform.parent = PageDotGrid.transform;
				pageDotInstance.transform.localScale = Vector3.one;
			
				pageDotSprites[i] = (UISprite) pageDotInstance.GetComponent<UISprite>();
			}

			cellWidthAll = ( TotalPages - 1 ) * ( PageDotGrid.cellWidth / 2f );

			PageDotGrid.transform.localPosition = new Vector3(-cellWidthAll, 0, 0);

			RefreshPageDotColors();
			
			/* 
			 * Because the page dot grid is added later (when prefab is added to UIView), 
			 * the grid tries to reposition before it is itself added.
			 * So we have to force a reposition after having waited a bit after the 
			 * grid has been added:
			 */

			DelayedAction.PerformAfterFrames(1, () => {
				if ( !IsViewLoaded ) {
					return;
				}

				PageDotGrid.Reposition();
			});
		}
		
		/// <summary>
		/// Removes all page dots from the dot grid.
		/// </summary>
		private void ClearPageDots() {
			if ( pageDotSprites == null ) {
				return;
			}
			
			foreach ( UISprite dot in pageDotSprites ) {
				if ( dot == null ) 
					continue;
			
				Destroy( dot.gameObject );
			}
			
			pageDotSprites = null;
		}
		
		/// <summary>
		/// Refreshs the colours of page dots.
		/// </summary>
		private void RefreshPageDotColors() {
			if ( pageDotSprites == null ) {
				return;
			}

			if ( PageIndex >= pageDotSprites.Length ) {
				return;
			}

			foreach ( UISprite dot in pageDotSprites ) {
				dot.color = PageDotColorInactive;
			}
			
			pageDotSprites[PageIndex].color = PageDotColorActive;
		}
	}
}
