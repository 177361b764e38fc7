using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Elvator.Core;

namespace MisaTro.Services
{
	/// <summary>
	/// Encapsulates an action to occur on the main thread.
	/// </summary>
	public class MarshallableAction {
	
		public MarshallableAction(string methodName, Action method) {
			if(string.IsNullOrEmpty(methodName)) {
				throw new ArgumentNullException("methodName");
			}
			
			if(method == null) {
				throw new ArgumentNullException("method");
			}
			
			MethodName = methodName;
			Method = method;
		}
		
		/// <summary>
		/// Called for debugging purposes only. 
		/// </summary>
		/// <value>The name of the method.</value>
		public string MethodName {
			get;
			private set;
		}
		
		public Action Method {
			get;
			private set;
		}
	}

	/// <summary>
	/// Encapsulates a function on the main thread.
	/// </summary>
	public class MarshallableFunc {
	
		public MarshallableFunc(string methodName, Func<object> method) {
			if(string.IsNullOrEmpty(methodName)) {
				throw new ArgumentNullException("methodName");
			}
			
			if(method == null) {
				throw new ArgumentNullException("method");
			}
			
			MethodName = methodName;
			Method = method;
		}
		
		/// <summary>
		/// Called for debugging purposes only. 
		/// </summary>
		/// <value>The name of the method.</value>
		public string MethodName {
			get;
			private set;
		}
		
		public Func<object> Method {
			get;
			private set;
		}
	}

	/// <summary>
	/// Thread marshaller caches a reference to to the UIThread instance
	/// and provides clients a way to safely call methods from a foreign
	/// thread by queuing up methods for the UIThread on a thread safe queue.
	/// Operation done on the UIThread are performed via polling on the OnUIThreadTick()
	/// method.
	/// <code>
	/// Usage: 
	/// Clients of the thread marshaller will call 
	///		ThreadMarshaller.Instance.CallMethodOnUIThread()
	/// </code>
	/// The thread marshaller is thread-safe. The push queue and its methods
	/// are locked every time one of its methods is called.
	/// </summary>
	public class ThreadMarshaller {
		
		private static ThreadMarshaller _sharedInstance;
				
		/// <summary>
		/// Methods are pushed onto the auxilliary queue and then at the end of each game loop 
		/// the push queue and auxiliary queue are swapped in a thread-safe manner. When the
		/// thread marshaller tick method is called it pops off the oldest methods from the queue
		/// individually, that way only the active queue is ever locked and waiting is minimized.
		/// </summary>
		private Queue<MarshallableAction> _pushQueue;
		private Queue<MarshallableAction> _popQueue;
				
		/// <summary>
		/// We lock for pushes so that we don't try to push while these swap queues.
		/// We dont lock for the pop since it always occurs on the same (UIThread) after swapping 
		/// and has no effect on the push queue, which by then is inactive and stale.
		/// </summary>
		private object _lock = new object();

		/// <summary>
		/// UI thread is called once in the GameLoop of the UIThread.
		/// </summary>
		private Thread _uiThread;

		private ThreadMarshaller ()
		{
			//creates queues
			_pushQueue = new Queue<MarshallableAction> ();
			_popQueue = new Queue<MarshallableAction> ();
		}

		public static ThreadMarshaller Instance {
			get {
				if(_sharedInstance == null) {
					_sharedInstance = new ThreadMarshaller();
				}
				return _sharedInstance;
			}
		}

		/// <summary>
		/// Simply sets the current thread as the UIThread. Should be called sparingly, 
		/// as is usually not expected to change.
		/// </summary>
		public void Init() {
			_uiThread = Thread.CurrentThread;
		}

		public void OnUIThreadTick() {
                if (_uiThread == null)
                {
                    Debug.LogError("May not tick until uiThread is set via Init.");
                    return;
                }

                if (_pushQueue.Count <= 0)
                {
                    return;
                }

                Debug.LogDebug("Positive action count.");

                lock (_lock)
                {
                    Queue<MarshallableAction> tempQueue = _pushQueue;
                    _pushQueue = _popQueue;
                    _popQueue = tempQueue;
                }


                while (_popQueue.Count > 0)
                {
                    MarshallableAction action = _popQueue.Dequeue();
                    Debug.LogDebug("About to call dequeued action, name = " + action.MethodName);
                    action.Method();
                }
		}

		/// <summary>
		/// Pushes the action to be called by the UIThread (main thread) the next game loop.
		/// </summary>
		/// <param name="action">Non-null action. ArgumentNullException if null. 
		/// When executed notifies the waiting thread that the action has been performed.</param>
		/// <param name="strict">If true - throw an InvalidOperationException
		/// if caller is in the UIThread. Useful for debugging whether there are bad method calls on the main thread.</param>
		public void CallMethodOnUIThread(MarshallableAction action, bool strict = false) {
            if (_uiThread == null) {
                Debug.LogError ("UI thread is still null, therefore cannot verify current thread is permitted to marshall. Please wait for the first heartbeat before marshalling.");
				return;
			}

			if(Thread.CurrentThread == _uiThread) {
				//already in UIThread, no need to wait
				if(strict) {
					throw new InvalidOperationException("You are attempting to marshall from the ui thread to itself. " +
					                                    "This is not permitted in strict mode.");
				} else {
					Debug.LogInfo("Already on ui thread, so performing action directly for MethodName = " + action.MethodName);
					action.Method();
					return;
				}
			}
			
			lock (_lock) {
            	Debug.LogDebug ("Enqueuing action = " + action.MethodName);
				_pushQueue.Enqueue (action);
			}
        }

