using System;

namespace MisaTro.Utilities
{
    public static class StringUtils
    {
        /// <summary>
        /// A sortable local time stamp with milliseconds, for log lines.
        /// </summary>
        public static string GetDateTimeTag(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        /// <summary>
        /// A printable value for log and ToString lines: "null" for null, dates in the long date format.
        /// </summary>
        public static string GetStringValue(this object value)
        {
            if (value == null)
                return "null";
            if (value is DateTime)
                return DateTimeUtils.LongDateFormat((DateTime)value);
            return value.ToString();
        }
    }
}
