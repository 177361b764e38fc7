/*
 * Popup drawn with native widgets, showing either a single-button or a two-button layout chosen
 * per call. Callbacks are held until a press or a Clear. The two Show methods set the callbacks,
 * show the view, then switch the matching buttons on and fill in the texts. Each press handler
 * runs its callback and then calls Clear, which empties the texts, drops the callbacks, hides the
 * buttons and overlay, and hides the view. Show notifications coming through the base class are
 * ignored while a web view is showing.
 */
using UnityEngine;
using MisaTro.Services;
using Elvator.UI.Shared;
using Elvator.UI;
using JaldaTor.Control;

namespace Elvator.UI.Popup
{	
	public class PopupViewControllerNative : PopupViewController
	{
		[UIOutlet( "Background" )]
		public UISprite Background{ get; set; }
		
		[UIOutlet( "HorizontalLine" )]
		public UISprite HorizontalLine{ get; set; }
		
		[UIOutlet( "VerticalLine" )]
		public UISprite VerticalLine{ get; set; }
		
		[UIOutlet( "Title" )]
		public UILabel Title{ get; set; }
		
		[UIOutlet( "Body" )]
		public UILabel Body{ get; set; }
		
		[UIOutlet( "SingleButton" )]
		public UIButton SingleButton{ get; set; }
		
		[UIOutlet( "DoubleButtonLeft" )]
		public UIButton DoubleButtonLeft{ get; set; }
		
		[UIOutlet( "DoubleButtonRight" )]
		public UIButton DoubleButtonRight{ get; set; }
		
		[UIOutlet( "SingleButtonLabel" )]
		public UILabel SingleButtonLabel{ get; set; }
		
		[UIOutlet( "DoubleButtonLeftLabel" )]
		public UILabel DoubleButtonLeftLabel{ get; set; }
		
		[UIOutlet( "DoubleButtonRightLabel" )]
		public UILabel DoubleButtonRightLabel{ get; set; }

		[UIOutlet( "TopTexture" )]
		public UITexture TopTexture { get; set; }

		[UIOutlet( "FadeOverlay" )]
		public UISprite FadeOverlay { get; set; }

		/// <summary>
		/// The private setters mean callbacks are set only by the Show methods and reset only by
		/// them or by Clear.
		/// </summary>
		public System.Action OnSingleButtonPressed { get; private set; }
		public System.Action OnDoubleButtonLeftPressed { get; private set; }
		public System.Action OnDoubleButtonRightPressed { get; private set; }
		
		[UIAction( "SingleButtonPressed" )]
		public void  SingleButtonPressed()
		{
			if( OnSingleButtonPressed != null )
			{
				OnSingleButtonPressed();
			}
			
			// Clear runs after the callback. A callback that opens a new popup on this same
			// controller would therefore have that popup cleared straight away.
			Clear ();
		}
		
		[UIAction( "DoubleButtonLeftPressed" )]
		public void  DoubleButtonLeftPressed()
		{
			if( OnDoubleButtonLeftPressed != null )
			{
				OnDoubleButtonLeftPressed();
			}
			
			Clear ();
		}
		
		[UIAction( "DoubleButtonRightPressed" )]
		public void  DoubleButtonRightPressed()
		{
			if( OnDoubleButtonRightPressed != null )
			{
				OnDoubleButtonRightPressed();
			}
			
			Clear ();
		}

		protected override void OnAppReskin( UIPalette basePalette )
		{
			// Expects an ElvatorPalette. Any other palette type makes this cast null, so the first
			// colour assignment throws.
			ElvatorPalette palette = basePalette as ElvatorPalette;
		
			Background.color = palette.shallowBackground;
			HorizontalLine.color = palette.deepBackground;
			VerticalLine.color = palette.deepBackground;
			Title.color = palette.primaryCopy;
			Body.color = palette.primaryCopy;
			// All three buttons and the fade overlay take the panel's shallow background. The
			// divider lines use the deep background, and every label uses the primary copy colour.
			ElvatorColors.TintButton( SingleButton, palette.shallowBackground );
			ElvatorColors.TintButton( DoubleButtonLeft, palette.shallowBackground );
			ElvatorColors.TintButton( DoubleButtonRight, palette.shallowBackground );
			FadeOverlay.color = palette.shallowBackground;
			SingleButtonLabel.color = palette.primaryCopy;
			DoubleButtonLeftLabel.color = palette.primaryCopy;
			DoubleButtonRightLabel.color = palette.primaryCopy;
		}
		
