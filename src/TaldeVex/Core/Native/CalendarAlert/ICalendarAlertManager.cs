/*
 * Creates a calendar event with an alert a given number of minutes before it.
 */
namespace TaldeVex.Core.Native.CalendarAlert {
	public interface ICalendarAlertManager {
		string _CreateCalendarEventAndAlert(string startDate, string endDate, string eventTitle, string eventDescription, int alertBeforeEventInMins);
	}
}
