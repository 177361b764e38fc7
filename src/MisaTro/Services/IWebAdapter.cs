/*
 * Fetches a URL with a retry count, either synchronously as bytes or asynchronously with a
 * string-and-bytes done callback and a progress callback. The second async overload also sends
 * post data and headers, and reports progress as two floats.
 */
using System;
using System.Collections.Generic;

namespace MisaTro.Services
{
    public interface IWebAdapter
    {
        byte[] PerformRequest(string url, int retries);
        void PerformRequestAsync(string url, int retries, Action<string, byte[]> onDone, Action<float> onProgress);
        void PerformRequestAsync(string url, int retries, byte[] postData, Dictionary<string, string> headers,
                                 Action<string, byte[]> onDone, Action<float, float> onProgress);
    }
}
