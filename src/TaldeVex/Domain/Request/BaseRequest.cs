/*
 * Base for asynchronous requests: Execute subscribes an optional handler and runs the subclass's
 * ExecuteAsync on a new worker thread, and the subclass reports progress only by assigning Status.
 * Each assignment captures the old and new values and, if anyone is subscribed, queues the event
 * onto the UI thread through ThreadMarshaller. Handlers therefore run on the UI thread after the
 * worker has moved on. Nested classes supply status and return-code strings that subclasses extend
 * by inheritance and hide with their own RequestStatus.
 */
using UnityEngine;
using System;
using Elvator.Core;

namespace TaldeVex.Domain.Request
{
	public abstract class BaseRequest
	{
        protected BaseRequest()
        {
            
        }
        public event RequestStatusChangedEventHandler RequestStatusChangedEvent;

        /// <summary>
        /// Checks again for subscribers when the queued action actually runs, since handlers may
        /// have been removed between the Status assignment and the UI-thread callback.
        /// </summary>
        private void RequestStatusChangedEventPost(object sender, RequestStatusChangedEventArgs e)
        {
            if (RequestStatusChangedEvent != null)
                RequestStatusChangedEvent(sender, e);
        }

        private string _status = RequestStatus.NOT_INITIALIZED;
        public string Status 
        { 
            get
            {
                return _status;
            }
            protected set {
                // The args are built before the field changes so that OldStatus holds the previous
                // value. Each queued action keeps its own args, so quick successive assignments
                // such as WAITING_FOR_SERVER then SUCCESS each deliver their own transition.
                var request = new RequestStatusChangedEventArgs(_status, value);
                _status = value;
                
                // With no subscribers nothing is queued, so changes made before Execute attaches a
                // handler, such as in a subclass constructor, are never reported.
                if(RequestStatusChangedEvent != null) {
					if (MisaTro.Services.ThreadMarshaller.Instance.IsCurrentThreadUIThread()) {
						MisaTro.Services.Debug.LogInfo("Status.set: setting status via ui thread. This indicates part of a request is executing on the ui thread,which may cause unexpected results since requests are expected to run on worker threads.");
					}
					MisaTro.Services.ThreadMarshaller.Instance.CallMethodOnUIThread(new MisaTro.Services.MarshallableAction("BaseRequest.Status.set", () => {
                    RequestStatusChangedEventPost(this, request);
					}));
                }
            }
        }
        
        /// <summary>
        /// Each call adds the handler again, so calling Execute twice with the same handler
        /// delivers every status change to it twice. A null handler is allowed and is simply not
        /// added.
        /// </summary>
        public void Execute(RequestStatusChangedEventHandler handler) {
            MisaTro.Services.Debug.LogInfo("Execute");
            //Add the class handler
            if(handler != null) {
                MisaTro.Services.Debug.LogInfo(handler.ToString());
                this.RequestStatusChangedEvent += handler;
            }
			try {
				var t = new System.Threading.Thread(delegate() {
					// Any exception escaping ExecuteAsync is logged and turned into LOGIC_FAILURE,
					// so a subclass that rethrows still ends with that status reported.
					try {               
						ExecuteAsync();
					}catch(System.Exception e) {
						MisaTro.Services.Debug.LogError("Execution of request failed with exception = \n" + e);
						Status = RequestStatus.LOGIC_FAILURE;
					}
				});
				t.Start();
				AppController.Instance.debugInfo.AddThread(t, "Execute");
			}
			catch (System.Exception)
			{
				UnityEngine.Debug.Log(">>Thread error");
			}
        }
		
        /// <summary>
        /// Runs on the worker thread started by Execute. It must signal outcomes by setting Status,
        /// since nothing is returned to the caller.
        /// </summary>
        protected abstract void ExecuteAsync();
           
        public abstract class RequestStatus
        {
            public const string NOT_INITIALIZED = "NOT_INITIALIZED";
            public const string LOGIC_FAILURE = "LOGIC_FAILURE";
            public const string SUCCESS = "SUCCESS";
        }
        
        public abstract class ServerRequestStatus : RequestStatus
        {
            public const string WAITING_FOR_SERVER = "WAITING_FOR_SERVER";
            public const string CONNECTION_FAILURE = "CONNECTION_FAILURE";
        }

        public abstract class SocialNetworkLinkStatus : ServerRequestStatus
        {
            public const string LOGGING_IN = "LOGGING_IN";
            public const string LOGIN_FAILED = "LOGIN_FAILED";
            public const string LOGIN_CANCELLED = "LOGIN_CANCELLED";
            public const string LOGIN_SUCCEEDED = "LOGIN_SUCCEEDED";
            public const string FETCHING_DETAILS = "FETCHING_DETAILS";
            public const string FETCH_DETAILS_FAILED = "FETCH_DETAILS_FAILED";
            public const string FETCH_DETAILS_SUCCEEDED = "FETCH_DETAILS_SUCCEEDED";
            public const string BINDING = "BINDING";
            public const string BINDING_FAILED = "BINDING_FAILED";
            public const string BINDING_SUCCEEDED = "BINDING_SUCCEEDED";
        }
        
        
        public abstract class ReturnCodes {
            public const string Success = "SUCCESS";
            public const string Retry = "RETRY";
            public const string ServerError = "SERVER_ERROR";
            public const string SystemError = "SYSTEM_ERROR";
            public const string RequestError = "REQUEST_ERROR";
            public const string InvalidRequestParameters = "INVALID_REQUEST_PARAMETERS";
            public const string ApplicationIdNotFound = "APPLICATION_ID_NOT_FOUND";
            public const string Unknown = "UNKNOWN";
        }
               
        public class RequestStatusChangedEventArgs : EventArgs
        {         
            public RequestStatusChangedEventArgs(String oldStatus, String newStatus)
            {
                OldStatus = oldStatus;
                NewStatus = newStatus;
            }
            
            public String OldStatus
            {
                get;
                private set;
            }
            
            public String NewStatus
            {
                get;
                private set;
            }
        }
        public delegate void RequestStatusChangedEventHandler(object sender, RequestStatusChangedEventArgs e);
	}
}
