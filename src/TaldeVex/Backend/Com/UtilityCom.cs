/*
 * A thin facade that forwards device utilities, such as movies, web views, email, notifications,
 * the calendar, the locale and resource checks, to the utility controller fetched in Initialize,
 * which must run before those calls. Server time and the sound-cue decoder confidence bypass that
 * field and look up the player and sound-cue controllers from the repository on every call. GPS
 * location is the one asynchronous operation, and its result comes back through a request and a
 * handler.
 */
using System;
using TaldeVex.Core.Controller;
using MisaTro.Services;
using TaldeVex.Core.Native.Utils;
using TaldeVex.Domain.Request;
using TaldeVex.Core.Native.SoundCue.Intrasonics;

namespace TaldeVex.Backend.Com
{
	public class UtilityCom : BaseCom
	{
		/// <summary>
		/// Null until Initialize; each forwarding method dereferences it without a check.
		/// </summary>
		private UtilityController utilityController;
		
		public UtilityCom ()
		{
		}
		
		public override void Initialize() {
			Debug.LogDebug(this, "Initializing Utility COM");
			this.utilityController = ControllerRepository.GetUtilityControllerInstance();
		}
		
		public void PlayMovie(string pathOrUrl) {
			Debug.LogDebug("Playing Movie: " + pathOrUrl);
			this.utilityController.PlayMovie(pathOrUrl);
		}

		public void ShowWebView(string url, bool showControls) {
			this.utilityController.ShowWebView(url, showControls);
		}

		// x,y = HINT: use 0,0 for the lower left corner of the screen as the starting
		//       w,h = dimensions and should all be >=0
		public void ShowInlineWebView(string url, int x, int y, int w, int h) {
			this.utilityController.ShowInLineWebView(url, x, y, w, h);
		}

		public void ShowEmailComposer(string toAddress, string subject, string text, bool isHTML) {
			this.utilityController.ShowEmailComposer(toAddress, subject, text, isHTML);
		}
		
		public void ScheduleNotification(long secondsFromNow, string title, string desc, string actionText) {
			this.utilityController.ScheduleNotification(secondsFromNow, title, desc, actionText);
		}
		
		public ResourceAvailability GetResourceAvailability(string pathOrUrl) {
			return this.utilityController.GetResourceAvailability(pathOrUrl);
		}
		
		public void AddToCalendar(string title, string description, DateTime date) {
			this.utilityController.AddToCalendar(title, description, date);
		}
		
		/// <summary>
		/// A null dateTime is passed straight through, and the player controller fills serverTime
		/// and picks the returned format.
		/// </summary>
		public ServerTimeFormat GetServerTime(DateTime? dateTime, out DateTime serverTime) {
			return ControllerRepository.GetPlayerControllerInstance().GetServerTime(dateTime, out serverTime);
		}
		
		/// <summary>
		/// Read from the sound-cue controller on each access, so it reflects the decoder's current
		/// value and not a cached one.
		/// </summary>
		public DecoderConfidenceLevel DecoderConfidenceLevel {
			get { return ControllerRepository.GetSoundCueControllerInstance().DecoderConfidenceLevel; }
		}
		
		/// <summary>
		/// Async so a handler must be passed in. Warn  users that they must have phone on to call this
		/// </summary>
		public void GetGPSLocation(BaseRequest.RequestStatusChangedEventHandler handler) {
			GPSRequest request = new GPSRequest();
			request.Execute(handler);
		}
		
		public string GetLocale() {
			return this.utilityController.GetLocale();
		}
	}
}
