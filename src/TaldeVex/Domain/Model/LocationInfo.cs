/*
 * Holds a longitude, a latitude and a radius, and persists them through ISerializable under three
 * fixed keys.
 */
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
	[System.Serializable]
	public class LocationInfo :  ISerializable
	{
		#region Constructors
		
		public LocationInfo ()
		{
		}

		/// <summary>
		/// Reads the same three keys GetObjectData writes. There is no version entry, so if any key
		/// is missing GetValue throws and loading fails.
		/// </summary>
		public LocationInfo (SerializationInfo info, StreamingContext context)
		{
			Longitude  = (float) info.GetValue("Longitude", typeof(float));
			Latitude  = (float) info.GetValue("Latitude", typeof(float));
			Radius  = (long) info.GetValue("Radius", typeof(long));
		}
		
		#endregion
		
		#region Properties
		
		public float Longitude { get; set; }

		public float Latitude { get; set; }
		
		public long Radius { get; set; }
		
		#endregion
		
		#region ISerializable implementation
		
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Longitude", Longitude, typeof(float));
			info.AddValue("Latitude", Latitude, typeof(float));
			info.AddValue("Radius", Radius, typeof(long));
		}
		
		#endregion
		
		#region ToString
		
		public override string ToString ()
		{
			return string.Format ("[LocationInfo: Longitude={0}, Latitude={1}, Radius={2}]", Longitude, Latitude, Radius);
		}
		
		#endregion
		
	}
}