		public override void ShowWithOneButton( string title, string body, System.Action onButtonPressed, string buttonLabel )
		{
			// A null argument throws before any state changes. Empty strings are allowed and are
			// shown as they are.
			if( title == null || body == null || buttonLabel == null )
			{
				throw new System.ArgumentNullException();
			}
			
			// Only strings starting with '#' are treated as localization keys on this path. For
			// example, "#Title" is looked up, while "OK" is displayed unchanged.
			if( title.Length > 0 && title[ 0 ] == '#' )
			{
				title = LocalizationCenter.Localize( title );
			}
			
			if( body.Length > 0 && body[ 0 ] == '#' )
			{
				body = LocalizationCenter.Localize( body );
			}
			
			if( buttonLabel.Length > 0 && buttonLabel[ 0 ] == '#' )
			{
				buttonLabel = LocalizationCenter.Localize( buttonLabel );
			}
			
			// Both two-button callbacks are reset, so none from an earlier popup can still fire.
			OnSingleButtonPressed = onButtonPressed;
			OnDoubleButtonLeftPressed = null;
			OnDoubleButtonRightPressed = null;
			
			// The widgets are configured after ShowView, so they are touched only once the view
			// has been shown.
			ShowView ();
			
			SingleButton.gameObject.SetActive( true );
			DoubleButtonLeft.gameObject.SetActive( false );
			DoubleButtonRight.gameObject.SetActive( false );
			SingleButtonLabel.text = buttonLabel;
			DoubleButtonLeftLabel.text = string.Empty;
			DoubleButtonRightLabel.text = string.Empty;
			Title.text = title;
			Body.text = body;
		}
		
		public override void ShowWithTwoButtons( string title, string body, System.Action onLeftButtonPressed, string leftButtonLabel, System.Action onRightButtonPressed, string rightButtonLabel )
		{
			if( title == null || body == null || leftButtonLabel == null || rightButtonLabel == null )
			{
				throw new System.ArgumentNullException();
			}
			
			// Unlike the one-button path, every string here is passed to Localize, whether or not
			// it starts with '#'.
			title = LocalizationCenter.Localize( title );
			body = LocalizationCenter.Localize( body );
			leftButtonLabel = LocalizationCenter.Localize( leftButtonLabel );
			rightButtonLabel = LocalizationCenter.Localize( rightButtonLabel );
			
			OnSingleButtonPressed = null;
			OnDoubleButtonLeftPressed = onLeftButtonPressed;
			OnDoubleButtonRightPressed = onRightButtonPressed;
			
			ShowView();
			
			SingleButton.gameObject.SetActive( false );
			DoubleButtonLeft.gameObject.SetActive( true );
			DoubleButtonRight.gameObject.SetActive( true );
			SingleButtonLabel.text = string.Empty;
			DoubleButtonLeftLabel.text = leftButtonLabel;
			DoubleButtonRightLabel.text = rightButtonLabel;
			Title.text = title;
			Body.text = body;
		}
		
		public override void SetPopupImage ( Texture2D tex )
		{
			// A null texture hides the top image and leaves the previous mainTexture and anchors
			// as they were.
			TopTexture.enabled = tex != null;

			if( tex != null )
			{
				TopTexture.mainTexture = tex;
				// After the new texture is assigned, the background and top texture re-anchor
				// alternately, six rounds in all.
				Background.UpdateAnchors();
				TopTexture.UpdateAnchors();

				Background.UpdateAnchors();
				TopTexture.UpdateAnchors();

				Background.UpdateAnchors();
				TopTexture.UpdateAnchors();

				Background.UpdateAnchors();
				TopTexture.UpdateAnchors();

				Background.UpdateAnchors();
				TopTexture.UpdateAnchors();

				Background.UpdateAnchors();
				TopTexture.UpdateAnchors();
			}
		}

		public override void ShowFadeOverlay( bool show )
		{
			FadeOverlay.gameObject.SetActive( show );
		}
		
		public override void Clear()
		{
			// Does nothing until the view is loaded, because the outlets below are used only after
			// this check.
			if( !IsViewLoaded )
			{
				return;
			}
			
			OnSingleButtonPressed = null;
			OnDoubleButtonLeftPressed = null;
			OnDoubleButtonRightPressed = null;
			
			SingleButton.gameObject.SetActive( false );
			DoubleButtonLeft.gameObject.SetActive( false );
			DoubleButtonRight.gameObject.SetActive( false );
			FadeOverlay.gameObject.SetActive( false );
			SingleButtonLabel.text = string.Empty;
			DoubleButtonLeftLabel.text = string.Empty;
			DoubleButtonRightLabel.text = string.Empty;
			Title.text = string.Empty;
			Body.text = string.Empty;
			
			HideView();
		}
		
		public override void OnShowPopup( Notification notification )
		{
			// Show notifications are ignored while a web view is showing.
			// PopupViewControllerWebView accepts them only in that state.
			if ( !WebViewShowing )
			{
				base.OnShowPopup( notification );
			}
		}
		
		public override void OnHidePopup( Notification notification )
		{
			// Hide notifications are always honoured, whatever the web view state, through the
			// base class's call to Clear.
			base.OnHidePopup( notification );
		}
	}
}
