/*
 * Plays a frame animation from a grid of equal tiles in the sibling UITextureAtlas. Start measures
 * one tile, and each frame step calls SetFrame, which turns a frame index into a pixel rectangle.
 * Frames advance only while animationEnabled is true. Update measures real time; the coroutine
 * path, when selected, waits with WaitForSeconds instead. Focus loss stops the coroutine, and
 * focus gain resets the time baseline.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UITextureAtlas))]
public class UITextureAtlasAnimator : MonoBehaviour {
#region *** VARIABLES ***	
	UITextureAtlas textureAtlas;
	public int numberOfTileX = 1;
	public int numberOfTileY = 1;
	public int numberOfFrame = 1;
	public int currentFrame = 0;
		
	bool _animationEnabled;
	bool animateWithCoroutine = false;
	
	public float fpsAnimation = 24f;
	float incrementTime = 1f;
	
	float lastTimeUpdate;
	float timeElapsed = 0f;	
	Vector2 frameDimension;
#endregion
#region *** METHODS ***	
	// ***********************************************************
	// Name :		Awake()
	// Desc :		Default system callback
	// ***********************************************************
	void Awake(){
		textureAtlas = GetComponent<UITextureAtlas>();		
		// fpsAnimation is read only here, so changing it later does not change the rate; 24 fps
		// gives about 0.0417 seconds per frame.
		incrementTime = 1f / fpsAnimation;
	}
	// ***********************************************************
	// Name :		Setup()
	// Desc :		
	// ***********************************************************
	void Setup () {
		Vector2 size = textureAtlas.GetTextureDimension();
		
		// Tile size is the image size divided by the grid: a 512x256 image with 4x2 tiles gives
		// 128x128 frames.
		frameDimension.x = size.x / numberOfTileX;
		frameDimension.y = size.y / numberOfTileY;		
	}
	// ***********************************************************
	// Name :		Start()
	// Desc :		Default system callback
	// ***********************************************************
	void Start () {		
		Setup();
		
		// Frame 0 is shown at start only if the animation was already enabled.
		if(animationEnabled){
			SetFrame(0);
		}
		
		StartAnimation();
	}
	
	public bool animationEnabled{
		get{return _animationEnabled;}
		set{
			_animationEnabled = value;
			// Resetting the baseline on enable keeps the time spent disabled from counting toward
			// the next frame.
			if( _animationEnabled )
				lastTimeUpdate = Time.realtimeSinceStartup;
		}
	}
	// ***********************************************************
	// Name :		OnApplicationFocus(bool focus)
	// Desc :		Default system callback
	// ***********************************************************
	void OnApplicationFocus (bool focus) {
		// disable the animation when the app is inactive.
		if(focus){
			StartAnimation();
		}else{
			StopAnimation();
		}
	}
	// ***********************************************************
	// Name :		StartAnimation()
	// Desc :		
	// ***********************************************************
	void StartAnimation () {
		// Resetting the baseline on focus return keeps the unfocused gap from being added to
		// timeElapsed.
		lastTimeUpdate = Time.realtimeSinceStartup;
		if(animateWithCoroutine)
			StartCoroutine(UpdateFrameRoutine(incrementTime));
	}
	// ***********************************************************
	// Name :		StopAnimation()
	// Desc :		
	// ***********************************************************
	void StopAnimation () {
		if(animateWithCoroutine)
			StopAllCoroutines();
	}
	// ***********************************************************
	// Name :		GetTextureAtlas()
	// Desc :		
	// ***********************************************************
	public UITextureAtlas GetTextureAtlas () {
		return textureAtlas;
	}
	// ***********************************************************
	// Name :		SetFrame()
	// Desc :		
	// ***********************************************************
	public void SetFrame (int frameNumber) {		
		currentFrame = frameNumber;	
		// Frames run row by row from the top-left: frame 5 with 4 tiles per row is row 1, column
		// 1, pixel (128, 128) for 128-pixel tiles.
		int row = frameNumber / numberOfTileX;	
		int col = frameNumber % numberOfTileX;
	
		float xFrame = col * (frameDimension.x);
		float yFrame = row * (frameDimension.y);	
	
		textureAtlas.SetPixelRect(xFrame, yFrame, frameDimension.x, frameDimension.y);
	}
	// ***********************************************************
	// Name :		UpdateFrame()
	// Desc :		
	// ***********************************************************
	public void UpdateFrame () {
		if(animationEnabled){
			currentFrame++;
			// Wraps at numberOfFrame, which can be smaller than the tile count so that trailing
			// grid cells are never shown.
			if(currentFrame>=numberOfFrame){
				currentFrame = 0;
			}
			
			SetFrame(currentFrame);
		}		
	}

	// ***********************************************************
	// Name :		Update()
	// Desc :		Default system callback
	// ***********************************************************
	void Update () {		
		if(!animationEnabled || animateWithCoroutine)
			return;
		
		timeElapsed += Time.realtimeSinceStartup - lastTimeUpdate;	
		// At most one frame advances per Update and the remainder is kept. If Update runs slower
		// than the frame rate, the extra time builds up and frames advance on every Update until
		// it is used up.
		if(timeElapsed >= incrementTime){
			UpdateFrame();
			timeElapsed -= incrementTime;
		}
		
		lastTimeUpdate = Time.realtimeSinceStartup;
	}
	// ***********************************************************
	// Name :		UpdateFrameRoutine(float time)
	// Desc :		
	// ***********************************************************
	IEnumerator UpdateFrameRoutine(float time){
		while(true){
			UpdateFrame();
			// WaitForSeconds uses scaled time, unlike the Update path, which uses
			// realtimeSinceStartup.
			yield return new WaitForSeconds(time);
		}		
	}	
#endregion	
}
