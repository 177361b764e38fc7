/*
 * Privacy policy screen pushed onto a navigation stack, with a localized title and a visible nav
 * bar. Its two text labels sit in a table that is repositioned after layout changes. When the
 * screen is shown, the labels stay disabled for one frame and are then re-enabled together with a
 * table reposition. When the screen resizes, the labels are set to the full-screen width minus 32,
 * and the table repositions two frames later.
 */
using UnityEngine;
using MisaTro.Services;
using JaldaTor.Control;
using Elvator.UI.Master;
using Elvator.UI.Shared;
using Elvator.UI.UnityWebView;

namespace Elvator.UI.PrivacyPolicy
{
	public class PrivacyPolicyViewController : JaldaTor.Control.UIViewControllerDynamic, JaldaTor.Control.INavBarStackable
	{
		//exclude from XD
		public string NavBarTitle
		{
			get
			{
				return LocalizationCenter.Localize( "#PrivacyPolicyScreenTitle" );
			}
		}
		
		//exclude from XD
		public UINavStackController NavController { get; set; }
		
		//exclude from XD
		public void OnPush()
		{}
		
		//exclude from XD
		public void OnPop()
		{}
		
		//exclude from XD
		public bool HideNavBarOnShow
		{
			get
			{
				// Keeps the navigation bar visible while this screen is shown.
				return false;
			}
		}
		
		[UIOutlet( "Table" )]
		public UITable Table { get; set; }
		
		[UIOutlet( "Label1" )]
		public UILabel Label1 { get; set; }
		
		[UIOutlet( "Label2" )]
		public UILabel Label2 { get; set; }
		
		[UIOutlet( "ScrollContainer" )]
		public UISprite ScrollContainer { get; set; }
		
		[UIOutlet( "ScrollPanel" )]
		public UIPanel ScrollPanel { get; set; }
		
		protected override void OnScreenResize ()
		{
			MisaTro.Services.Debug.LogDebug( "OnScreenResize: table is null? " + ( null == Table ), MisaTro.Services.Debug.LogTag.Untagged );
			// The float width is cast to int before subtracting. For example, a full-screen widget
			// 375.6 wide gives labels 343 wide.
			Label1.width = (int)RootViewHolder.Instance.fullScreenWidget.width - 32;
			Label2.width = (int)RootViewHolder.Instance.fullScreenWidget.width - 32;
			
			// The reposition runs two frames after the new widths are set, not within this call.
			DelayedAction.PerformAfterFrames( 2, delegate
			                                 {
				Table.Reposition(); // holder of the first two blocks of text, used to position UI objects
			} );
		}
		
		protected override void ViewDidShow()
		{
			base.ViewDidShow();
			
			Label1.enabled = false;
			Label2.enabled = false;
			
			DelayedAction.PerformAfterFrames( 1, delegate
			                                 {
				Label1.enabled = true;
				Label2.enabled = true;
				Table.Reposition();
			});
		}
		
		protected override void OnAppReskin( UIPalette basePalette )
		{
			ElvatorPalette palette = basePalette as ElvatorPalette;
			Label1.color = palette.primaryCopy;
			Label2.color = palette.primaryCopy;
			
			ScrollContainer.color = palette.deepBackground;
		}
	}
}
