/*
 * Fetches URLs through Unity's WWW class for callers on any thread. Public calls check their
 * arguments and marshal a coroutine start to the UI thread, so each request runs there. Each
 * coroutine polls its request once per frame and reports progress, and it tracks the URL in the
 * app's debug info. It then hands the finished request to CompleteRequest, which either calls
 * onDone or starts a fresh coroutine with one fewer retry. PerformRequest wraps the GET path in a
 * wait handle for worker threads, and Init registers this instance as the Web service's adapter.
 */
using System;
using Random = UnityEngine.Random;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;

using UnityEngine;
using MisaTro.Services;
using Debug = UnityEngine.Debug;

namespace MisaTro.Unity
{
    public class WebAdapter : MonoBehaviour, IWebAdapter
    {
        public void Init()
        {
            Services.Web.Instance.Adapter = this;
        }

        public byte[] PerformRequest(string url, int retries)
        {
            // The request runs as a coroutine on the UI thread, so waiting below would hold the
            // very thread that has to drive it.
            if (ThreadMarshaller.Instance.IsCurrentThreadUIThread())
            {
                throw new InvalidOperationException("Cannot use a blocking call on the main thread. Would freeze the ui.");
            }
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException();
            }

            byte[] data = null;
            // The callback runs on the UI thread, stores the result and signals the event; this
            // thread waits, then returns that data, which is null when every attempt failed.
            var mre = new System.Threading.ManualResetEvent(false);
            PerformRequestAsync(url, retries, (resultUrl, resultData) => { data = resultData; mre.Set(); }, null);
            mre.WaitOne();
            mre.Close();
            return data;
        }

        public void PerformRequestAsync(string url, int retries, Action<string, byte[]> onDone, Action<float> onProgress)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException();
            }
            if (onDone == null)
            {
                throw new ArgumentNullException();
            }

            // StartCoroutine and WWW are main-thread APIs, so the start is marshalled there; this
            // call returns at once and onDone reports the result later.
            ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("GetAssetAsync_MainThread", () => { StartCoroutine(PerformRequestAsync_MainThread(url, retries, onDone, onProgress)); }), false);
        }

        public void PerformRequestAsync(string url, int retries, byte[] postData, Dictionary<string, string> headers, Action<string, byte[]> onDone, Action<float, float> onProgress)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException();
            }
            if (onDone == null)
            {
                throw new ArgumentNullException();
            }
            // Unlike the GET overload, a body is required; headers may be null.
            if (postData == null)
            {
                throw new ArgumentNullException();
            }

            ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("GetAssetAsync_MainThread", () => { StartCoroutine(PerformRequestAsync_MainThread(url, retries, postData, headers, onDone, onProgress)); }), false);
        }

        /// <summary>
        /// Runs one attempt, forwarding download progress in the 0..1 range on each frame until the
        /// request is done.
        /// </summary>
        private IEnumerator PerformRequestAsync_MainThread(string url, int retries, Action<string, byte[]> onDone, Action<float> onProgress)
        {
            var req = new WWW(url);
            Elvator.Core.AppController.Instance.debugInfo.AddWWWRequest( url );
            while (!req.isDone)
            {
                if (onProgress != null)
                {
                    onProgress(req.progress);
                }

                yield return null;
            }
            // The URL leaves debug tracking on every outcome, and each failed attempt is also
            // recorded, including attempts that will be retried.
            Elvator.Core.AppController.Instance.debugInfo.RemoveWWWRequest( url );
            if( req.error != null ){
                Elvator.Core.AppController.Instance.debugInfo.AddErrorWWWRequest( req.url );
            }
            // CompleteRequest reads req.error and req.bytes, so it has to run before Dispose
            // releases the request.
            CompleteRequest(req, retries, onDone, onProgress);
            req.Dispose();
        }

        private IEnumerator PerformRequestAsync_MainThread(string url, int retries, byte[] postData, Dictionary<string, string> headers, Action<string, byte[]> onDone, Action<float, float> onProgress)
        {
            Elvator.Core.AppController.Instance.debugInfo.AddWWWRequest( url );
            WWW req;
            // With no headers the two-argument constructor is used, so an empty dictionary behaves
            // like null.
            if (headers == null || headers.Count == 0)
            {
                req = new WWW(url, postData);
            }
            else
            {
                req = new WWW(url, postData, headers);
            }
            while (!req.isDone)
            {
                if (onProgress != null)
                {
                    // Upload progress comes first, then download progress.
                    onProgress(req.uploadProgress, req.progress);
                }

                yield return null;
            }
            Elvator.Core.AppController.Instance.debugInfo.RemoveWWWRequest( url );
            if( req.error != null ){
                Elvator.Core.AppController.Instance.debugInfo.AddErrorWWWRequest( req.url );
            }
            CompleteRequest(req, retries, postData, headers, onDone, onProgress);
            req.Dispose();
        }

        void CompleteRequest(WWW req, int retries, Action<string, byte[]> onDone, Action<float> onProgress)
        {
            if (req.error != null)
            {
                // retries counts the extra attempts left: with 2, failures go 2 -> 1 -> 0, and the
                // third failure calls onDone with null, so at most three attempts run; zero or a
                // negative value means a single attempt.
                if (retries <= 0)
                {
                    MisaTro.Services.Debug.LogError("PerformRequest: failed with error = \n" + req.error, MisaTro.Services.Debug.LogTag.Untagged);
                    onDone(req.url, null);
                }
                else
                {
                    MisaTro.Services.Debug.LogWarning("PerformRequest: will retry because failed with error = \n" + req.error, MisaTro.Services.Debug.LogTag.Untagged);
                    // The retry is a new coroutine on req.url rather than the original argument,
                    // and this attempt's coroutine then ends.
                    StartCoroutine(PerformRequestAsync_MainThread(req.url, --retries, onDone, onProgress));
                }
            }
            else
            {
                onDone(req.url, req.bytes);
            }
        }

        void CompleteRequest(WWW req, int retries, byte[] postData, Dictionary<string, string> headers, Action<string, byte[]> onDone, Action<float, float> onProgress)
        {
            if (req.error != null)
            {
                if (retries <= 0)
                {
                    MisaTro.Services.Debug.LogError("PerformRequest: url = \n" + req.url + "\n***** failed with error = \n" + req.error, MisaTro.Services.Debug.LogTag.Untagged);
                    onDone(req.url, null);
                }
                else
                {
                    MisaTro.Services.Debug.LogWarning("PerformRequest: url = \n" + req.url + "\n***** will retry because failed with error = \n" + req.error, MisaTro.Services.Debug.LogTag.Untagged);
                    // The same body and headers are resent on each retry.
                    StartCoroutine(PerformRequestAsync_MainThread(req.url, --retries, postData, headers, onDone, onProgress));
                }
            }
            else
            {
                onDone(req.url, req.bytes);
            }
        }
    }
}
