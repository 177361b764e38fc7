/*
 * Popup drawn inside the active web view. Each show call localizes and HTML-escapes its texts,
 * stores them in a PopupEnvelope with a new GUID id, and evaluates a JavaScript call that draws
 * the popup with buttons reporting back through callUnity. Those reports arrive as JavaScript eval
 * result notifications. A report carrying the current envelope's id hides the popup and runs the
 * callback at the reported button index. Showing turns off the web view's back handling and hiding
 * turns it back on. The popup is also cleared on page refresh, on Android back and on any change
 * in web view activation.
 */
using UnityEngine;
using System.Text;
using MisaTro.Services;
using Elvator.UI.UnityWebView;
using Elvator.UI.Master;
using System;
using MisaTro.Utilities;

public class PopupViewControllerWebView : PopupViewController
{
	/// <summary>
	/// The one popup waiting for a button report. Each show call replaces it, and Clear or a
	/// handled report sets it to null.
	/// </summary>
	private PopupEnvelope currentAction;

	public override void Init()
	{
		base.Init();
		NotificationCenter.AddObserver( OnJavaScriptEvalResults, typeof( Elvator.Services.ElvatorNotification.JavaScriptEvalResults ) );
		NotificationCenter.AddObserver( OnWebViewAndroidBack, typeof( Elvator.Services.ElvatorNotification.WebViewAndroidBackPressed ) );
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		NotificationCenter.RemoveObserver( OnJavaScriptEvalResults, typeof( Elvator.Services.ElvatorNotification.JavaScriptEvalResults ) );
		NotificationCenter.RemoveObserver( OnWebViewAndroidBack, typeof( Elvator.Services.ElvatorNotification.WebViewAndroidBackPressed ) );
	}

	public override void ShowWithOneButton(string title, string body, System.Action onButtonPressed, string buttonLabel)
	{
		if( title == null || body == null || buttonLabel == null )
		{
			throw new System.ArgumentNullException();
		}
		
		title = LocalizationCenter.Localize( title );
		body = LocalizationCenter.Localize( body );
		buttonLabel = LocalizationCenter.Localize( buttonLabel );

		title = GetHtmlFormattedText( title );
		body = GetHtmlFormattedText( body );
		buttonLabel = GetHtmlFormattedText( buttonLabel );

		PopupEnvelope envelope = new PopupEnvelope();

		envelope.Title = title;
		envelope.Description = body;
		envelope.Actions = new System.Action[1] { onButtonPressed };
		envelope.Labels = new string[1] { buttonLabel };
		envelope.NumberOfButtons = 1;

		currentAction = envelope;
		ShowPopup( envelope );
	}

	public override void ShowWithTwoButtons(string title, string body, System.Action onLeftButtonPressed, string leftButtonLabel, System.Action onRightButtonPressed, string rightButtonLabel)
	{
		if( title == null || body == null || leftButtonLabel == null || rightButtonLabel == null )
		{
			throw new System.ArgumentNullException();
		}
		
		title = LocalizationCenter.Localize( title );
		body = LocalizationCenter.Localize( body );
		leftButtonLabel = LocalizationCenter.Localize( leftButtonLabel );
		rightButtonLabel = LocalizationCenter.Localize( rightButtonLabel );

		title = GetHtmlFormattedText( title );
		body = GetHtmlFormattedText( body );
		leftButtonLabel = GetHtmlFormattedText( leftButtonLabel );
		rightButtonLabel = GetHtmlFormattedText( rightButtonLabel );
		
		PopupEnvelope envelope = new PopupEnvelope();
		
		envelope.Title = title;
		envelope.Description = body;
		envelope.Actions = new System.Action[ 2 ]{ onLeftButtonPressed, onRightButtonPressed };
		envelope.Labels = new string[ 2 ]{ leftButtonLabel, rightButtonLabel };
		envelope.NumberOfButtons = 2;

		currentAction = envelope;
		ShowPopup( envelope );
	}

