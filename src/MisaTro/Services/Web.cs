/*
 * Routes web requests to a settable IWebAdapter held by one lazily created shared Web instance.
 * Each static method checks that the adapter is set and that the required arguments are present,
 * then forwards to the adapter. The blocking PerformRequest also refuses to run on the thread that
 * ThreadMarshaller registered as the UI thread, while the async overloads accept any thread and
 * report through callbacks.
 */
using System;
using System.Collections.Generic;

namespace MisaTro.Services {
	/// <summary>
	/// Internal web service for issuing asynchronous and synchronous requests for web content
	/// through the configured adapter.
	/// </summary>
	public class Web
	{
		public Web ()
		{
		}

		private static Web _sharedInstance = null;
		private static Object _LOCK = new Object ();
		
		public static Web Instance {
			get {
				lock (_LOCK) {
					if (_sharedInstance == null) {
						_sharedInstance = new Web ();
					}
					return _sharedInstance;
				}
			}
		}

		public IWebAdapter Adapter { get; set; }
		
		public static byte[] PerformRequest(string url, int retries) {
			if(Instance.Adapter == null) {
				throw new InvalidOperationException("Cannot use service yet. Adapter has not been set.");
			}
			
			if(String.IsNullOrEmpty(url)) {
				throw new ArgumentNullException();
			}

			// IsCurrentThreadUIThread compares against the thread captured by
			// ThreadMarshaller.Init; before Init runs that field is null, so this check lets a
			// call from any thread through.
			if (ThreadMarshaller.Instance.IsCurrentThreadUIThread ())
			{
				throw new InvalidOperationException("Cannot use a blocking call on the main thread. Would freeze the ui.");
			}

			return Instance.Adapter.PerformRequest (url, retries);
		}
		
		public static void PerformRequestAsync(string url, int retries, Action<String, byte[]> onDone) {
			PerformRequestAsync(url, retries, onDone, (Action<float>)null);
		}

		public static void PerformRequestAsync(string url, int retries, Action<String, byte[]> onDone, Action<float> onProgress) {
			if (Instance.Adapter == null) {
				throw new InvalidOperationException ("Cannot use service yet. Adapter has not been set.");
			}

			if (String.IsNullOrEmpty(url)) {
				throw new ArgumentNullException ();
			}

			if (onDone == null) {
				throw new ArgumentNullException (); 
			}
			
			
			// onProgress may be null here, because the three-argument overload passes null for it.
			Instance.Adapter.PerformRequestAsync (url, retries, onDone, onProgress);
		}

		public static void PerformRequestAsync(String url, int retries, byte[] postData, Dictionary<String, String> headers, Action<String, byte[]> onDone) {
			PerformRequestAsync (url, retries, postData, headers, onDone, (Action<float, float>)null);
		}

		public static void PerformRequestAsync(String url, int retries, byte[] postData, Dictionary<String, String> headers, Action<String, byte[]> onDone, Action<float, float> onProgress) {
			if(Instance.Adapter == null) {
				throw new InvalidOperationException("Cannot use service yet. Adapter has not been set.");
			}
			
			if(String.IsNullOrEmpty(url)) {
				throw new ArgumentNullException();
			}
			
			if(onDone == null) {
				throw new ArgumentNullException();
			}
			
			// postData must be non-null, unlike headers and onProgress, which go to the adapter as
			// given and may be null.
			if(postData == null) {
				throw new ArgumentNullException();
			}
			
			Instance.Adapter.PerformRequestAsync (url, retries, postData, headers, onDone, onProgress);
		}
	}
}