		/// <summary>
		/// Pushes the action to be called by the UIThread (main thread) the next game loop, then
		/// blocks the caller thread until the action has been called.
		/// </summary>
		/// <param name="action">Non-null action. ArgumentNullException if null. 
		/// When executed notifies the waiting thread that the action has been performed.</param>
		/// <param name="strict">If true - throw an InvalidOperationException
		/// if caller is in the UIThread. Useful for debugging whether there are bad method calls on the main thread.</param>
		public void CallMethodOnUIThreadAndBlockTillDone(MarshallableAction action, bool strict = false) {
            if (_uiThread == null)
            {
                Debug.LogError("UI thread is still null, therefore cannot verify current thread is permitted to marshall. Please wait for the first heartbeat before marshalling.");
				return;
			}

			if(Thread.CurrentThread == _uiThread) {
				//already in UIThread, no need to wait
				if(strict) {
					throw new InvalidOperationException("You are attempting to marshall from the ui thread to itself. " +
					                                    "This is not permitted in strict mode.");
				} else {
					Debug.LogInfo("Already on ui thread, so performing action directly for MethodName = " + action.MethodName);
					action.Method();
					return;
				}
			
			}

			ManualResetEvent mre = new ManualResetEvent (false);
			
			//use a wrapper to facilitate the notification that the method has been called
			MarshallableAction wrapper = new MarshallableAction(action.MethodName, () => {
				try {
					action.Method();
				} finally {
					mre.Set();
				}
			});

			CallMethodOnUIThread (wrapper, strict);
			mre.WaitOne ();
			mre.Close ();
		}

		/// <summary>
		/// Pushes the func to be performed on the UIThread, and blocks the caller thread until the func
		/// is performed.
		/// </summary>
		/// <returns>The output of the Func.</returns>
		/// <param name="action">Non-null func. ArgumentNullException otherwise.</param>
		/// <param name="strict">If true - throw an InvalidOperationException
		/// if caller is in the UIThread. Useful for debugging whether there are bad method calls on the main thread.</param>
		public object CallMethodOnUIThreadAndBlockTillReturn(MarshallableFunc action, bool strict = false) {
			if(_uiThread == null) {
				Debug.LogError ("UI thread is still null, therefore cannot verify current thread is permitted to marshall. Please wait for the first heartbeat before marshalling.");
				return null;
			}

			if(Thread.CurrentThread == _uiThread) {
				//already in UIThread, no need to wait
				if(strict) {
					throw new InvalidOperationException("You are attempting to marshall from the ui thread to itself. " +
					                                    "This is not permitted in strict mode.");
				} else {
					Debug.LogInfo("Already on ui thread, so performing action directly for MethodName = " + action.MethodName);
					return action.Method();
				}
				
			}

			//these will be accessed by two threads
			ManualResetEvent mre = new ManualResetEvent (false);
			object result = null;

			//use a wrapper to facilitate the notification that the method has been called
			MarshallableAction wrapper = new MarshallableAction(action.MethodName, () => {
				try {
					result = action.Method();
				} finally {
					mre.Set();
				}
			});
			CallMethodOnUIThread (wrapper, strict);
			mre.WaitOne();
			return result;
		}

		/// <summary>
		/// Returns true if and only if the current thread is UIThread, false otherwise.
		/// </summary>
		public bool IsCurrentThreadUIThread() {
			return Thread.CurrentThread == _uiThread;
		}

        /// <summary>
        /// Spawns a new thread, and calls the given action in that thread.
        /// </summary>
        public void CallMethodOnNewThread(Action action)
        {
            try
            {
                Thread th = new Thread(new ThreadStart(() =>
                    {
                        action();
                    }));
                th.Start();

                AppController.Instance.debugInfo.AddThread(th, "Execute");
            }
            catch (Exception)
            {
                UnityEngine.Debug.Log(">>Thread error");
            }
        }

        /// <summary>
        /// Calls the given action on a worker thread.
        /// If the current thread is the UI thread, the call will be delegated to a worker thread,
        /// otherwise it will be run on the current (non-UI) thread.
        /// </summary>
        /// <param name="action">The operation you would like to run on a worker thread.</param>
        public void CallMethodOnWorkerThread(Action action)
        {
            if (this.IsCurrentThreadUIThread())
            {
                // Execute the operation on a new thread to protect the UI thread
                this.CallMethodOnNewThread(action);
            }
            else
            {
                // Execute the functionality on the current thread, because it's already a worker thread
                action();
            }
        }
	}
}