	private string GetHtmlFormattedText( string text )
	{
		if ( string.IsNullOrEmpty( text ) )
		{
			return text;
		}

		// The ampersand is replaced first so the entities added afterwards are not escaped again;
		// for example, a < b & "c" becomes a &lt; b &amp; &quot;c&quot;. Escaping quotes and
		// backslashes stops the text from ending the double-quoted JavaScript strings it is placed
		// into.
		string newString = text.Replace( "&", "&amp;" ).Replace( ">", "&gt;" ).Replace( "<", "&lt;"  );
		newString = newString.Replace( "\"", "&quot;" ).Replace( "\\", "&#92;" ).Replace( "\r", string.Empty );
		// Carriage returns are dropped before newlines become <br />, so "\r\n" produces a single
		// break.
		newString = newString.Replace( "\n", "<br />" );
		return newString;
	}
	
	/// <summary>
	/// This renderer shows no image and no fade overlay, so both calls are accepted and ignored.
	/// </summary>
	public override void SetPopupImage(Texture2D tex)
	{
	
	}

	public override void ShowFadeOverlay(bool show)
	{
	}

	public override void Clear ()
	{
		currentAction = null;
		HidePopup();
	}
	
	private void HidePopup()
	{		
		// Back handling is restored and the page is told to hide the popup before the view itself
		// hides.
		EnableBack( true );
		SendJavaScriptRequest( "hidePopup();" );
		HideView ();
	}

	private void ShowPopup( PopupEnvelope popup )
	{
		SendJavaScriptRequest( GeneratePopupJavaScript( popup ) );
		EnableBack( false );
		ShowView ();
	}
	
	private void EnableBack( bool enable )
	{
		WebViewController controller = UIMasterController.Instance.Library.WebView.Controller as WebViewController;
		// Back handling changes only while the web view is active and showing. Otherwise the call
		// does nothing.
		if( controller.IsActiveAndShowing )
		{
			controller.BackEnabled = enable;
		}
	}
	
	private string GeneratePopupJavaScript( PopupEnvelope envelope )
	{
		if( envelope == null )
		{
			return null;
		}

		StringBuilder builder = new StringBuilder();

		// Button counts other than 1 or 2 produce an empty script, which SendJavaScriptRequest
		// then skips.
		switch( envelope.NumberOfButtons )
		{
		case 1:
			// The script reads showPopupWithOneButton ("title", "body",
			// "callUnity('event=cpopup&eventId=<id>&buttonIndex=0')", "label"). A missing label is
			// passed as the bare null literal.
			builder
				.Append( "showPopupWithOneButton (" )
				.Append( "\"" ).Append( envelope.Title ).Append( "\", " )
				.Append( "\"" ).Append( envelope.Description ).Append( "\", " )
				.Append( "\"callUnity('event=cpopup&eventId=" ).Append( envelope.Id ).Append( "&buttonIndex=0')\", " );
			
			string label1 = GetTokenWithIndex( envelope.Labels, 0 );
			
			if ( label1 == null )
			{
				builder.Append( "null);" );
			}
			else
			{
				builder
					.Append( "\"" ).Append( label1 ).Append( "\");" );
			}
		break;
		
		case 2:
			builder
				.Append( "showPopupWithTwoButtons (" )
				.Append( "\"" ).Append( envelope.Title ).Append( "\", " )
				.Append( "\"" ).Append( envelope.Description ).Append( "\", " )
				.Append( "\"callUnity('event=cpopup&eventId=" ).Append( envelope.Id ).Append( "&buttonIndex=0')\", " );
			
			label1 = GetTokenWithIndex( envelope.Labels, 0 );

			if( label1 == null )
			{
				builder.Append( "null,");
			}
			else
			{
				builder
					.Append( "\"" ).Append( label1 ).Append( "\"," );
			}
			
			// The second button reports buttonIndex=1, which OnJavaScriptEvalResults uses to
			// select Actions[1].
			builder
				.Append( "\"callUnity('event=cpopup&eventId=" ).Append( envelope.Id ).Append( "&buttonIndex=1')\", " );
			
			string label2 = GetTokenWithIndex( envelope.Labels, 1 );
			
			if ( label2 == null )
			{
				builder.Append( "null);" );
			}
			else
			{
				builder
					.Append( "\"" ).Append( label2 ).Append( "\");" );
			}
		break;
		}

		return builder.ToString();
	}

