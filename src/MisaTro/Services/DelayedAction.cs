/*
 * A lazily created, lock-guarded singleton that forwards delay requests to an adapter assigned at
 * startup. The static methods throw InvalidOperationException until that adapter is set. They
 * reorder their arguments, passing the action first, when calling it.
 */
using System;

namespace MisaTro.Services
{
	public class DelayedAction
	{
		private static DelayedAction _sharedInstance = null;

		private static System.Object _LOCK = new System.Object();
		public static DelayedAction Instance {
			get {
				// The lock makes concurrent first accesses create a single shared instance.
				lock(_LOCK){
					if (_sharedInstance == null) {
						_sharedInstance = new DelayedAction ();
					}
					return _sharedInstance;

				}
			}
		}

		public IDelayedAction Adapter {
			set;
			get;
		}
		
		public static void PerformAfterFrames(int frames, Action action) {

			if (DelayedAction.Instance.Adapter == null) {
				throw new InvalidOperationException ("Cannot use service yet. Adapter has not been set. Race condition?");
			}

			DelayedAction.Instance.Adapter.PerformAfterFrames (action, frames);
		}
		
		public static void PerformAfterSeconds(float seconds, Action action) {
			
			if (DelayedAction.Instance.Adapter == null) {
				throw new InvalidOperationException ("Cannot use service yet. Adapter has not been set. Race condition?");
			}
		
			DelayedAction.Instance.Adapter.PerformAfterSeconds (action, seconds);
		}

	}
}
