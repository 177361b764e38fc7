/*
 * Returns the haversine great-circle distance between two latitude/longitude points given in
 * degrees.
 */
using System;
using UnityEngine;
using MisaTro.Services;

namespace MisaTro.Utilities
{
    public class GPSUtils
    {
        public static double CalculateDistance(float Lat1, float Long1, float Lat2, float Long2) 
        {
            double d = double.MinValue;
            // 0.017453292519943295 is π/180, which converts degrees to radians; the float inputs
            // are widened to double.
            double radLat1 = Lat1 * 0.017453292519943295;
            double radLong1 = Long1 * 0.017453292519943295;
            double radLat2 = Lat2 * 0.017453292519943295;
            double radLong2 = Long2 * 0.017453292519943295;

            double deltaLong = radLong2 - radLong1;

            double deltaLat = radLat2 - radLat1;
            //http://en.wikipedia.org/wiki/Haversine_formula
            double a = Math.Pow(Math.Sin(deltaLat / 2), 2) + Math.Cos(radLat1) *
                Math.Cos(radLat2) *
                Math.Pow(Math.Sin(deltaLong / 2), 2);

            double c = 2 * Math.Asin(Math.Sqrt(a));
            // The central angle c is scaled by the constant 6.3765E6, so the unit of the result
            // follows that constant.
            d = 6.3765E6 * c;

            return d;
        }
    }
}