	private string GetTokenWithIndex( string[] tokens, int index )
	{
		// Returns null for a null array, a negative index or an index past the end. With two
		// labels, index 1 is the last valid index.
		if ( null == tokens || 0 > index || tokens.Length < index + 1 )
		{
			return null;
		}

		return tokens[ index ];
	}
	
	private bool SendJavaScriptRequest( string script )
	{
		WebViewController controller = UIMasterController.Instance.Library.WebView.Controller as WebViewController;
		// Nothing is sent, and false is returned, when the web view is not active and showing or
		// the script is empty.
		if( controller.IsActiveAndShowing && !string.IsNullOrEmpty( script ) )
		{
			return controller.EvalJavaScript( script );
		}
		return false;
	}

	public void OnWebViewAndroidBack( Notification notification )
	{
		Clear ();
	}
	
	public void OnJavaScriptEvalResults( Notification notification )
	{
		Elvator.Services.ElvatorNotification.JavaScriptEvalResults eval = notification as Elvator.Services.ElvatorNotification.JavaScriptEvalResults;
		string results = eval.Results;
		
		if( !string.IsNullOrEmpty( results ) )
		{
			// A page refresh discards the pending popup.
			if( results.StartsWith( "event=pagerefresh" ) )
			{
				Clear();
			}
			else if( results.StartsWith( "event=cpopup" ) )
			{
				System.Collections.Generic.Dictionary< string, string > pairs = HttpUtils.GetQueryParamMap( results );
				string eventId = null;
				
				// A popup report with no pending envelope, or with no eventId, only clears the
				// popup.
				if( currentAction == null )
				{
					Clear();
					return;
				}
				
				if( !pairs.TryGetValue( "eventId", out eventId ) || string.IsNullOrEmpty( eventId ) )
				{
					Clear();
					return;
				}
				
				// A report whose id differs from the pending envelope's id is ignored, and the
				// envelope stays in place.
				if( eventId.Equals( currentAction.Id ) )
				{
					HidePopup();
					
					if ( currentAction.Actions != null && currentAction.Actions.Length > 0 )
					{
						string indexValue = null;
						int index;
						
						// The index must parse and be below the action count. With two actions,
						// buttonIndex=1 selects the right-hand callback, while 2 skips this
						// branch.
						if ( pairs.TryGetValue( "buttonIndex", out indexValue ) && !string.IsNullOrEmpty( indexValue ) && int.TryParse( indexValue, out index ) && currentAction.Actions.Length > index )
						{
							
							System.Action action = currentAction.Actions[ index ];
							// currentAction is set to null before the callback runs, so a callback
							// that shows a new popup keeps its new envelope.
							currentAction = null;
							
							action();
							return;
						}
					}

					// If there are no actions or no usable index, the envelope is dropped without
					// calling anything.
					currentAction = null;
				}
			}
		}
	}

	public override void OnWebViewActivated( Notification notification )
	{
		base.OnWebViewActivated( notification );
		// Any activation change, whether the web view is shown or hidden, also clears the popup.
		Clear();
	}

	public override void OnShowPopup( Notification notification )
	{
		// The reverse of the native popup: this one handles show notifications only while a web
		// view is showing.
		if ( WebViewShowing )
		{
			base.OnShowPopup( notification );
		}
	}

	private class PopupEnvelope
	{
		public PopupEnvelope()
		{
			// A new GUID for each envelope lets a late button report from an earlier popup be told
			// apart from the current one.
			Id = Guid.NewGuid().ToString();
		}

		public string Id { get; private set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public System.Action[] Actions { get; set; }
		public string[] Labels { get; set; }
		public int NumberOfButtons { get; set; }
	}
}
