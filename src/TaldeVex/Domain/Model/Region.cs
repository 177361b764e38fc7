/*
 * Holds a list of cities with a version and an organisation code, and keeps a name-keyed
 * dictionary of the same CityInfo objects for lookup. The dictionary is rebuilt only inside the
 * Cities setter, which the deserializing constructor also goes through. GetObjectData writes only
 * the three other values, so the map itself is never stored.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MisaTro.Tools;
using MisaTro.Services;

namespace TaldeVex.Domain.Model
{
    [Serializable()]
    public class Region :ISerializable
    {
		/// <summary>
		/// Assigning this public field directly skips the setter, so CitiesMap keeps describing the
		/// previous list.
		/// </summary>
		public SerializableList<CityInfo> cities;
        public string version { get; set; }
        public string orgCode { get; set; }
        public Dictionary<string, CityInfo> CitiesMap { get; private set; }

        public Region()
        {

        }

        public Region(SerializationInfo info, StreamingContext context)
        {
            // Reset the property value using the GetValue method.
            version = (string)info.GetValue("version", typeof(string));
            orgCode = (string)info.GetValue("orgCode", typeof(string));
            Cities = (SerializableList<CityInfo>) info.GetValue("Cities", typeof(SerializableList<CityInfo>));
        }

        public SerializableList<CityInfo> Cities 
		{
			get
			{
				return cities;
			}
			set 
			{
                cities = value;
                CitiesMap = null;

                // A null or empty list leaves CitiesMap null rather than empty. A duplicate or
                // null city name makes the build throw. The exception is logged, and because the
                // map is assigned only after the loop, CitiesMap stays null while cities keeps the
                // new list.
                if (cities != null && cities.Count > 0)
                {
                    try
                    {
                        Dictionary<string, CityInfo> cityMap = new Dictionary<string, CityInfo>();
                        foreach (CityInfo city in cities)
                        {
                            cityMap.Add(city.Name, city);
                        }
                        CitiesMap = cityMap;
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogWarning("Failed to convert city data to city map with exception [" + e.Message + "]", Debug.LogTag.Untagged);
                    }
                }
			}
		}

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("version", version);
			info.AddValue("orgCode", orgCode);
            info.AddValue("Cities", Cities);
        }

        public override string ToString()
        {
			return string.Format (@"[Region: cities={0}, version={1}, orgCode={2}, CitiesMap={3}, Cities={4}]", cities, version, orgCode, CitiesMap, Cities);
        }
    }
}
