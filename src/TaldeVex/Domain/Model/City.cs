/*
 * Holds a city's id, names, coordinates and recovery fields, and serializes all nine under fixed
 * keys with no version number, so every key must be present or reading throws. Two cities are
 * equal when they share a nonzero Id or a non-null Name. Because either match alone is enough,
 * GetHashCode returns the constant 1 so that equal cities always hash alike.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public class City : ISerializable
	{
		public City ()
		{

		}

		public City (SerializationInfo info, StreamingContext context)
		{
			Id = (long)info.GetValue("id", typeof(long));
			Name = (string)info.GetValue("name", typeof(string));
			RecoveredCityName = (string)info.GetValue("recoveredCityName", typeof(string));
			DisplayName = (string)info.GetValue("displayName", typeof(string));
			Latitude = (float)info.GetValue("latitude", typeof(float));
			Longitude = (float)info.GetValue("longitude", typeof(float));
			// RecoveryMode travels as int and is cast back, so its numeric values must stay stable
			// for stored data.
			RecoveryMode = (RecoveryMode)(int)info.GetValue("recoveryMode", typeof(int));
			RecoveryTimeStamp = (DateTime)info.GetValue("recoveryTimeStamp", typeof(DateTime));
			RecoveryUpdatesCount = (long)info.GetValue("recoveryUpdatesCount", typeof(long));
		}

		public long Id { get; set; }

		public string Name { get; set; }

		public string RecoveredCityName { get; set; } 

		public string DisplayName { get; set; }

		public float Latitude { get; set; }

		public float Longitude { get; set; }

		public RecoveryMode RecoveryMode { get; set; }

		public DateTime RecoveryTimeStamp { get; set; }

		public long RecoveryUpdatesCount { get; set; }

		public override bool Equals (object obj)
		{
			if (obj == null)
				return false; 

			if (ReferenceEquals(this, obj))
				return true; 

			if (obj.GetType() != typeof(City))
				return false; 

			City c = (City)obj;

			// Ids 3 and 3 are equal. Ids 3 and 4 are also equal if the Names match, because the
			// Name test runs whenever the ids do not. Two cities with Id 0 and null Names are not
			// equal.
			if(Id != 0 && Id == c.Id)
				return true;

			if(Name != null && Name == c.Name)
				return true;

			return false;
		}

		public override int GetHashCode ()
		{
	        // Every city gets the same hash, so hashed collections fall back to Equals for each
	        // lookup; this keeps cities that match only by Id, or only by Name, in one bucket.
	        return 1;
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("id", Id, typeof(long));
			info.AddValue("name", Name, typeof(string));
			info.AddValue("recoveredCityName", RecoveredCityName, typeof(string));
			info.AddValue("displayName", DisplayName, typeof(string));
			info.AddValue("latitude", Latitude, typeof(float));
			info.AddValue("longitude", Longitude, typeof(float));
			info.AddValue("recoveryMode", (int)RecoveryMode, typeof(int));
			info.AddValue("recoveryTimeStamp", RecoveryTimeStamp, typeof(DateTime));
			info.AddValue("recoveryUpdatesCount", RecoveryUpdatesCount, typeof(long));
		}

		public override string ToString ()
		{
			return string.Format("[City: Id={0}, Name={1}, RecoveredCityName={2}, DisplayName={3}, Latitude={4}, Longitude={5}, RecoveryMode={6}, RecoveryTimeStamp={7}, RecoveryUpdatesCount={8}]", Id, Name, RecoveredCityName, DisplayName, Latitude, Longitude, RecoveryMode, RecoveryTimeStamp, RecoveryUpdatesCount);
		}
	}
}
