/*
 * Runs actions after a number of frames or seconds by starting coroutines on this component. Init
 * registers it as the adapter behind DelayedAction. Each request is passed to ThreadMarshaller so
 * that the coroutine is started on the UI thread, which lets callers schedule work from any
 * thread.
 */
using System.Collections;
using UnityEngine;
using MisaTro.Services;

namespace MisaTro.Unity
{

	public class DelayedActionAdapterUnity : MonoBehaviour, MisaTro.Services.IDelayedAction
    {

        // Constructor ----

        public DelayedActionAdapterUnity()
        {
        }

        // Public methods ----

        public void Init()
        {
            DelayedAction.Instance.Adapter = this;
        }
		
		public void PerformAfterFrames(System.Action action, int frames) {
			// StartCoroutine has to run on Unity's main thread, so starting the coroutine is
			// queued there instead of being called directly.
			ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("PerformAfterSeconds", () => {
				StartCoroutine(PerformAfterFramesAsync(action, frames));
			}), false);
		}
		
		public void PerformAfterSeconds(System.Action action, float seconds) {
			ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("PerformAfterSeconds", () => {
				StartCoroutine(PerformAfterSecondsAsync(action, seconds));
			}), false);
		}
		
		// Private methods ----
		
		private IEnumerator PerformAfterFramesAsync(System.Action action, int frames) {
			// With frames = 2 the coroutine yields twice and the action runs two frames after the
			// coroutine starts; zero or a negative count runs it during the StartCoroutine call.
			while (frames > 0){
				frames--;	
				yield return null;
			}
			// A null action is skipped, so the delay completes without raising an error.
			if(action != null){
				action();	
			}
		}
		
		private IEnumerator PerformAfterSecondsAsync(System.Action action, float seconds) {
			// WaitForSeconds counts scaled game time, so a time scale of 0 holds the action back
			// until time resumes.
			yield return new WaitForSeconds(seconds);
			if(action != null){
				action();	
			}
		}
    }
}
