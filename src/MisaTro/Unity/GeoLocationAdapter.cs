using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using MisaTro.Services;

namespace MisaTro.Unity
{
#if UNITY_STANDALONE_WIN

#elif UNITY_STANDALONE
    [Strippable(false)]
#endif
    public class GeoLocationAdapter : MonoBehaviour, IGeoLocation
    {
        private float accuracyInMeters = 500.0f;
        private float updateDistanceInMeters = 20.0f;

        private Action<GPSResponse> _onGeoLocationDone;

        private bool _locked;

        private object _lock = new object();

        public void GetGeoLocation(Action<GPSResponse> onGeoLocationDone)
        {
            lock (_lock)
            {
                if (_locked)
                {
                    MisaTro.Services.Debug.LogError(this, "[GeoLocationAdapter] is locked.");
                    return;
                }
                _locked = true;
            }

            _onGeoLocationDone = onGeoLocationDone;
            StartCoroutine(GetLocationInfoAsync());
        }

        public void Init()
        {
            GeoLocation.Instance.Adapter = this;
        }
        
        private IEnumerator GetLocationInfoAsync()
        {
            if (!Input.location.isEnabledByUser)
            {
                _locked = false;
                _onGeoLocationDone(GPSResponse.CreateResponse(GPSResponse.ReturnCode.PERMISSION_DENIED));
                yield break;
            }

            Input.location.Start(accuracyInMeters, updateDistanceInMeters);

            int maxWait = 10;
            MisaTro.Services.Debug.LogInfo(this, "[GeoLocationAdapter] Initializing...");

            while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
            {
                yield return new WaitForSeconds(1);
                maxWait--;
            }

            if (maxWait < 1)
            {
                _locked = false;
                _onGeoLocationDone(GPSResponse.CreateResponse(GPSResponse.ReturnCode.TIMEOUT));
                yield break;
            }

            if (Input.location.status == LocationServiceStatus.Failed)
            {
                _locked = false;
                _onGeoLocationDone(GPSResponse.CreateResponse(GPSResponse.ReturnCode.SERVICE_FAILED));
                yield break;
            }

            UnityEngine.LocationInfo locationInfo = Input.location.lastData;
            _locked = false;
            _onGeoLocationDone(GPSResponse.CreateResponse(GPSResponse.ReturnCode.LOCATION_FOUND, locationInfo.latitude, locationInfo.longitude, locationInfo.altitude));

            _locked = false;
        }
    }
}
