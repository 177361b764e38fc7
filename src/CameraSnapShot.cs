/*
 * Covers the screen with an NGUI texture on a panel. The texture is either a frozen frame that the
 * camera rendered into a RenderTexture, or a flat colour made by tinting a white texture.
 * SetBehaviour picks the mode, and Show, Hide, ShowForXSeconds and Grab each branch on that mode
 * when they are called. Start must run first, because it creates both textures and hides the
 * panel. In snapshot mode, Grab should come before Show so that the RenderTexture holds a frame.
 */
using UnityEngine;
using MisaTro.Services;

public class CameraSnapShot : MonoBehaviour 
{
	public RenderTexture renderTexture;
	public Camera cameraToRender;
	public UITexture nguiTexture;
	public UIPanel panel;
   public enum HideBehaviour {snapShot, blackPanel, ColoredPanel};
	
	protected Color defaultTextureColor;
   protected Texture2D tempTexture;
   protected HideBehaviour hideBehaviour;
   /// <summary>
   /// Tint used by both panel modes; it keeps its value until SetBehaviour(blackPanel) or SetColor
   /// replaces it.
   /// </summary>
   protected Color panelColor = Color.black;

   public void SetBehaviour(HideBehaviour behaviour)
   {
      hideBehaviour = behaviour;

      // Only blackPanel resets the tint. ColoredPanel keeps whatever SetColor last stored, and
      // snapShot ignores panelColor.
      switch(behaviour)
      {
         case HideBehaviour.blackPanel: panelColor = Color.black; break;
      }
   }

   public void SetColor(Color color)
   {
      panelColor = color;
   }
	
	void Start() 
   {
		// Sized to the screen at startup with a 24-bit depth buffer, so the captured frame maps
		// one to one onto the full-screen texture.
		renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
		defaultTextureColor = nguiTexture.color;

      var textureSize = 256; //tex texture size in power of 2
      // 256 * 256 = 65536 pixels, one entry per texel.
      var fillPixels = textureSize * textureSize; // Amount of pixels to be filled

      Color[] colors = new Color[fillPixels]; //Color aray
      for(int i=0;i<fillPixels;i++)
      { 
         colors[i] = Color.white;
      }

      // Pure white, so that ShowColoredPanel's tint alone decides the visible colour (white times
      // the tint gives the tint).
      tempTexture = new Texture2D(textureSize,textureSize,TextureFormat.RGB24, false);
      tempTexture.SetPixels(colors);
      tempTexture.Apply();
      
		// Starts with the panel inactive and no texture attached.
		HideSnapShot();
	}
	
	/// <summary>
	/// Only snapshot mode captures anything. In every other mode the callback runs at once, in the
	/// same call.
	/// </summary>
	public void Grab(float frames, System.Action actionWhenReady)
	{
      // Does the snapshot behaviour
		if(hideBehaviour == HideBehaviour.snapShot)
			GrabScreenShoot(frames, actionWhenReady);
      else if(hideBehaviour != HideBehaviour.snapShot && actionWhenReady != null)
         actionWhenReady();
	}
	
	public void ShowForXSeconds(float seconds)
   {
      if(hideBehaviour == HideBehaviour.snapShot)
         ShowSnapShotForXSeconds(seconds);
      else if(hideBehaviour == HideBehaviour.blackPanel || hideBehaviour == HideBehaviour.ColoredPanel)
         ShowColoredPanelForXSeconds(seconds, panelColor);
   }
	
	public void Show()
   {
      if(hideBehaviour == HideBehaviour.snapShot)
	   	ShowSnapShot();
      else if(hideBehaviour == HideBehaviour.blackPanel || hideBehaviour == HideBehaviour.ColoredPanel)
         ShowColoredPanel(panelColor);
   }
	
	public void Hide()
   {
		if(hideBehaviour == HideBehaviour.snapShot)
			HideSnapShot();
      else if(hideBehaviour == HideBehaviour.blackPanel || hideBehaviour == HideBehaviour.ColoredPanel)
         HideColoredPanel();
   }
	
	public void HideDelayed(float seconds)
   {
		// Hide reads hideBehaviour when the delay expires, not when this is called, so a mode
		// change in between changes what gets hidden.
		DelayedAction.PerformAfterSeconds(seconds, ()=> { Hide(); });
   }
	
	// PROTECTED STUFF
	
	protected void ShowSnapShotForXSeconds(float x)
	{
		ShowSnapShot();
		DelayedAction.PerformAfterSeconds(x, ()=> { HideSnapShot(); });
	}
	
	protected void ShowColoredPanelForXSeconds(float x, Color color)
	{
		ShowColoredPanel(color);
		DelayedAction.PerformAfterSeconds(x, ()=> { HideColoredPanel(); });
	}
	
	protected void GrabScreenShoot(float frames, System.Action actionWhenReady)
	{
		StartToGrab();
		
		// For two frames the camera draws into the RenderTexture instead of the screen, then
		// output goes back to the screen before the callback runs.
		DelayedAction.PerformAfterFrames(2, ()=>
		{
			StopToGrab();
			
			if(actionWhenReady != null)
				actionWhenReady();
		});
   }
   
   protected void StartToGrab()
   {
		// SolidColor clears the whole target texture each frame, so no stale pixels remain in the
		// capture.
		cameraToRender.clearFlags = CameraClearFlags.SolidColor;
		cameraToRender.targetTexture = renderTexture;
   }
	
	protected void StopToGrab()
   {
		// Back to clearing only depth, the setting used when the camera draws to the screen.
		cameraToRender.clearFlags = CameraClearFlags.Depth;
		cameraToRender.targetTexture = null;
   }
   
   protected void ActivatePanel(bool value)
   {
      panel.gameObject.SetActive(value);
   }

   protected void ShowColoredPanel(Color color)
   {
      nguiTexture.mainTexture = tempTexture;
      ActivatePanel(true);
      nguiTexture.color = color;
   }
   
   protected void HideColoredPanel()
   {
      ActivatePanel(false);
      nguiTexture.mainTexture = null;
   }
	
   protected void ShowSnapShot()
	{
      // Resets any tint left by a coloured panel, so the snapshot shows its true colours.
      nguiTexture.color = Color.white;
      nguiTexture.mainTexture = renderTexture;

      // Nguis hates setting things active and position on the same frame,
      // it will not be placed correctly
      DelayedAction.PerformAfterFrames(2, ()=>
      {
        	ActivatePanel(true);
      });
   }
	
   protected void HideSnapShot()
   {
      ActivatePanel(false);
      nguiTexture.mainTexture = null;
   }
}
