/*
 * Shows a chosen pixel rectangle of the UITexture's image by converting it to a normalized UV
 * rect. Awake picks up the UITexture on the same object if none is assigned, and Start applies
 * currentPixelRect. SetPixelRect stores a new rectangle and reapplies it straight away.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class UITextureAtlas : MonoBehaviour {
#region *** VARIABLES ***	
	public UITexture srcTexture;	
	[HideInInspector]
	public Rect currentTextureRect = new Rect(0, 0, 1, 1);
	[HideInInspector]
	public Rect currentPixelRect = new Rect(0, 0, 1, 1);
#endregion
#region *** METHODS ***
	// ---------------------------------------------------------------
	// Name :		Awake ()
	// Desc :		Default system callback
	// ---------------------------------------------------------------
	void Awake () {
		// Awake runs before Start, so the texture is resolved before Setup divides by its size.
		if(srcTexture == null){
			srcTexture = GetComponent<UITexture>();
		}
	}
	// ---------------------------------------------------------------
	// Name :		Start ()
	// Desc :		Default system callback
	// ---------------------------------------------------------------
	void Start () {
		 Setup();		
	}	
	// ---------------------------------------------------------------
	// Name :		SetupUITexture ()
	// Desc :		
	// ---------------------------------------------------------------
	void SetupUITexture () {		
	}	
	
	// ---------------------------------------------------------------
	// Name :		Setup ()
	// Desc :		Setup the given UITexture to the static part of the texture (UV rect, upper left coord Pixel, etc ...)
	// ---------------------------------------------------------------
	void Setup () {
		SetTextureRectFromPixelRect();
	}
	
	public Vector2 GetTextureDimension () {
		return new Vector2(srcTexture.mainTexture.width, srcTexture.mainTexture.height);
	}
	
	public void SetPixelRect (float x, float y, float w, float h){
		currentPixelRect.Set(x, y, w, h);
		SetTextureRectFromPixelRect();
	}
	
	public void SetTextureRectFromPixelRect (){
		GetTextureRectFromPixelRect(currentPixelRect, ref currentTextureRect);						
		srcTexture.uvRect = currentTextureRect;	
		// Called after the uvRect assignment so the widget picks up the new rect in this same
		// call.
		srcTexture.Update();		
	}
	
	private void GetTextureRectFromPixelRect (Rect pixel, ref Rect textureRect){
		textureRect.x = pixel.x                       / srcTexture.mainTexture.width;
		textureRect.width = pixel.width               / srcTexture.mainTexture.width;
		textureRect.height = pixel.height             / srcTexture.mainTexture.height;
		// Pixel y counts down from the top but UV y counts up from the bottom, so the rect is
		// flipped: on a 256-high image, pixel y 64 with height 64 gives height 0.25 and y = 1 -
		// 0.25 - 0.25 = 0.5.
		textureRect.y = 1 - pixel.y                   / srcTexture.mainTexture.height - textureRect.height;		
	}
#endregion	
}
