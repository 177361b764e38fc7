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
    }
}
