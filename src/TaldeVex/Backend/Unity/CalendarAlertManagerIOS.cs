/*
 * Forwards calendar event creation on iOS to a native function linked into the app and returns the
 * identifier it gives back.
 */
using MisaTro.Services;
using TaldeVex.Core.Native.CalendarAlert;
using System.Runtime.InteropServices;

namespace TaldeVex.Backend.Unity
{
	public class CalendarAlertManagerIOS : ICalendarAlertManager
	{
	    /// <summary>
	    /// The name __Internal binds to a symbol statically linked into the iOS player, not to a
	    /// separate library, so this call resolves only in an iOS build.
	    /// </summary>
	    [DllImport("__Internal", EntryPoint="CreateCalendarEventAndAlert")]
	    public static extern string CreateCalendarEventAndAlert(string startDate,
	                                                            string endDate,
	                                                            string eventTitle,
	                                                            string eventDescription,
	                                                            int alertBeforeEventInMins);
	
	    public CalendarAlertManagerIOS()
	    {
	
	    }
	
	    #region ICalendarAlertManager Members
	    public string _CreateCalendarEventAndAlert(string startDate, string endDate, string eventTitle, string eventDescription, int alertBeforeEventInMins)
	    {
			Debug.LogDebug("adding event to calendar");
			// All five arguments go through unchanged and nothing is parsed here, so the date
			// strings must already be in the form the native side expects.
			string eventIdentifier = CreateCalendarEventAndAlert(startDate,endDate,eventTitle,eventDescription,alertBeforeEventInMins);            
	        Debug.LogDebug("finished adding event to cal eventId: " + eventIdentifier);
			return eventIdentifier;
	    }
	
	    #endregion        
	}
}
