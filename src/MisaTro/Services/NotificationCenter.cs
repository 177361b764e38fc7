/*
 * Provides a process-wide publish/subscribe hub: handlers register against a notification Type,
 * and posting a Notification calls each handler registered for that exact runtime type, in
 * registration order. Notification is the base every posted message derives from, and it carries
 * the sender. All state lives in one lazily created private instance that the static methods
 * reach, with one handler list per type in the dispatch table.
 */
using System;
using System.Collections.Generic;
namespace MisaTro.Services
{
	public abstract class Notification {
		protected Notification() {
		}

		public object sender;
	}
	public class NotificationCenter
	{
		//singleton lasts during the lifetime of game
		public delegate void NotificationHandler (Notification notification);
		private Dictionary<Type, List<NotificationHandler>> _dispatchTable;

		private static NotificationCenter _sharedInstance = null;
		private static Object _LOCK = new Object();
		
		private static NotificationCenter Instance {
			get {
				lock (_LOCK) {
					if(_sharedInstance == null) {
						_sharedInstance = new NotificationCenter();
					}
					return _sharedInstance;
				}
			}
		}
		
		private NotificationCenter() {
			_dispatchTable = new Dictionary<Type, List<NotificationHandler>> ();
		}
		
		private void _PostNotification(Notification note) {
			
			if(note == null) {
				throw new ArgumentNullException ("note");
			}
			
			if (!_dispatchTable.ContainsKey (note.GetType ())) {
				//no one listens
				return;
			}
			// Copying the list first means handlers that add or remove observers while being
			// called do not change this pass; a newly added handler is first called on the next
			// post. Lookup uses the exact type, so posting a subclass does not reach observers of
			// its base class.
			List<NotificationHandler> _listeners = new List<NotificationHandler> (_dispatchTable [note.GetType ()]);
			for (int i = 0; i < _listeners.Count; i++) {
				NotificationHandler _theHandler = _listeners [i];
				if (_theHandler != null) {
					_theHandler (note);
				}
			}
		}
		private void _AddObserver(NotificationHandler handler, Type notificationKeyToObserve) {
			
			if(handler == null) {
				throw new ArgumentNullException("handler");
			}
			
			lock (_LOCK) {
				if (!_dispatchTable.ContainsKey (notificationKeyToObserve)) {
					//create new entry if not exists
					_dispatchTable.Add (notificationKeyToObserve, new List<NotificationHandler> ());
				}
				
				List<NotificationHandler> _listeners = _dispatchTable [notificationKeyToObserve];
				// Delegate equality means the same method on the same target is stored once, so a
				// second AddObserver is ignored and one RemoveObserver detaches it.
				if (_listeners.Contains (handler)) {
					return;
				}
				_listeners.Add (handler);
			}
		}
		private bool _RemoveObserver(NotificationHandler handler, Type notificationKeyToObserve) {
			
			if(handler == null) {
				throw new ArgumentNullException("handler");
			}
			
			lock (_LOCK) {
				if (!_dispatchTable.ContainsKey (notificationKeyToObserve)) {
					return false;
				}
				List<NotificationHandler> _listeners = _dispatchTable [notificationKeyToObserve];
				return _listeners.Remove (handler);
			}
		}
		
		public static void PostNotification(Notification note) {
			Instance._PostNotification (note);
		}
		
		public static void AddObserver(NotificationHandler handler, Type notificationKeyToObserve) {
			Instance._AddObserver (handler, notificationKeyToObserve);
		}
		
		public static void RemoveObserver(NotificationHandler handler, Type notificationKeyToObserve) {
			Instance._RemoveObserver (handler, notificationKeyToObserve);
		}
	}
}
