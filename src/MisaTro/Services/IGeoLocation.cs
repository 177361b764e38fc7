/*
 * Requests a location and delivers a GPSResponse to the callback.
 */
using System;

namespace MisaTro.Services
{
    public interface IGeoLocation
    {
        void GetGeoLocation(Action<GPSResponse> onGeoLocationDone);
    }
}
