/*
 * Pairs a status code and description in StatusInfo with a trigger event record holding a cue id,
 * trigger type, timestamp, status and the underlying IEvent. Both classes are marked serializable
 * without implementing ISerializable, so a formatter stores their fields by field name.
 */
using System;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public class StatusInfo
	{
		private StatusCode statusCode;
		
		private string statusDesc;
		
		public StatusInfo ()
		{
		}
	
		public StatusCode StatusCode {
			get {
				return statusCode;	
			}
			set {
				statusCode = value;	
			}
		}
		
		public string StatusDesc {
			get {
				return statusDesc;	
			}
			set {
				statusDesc = value;	
			}
		}
			
	}
		
	[Serializable]
	public class TriggerEvent
	{
		private string triggerCueId;
		
		private TriggerType triggerType;
		
		private DateTime triggerTimeStamp;
		
		private StatusInfo statusInfo;
		
		private IEvent actualEvent;
		
		public TriggerEvent ()
		{
		}
		
		public string TriggerCueId {
			get {
				return triggerCueId;	
			}
			set {
				triggerCueId = value;	
			}
		}
		
		public TriggerType TriggerType {
			get {
				return triggerType;	
			}
			set {
				triggerType = value;	
			}
		}
		
		public DateTime TriggerTimeStamp {
			get {
				return triggerTimeStamp;	
			}
			set {
				triggerTimeStamp = value;	
			}
		}
		
		public StatusInfo StatusInfo {
			get {
				return statusInfo;	
			}
			set {
				statusInfo = value;	
			}
		}
		
		public IEvent ActualEvent {
			get {
				return actualEvent;			
			}
			set {
				actualEvent = value;	
			}
		}
		
		/// <summary>
		/// True for any status code other than SUCCESS. It reads statusInfo directly, so reading it
		/// while StatusInfo is null throws NullReferenceException.
		/// </summary>
		public bool HasError {
			get {
				return (statusInfo.StatusCode != StatusCode.SUCCESS);
			}
		}		
	}
}
