/*
 * Converts between DateTime values and millisecond counts since the Unix epoch, parses strings
 * that hold either such a count or a formatted date, and formats dates with fixed patterns.
 */
using System;

namespace MisaTro.Utilities
{
    public class DateTimeUtils
    {
		private const string LONG_DATE_TIME_FORMAT = "yyyy-MM-ddTHH:mm:sszzz";
		private const string SHORT_DATE_TIME_FORMAT = "yyyy-MM-dd";

		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0, new System.Globalization.GregorianCalendar(), DateTimeKind.Utc);

		public static Int64 EpochCurrentMillis ()
		{
			return (DateTime.UtcNow.Ticks - Epoch.Ticks) / TimeSpan.TicksPerMillisecond;
		}

		public static Int64 EpochCurrentMillis(DateTime dateTime)
		{
			// ToUniversalTime treats Unspecified values as local, so they are shifted by the local
			// offset before the subtraction; integer division drops sub-millisecond ticks.
			return (dateTime.ToUniversalTime().Ticks - Epoch.Ticks) / TimeSpan.TicksPerMillisecond;
		}

		public static Int64 GetEpochTime(DateTime dateTime)
		{
			return (dateTime.ToUniversalTime().Ticks - Epoch.Ticks) / TimeSpan.TicksPerMillisecond;
		}

		public static DateTime GetDateTimeFromEpoch(Int64 epochTime)
		{
			// Offsets the current local time by the gap to epochTime, so the result has Local
			// kind; for example, an epochTime 60000 ms past now gives a time one minute ahead.
			var currentDateTime = DateTime.Now;
			var currentEpochTime = GetEpochTime(currentDateTime);
			var difference = epochTime - currentEpochTime;

            return currentDateTime.AddMilliseconds((double)difference);
		}

        public static DateTime? ConvertToDateTimeNullable(string datetimeString)
        {
            DateTime datetime;
            if (DateTime.TryParse(datetimeString, out datetime))
            {
                return datetime;
            }
            else
            {
                return null;
            }
        }

		public static DateTime ConvertToDateTime(string datetimeString, string tagName)
		{
            long time;

            // A whole-number string is taken as epoch milliseconds. Any parse failure, including
            // overflow or null, falls back to a culture-dependent date parse, and an
            // ApplicationException is thrown only when both fail.
            try
            {
                time = long.Parse(datetimeString);
            }
            catch
            {
                var _dt = ConvertToDateTimeNullable(datetimeString);
                if (_dt.HasValue == false)
                {
                    throw new ApplicationException("DateTime string = " + datetimeString + " from tag = " + tagName + " cannot be parsed to DateTime");
                }
                else
                {
                    return _dt.Value;
                }
            }

			var dateTime = GetDateTimeFromEpoch(time);

			return dateTime;
		}

		public static string LongDateFormat(DateTime dateTime)
		{
			return FormatDate(dateTime, LONG_DATE_TIME_FORMAT);
		}

		public static string ShortDateFormat(DateTime dateTime)
		{
			return FormatDate(dateTime, SHORT_DATE_TIME_FORMAT);
		}

		public static string FormatDate(DateTime dateTime, string dateFormat)
		{
			// The pattern is spliced into a composite format string and applied with the current
			// culture.
			return string.Format("{0:" + dateFormat + "}", (object)dateTime);
		}
    }
}
