using System;
using System.Collections.Generic;

namespace MisaTro.Utilities
{
    public static class HttpUtils
    {
        /// <summary>
        /// Splits a query string ("k=v&amp;k=v", optionally after a '?') into its decoded key/value pairs.
        /// </summary>
        public static Dictionary<string, string> GetQueryParamMap(string query)
        {
            var map = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(query))
                return map;

            int start = query.IndexOf('?');
            if (start >= 0)
                query = query.Substring(start + 1);

            foreach (string pair in query.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string key = Decode(eq < 0 ? pair : pair.Substring(0, eq));
                map[key] = eq < 0 ? string.Empty : Decode(pair.Substring(eq + 1));
            }
            return map;
        }

        /// <summary>
        /// The decoded value of the request parameter key in url, or null when the url has none.
        /// </summary>
        public static string GetRequestParamForKey(string url, string key)
        {
            if (string.IsNullOrEmpty(url) || url.IndexOf('?') < 0)
                return null;

            string value;
            return GetQueryParamMap(url).TryGetValue(key, out value) ? value : null;
        }

        private static string Decode(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
