/*
 * Changes screen orientation between two views as a coroutine: it hides From, waits for
 * ScreenSizeMonitor to rotate, waits five more frames, then loads To if needed, shows it and
 * signals completion through EndTransition. Call Setup before BeginTransition so the switch sees
 * the wanted orientation.
 */
using System;
using System.Collections;
using UnityEngine;
namespace JaldaTor.Control.Transition
{
	public class SlickRotateTransition : UITransitionController
	{
		public SlickRotateTransition ()
		{
			
		}
		
		public override void Init(){
			
		}
		
		protected override void OnDestroy(){
			
		}
		
		public ScreenOrientation DesiredOrientation{get;private set;}
		
		public void Setup(ScreenOrientation desiredOrientation)
		{

			DesiredOrientation = desiredOrientation;
		}
		
		public override void BeginTransition ()
		{
			StartCoroutine (Go ());
		}
		
		IEnumerator Go ()
		{
			// Both views are required; if either is missing or both are the same, the transition
			// ends at once and nothing is hidden or rotated.
			if ( To == null || From == null )
			{
				EndTransition();
				yield break;
			}
			
			if ( To == From )
			{
				EndTransition();
				yield break;
			}

			From.HideView();

			// Any orientation not listed throws after From has already been hidden, and
			// EndTransition is not called.
			switch(DesiredOrientation){
			case ScreenOrientation.Landscape:
			case ScreenOrientation.LandscapeRight:
				yield return StartCoroutine(ScreenSizeMonitor.Instance.SetOrientationToLandscape());
				break;
				
			case ScreenOrientation.Portrait:
			case ScreenOrientation.PortraitUpsideDown:
				yield return StartCoroutine(ScreenSizeMonitor.Instance.SetOrientationToPortrait());
				break;
				
			default:
				throw new InvalidOperationException("SlickRotateTransition: failed, unrecognized DesiredOrientation = " + DesiredOrientation);
			}

			// Each null yield waits one frame, so To is loaded and shown five frames after the
			// rotation coroutine finishes.
			yield return null;
			yield return null;
			yield return null;
			yield return null;
			yield return null;
			
			if ( ! To.IsViewLoaded )
			{
				To.LoadView();
			}
			
			To.ShowView();
			EndTransition();
			yield break;
			
		}
	}
}
