/*
 * Emulates a calendar alert on Android by scheduling a local notification that fires
 * alertBeforeEventInMins before startDate, and returns the notification id as a string.
 */
using System;
using MisaTro.Services;
using TaldeVex.Core.Native.CalendarAlert;
using TaldeVex.Core.Native.Utils;

namespace TaldeVex.Backend.Unity
{
	public class CalendarAlertManagerAndroid : ICalendarAlertManager
	{
	
	    public CalendarAlertManagerAndroid()
	    {
	
	    }
	
	    #region ICalendarAlertManager Members
	    public string _CreateCalendarEventAndAlert(string startDate, string endDate, string eventTitle, string eventDescription, int alertBeforeEventInMins)
	    {
	
			Debug.LogDebug("scheduling a local push notification");
			
			string dateFormatString = "yyyy/MM/dd HH:mm";
			// startDate must match the format exactly under the invariant culture, or ParseExact
			// throws FormatException; the parsed time is compared with DateTime.Now as local time.
			DateTime eventStart = DateTime.ParseExact(startDate, dateFormatString, System.Globalization.CultureInfo.InvariantCulture);
			
			// how far from now is the date?
			DateTime currentDate = DateTime.Now;
			
			// Example: an event 120 minutes away with a 15-minute lead gives 105 minutes, or 6300
			// seconds; if that moment has already passed, the value is negative and is passed on
			// unchanged.
			TimeSpan ts = eventStart-currentDate-TimeSpan.FromMinutes(alertBeforeEventInMins);
			
			long secondsFromNow = Convert.ToInt64(ts.TotalSeconds);
			
			UnityEngine.Debug.Log("CalendarAlertManagerAndroid : " + secondsFromNow);
			
			// The title has the start time appended with no separator, formatted by the current
			// culture.
			int alertId = UtilityManager.GetInstance().ScheduleNotification(
					secondsFromNow,
		            eventTitle + eventStart.ToString(),
		            eventDescription,
		            String.Empty
					
			);
	
			Debug.LogDebug("push notification scheduled @" + eventStart);
			
			return alertId.ToString();
	    }
	
	    #endregion        
	}
}
