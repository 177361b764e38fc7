/*
 * A fallback calendar-alert manager for platforms without support: it creates nothing, logs a
 * warning and returns null in place of an event id, so callers must handle a null result.
 */
using MisaTro.Services;
using TaldeVex.Core.Native.CalendarAlert;

namespace TaldeVex.Backend.Unity
{
	public class CalendarAlertManagerDefault : ICalendarAlertManager
	{
	
	    public CalendarAlertManagerDefault()
	    {
	
	    }
	
	    #region ICalendarAlertManager Members
	    public string _CreateCalendarEventAndAlert(string startDate, string endDate, string eventTitle, string eventDescription, int alertBeforeEventInMins)
	    {
			Debug.LogWarning(this, "This device doesn't support CalendarAlertManager");
			return null;    
	    }
	
	    #endregion        
	}
}
