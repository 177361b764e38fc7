/*
 * Abstract base for popups driven by app notifications. Init subscribes to show, hide and
 * web-view-activation notifications, and OnDestroy removes the same three. A show notification is
 * marshalled onto the UI thread, where its button count picks the one-button or two-button path,
 * and then the image and fade overlay are applied. WebViewShowing follows the latest activation
 * notification so that subclasses can decide which popup responds.
 */
using UnityEngine;
using MisaTro.Services;

public abstract class PopupViewController : JaldaTor.Control.UIViewControllerDynamic, JaldaTor.Control.IOverlay
{
	/// <summary>
	/// Changed only by OnWebViewActivated. It stays false until the first activation notification
	/// arrives.
	/// </summary>
	protected bool WebViewShowing { get; private set; }

	public override void Init ()
	{
		base.Init();

		NotificationCenter.AddObserver( OnShowPopup, typeof( Elvator.Services.ElvatorNotification.ShowPopup ) );
    	NotificationCenter.AddObserver( OnHidePopup, typeof( Elvator.Services.ElvatorNotification.HidePopup ) );
    	NotificationCenter.AddObserver( OnWebViewActivated, typeof( Elvator.Services.ElvatorNotification.WebViewActivation ) );
    }

    protected override void OnDestroy()
    {
    	NotificationCenter.RemoveObserver( OnShowPopup, typeof( Elvator.Services.ElvatorNotification.ShowPopup ) );
    	NotificationCenter.RemoveObserver( OnHidePopup, typeof( Elvator.Services.ElvatorNotification.HidePopup ) );
    	NotificationCenter.RemoveObserver( OnWebViewActivated, typeof( Elvator.Services.ElvatorNotification.WebViewActivation ) );

    	base.OnDestroy();
    }

	public virtual void OnShowPopup( Notification notification )
	{
		// If the notification is not a ShowPopup, note is null and the marshalled delegate throws
		// when it reads the button count.
		Elvator.Services.ElvatorNotification.ShowPopup note = notification as Elvator.Services.ElvatorNotification.ShowPopup;
		
		ThreadMarshaller.Instance.CallMethodOnUIThread( new MarshallableAction( "Popup.showPopup", delegate
		{
			// Button counts other than 1 or 2 fall through the switch, so nothing is shown and no
			// image or overlay is applied.
			switch( note.NumberOfButtons )
			{
			case 1:
				ShowWithOneButton( note.Title, note.Body, note.Button1Action, note.Button1Label );
				// The image and overlay are applied after the Show call, so they act on the popup
				// just set up.
				SetPopupImage( note.Texture );
				ShowFadeOverlay( note.ShowFadeOverlay );
			break;
			
			case 2:
				ShowWithTwoButtons( note.Title, note.Body, note.Button1Action, note.Button1Label, note.Button2Action, note.Button2Label );
				SetPopupImage( note.Texture );
				ShowFadeOverlay( note.ShowFadeOverlay );
			break;
			}
		} ), false );
	}
	
	public virtual void OnHidePopup( Notification notification )
	{
		Clear ();
	}

	public virtual void OnWebViewActivated( Notification notification)
	{
		Elvator.Services.ElvatorNotification.WebViewActivation activation = notification as Elvator.Services.ElvatorNotification.WebViewActivation;
		// If the notification is of another type, activation is null and reading Showing throws.
		WebViewShowing = activation.Showing;
	}

	public abstract void ShowWithOneButton( string title, string body, System.Action onButtonPressed, string buttonLabel );
	public abstract void ShowWithTwoButtons( string title, string body, System.Action onLeftButtonPressed, string leftButtonLabel, System.Action onRightButtonPressed, string rightButtonLabel );
	public abstract void SetPopupImage( Texture2D tex );
	public abstract void ShowFadeOverlay( bool show );
	public abstract void Clear();
}
