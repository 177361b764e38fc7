/*
 * Groups a city name and display name with a list of LocationInfo entries and a Popular flag. It
 * serializes the four under keys spelled like the properties. There is no version number, so the
 * constructor expects all four keys. ToString passes Locations to Debug.BuildStringForObject
 * rather than formatting the list itself.
 */
using System;
using MisaTro.Tools;
using System.Runtime.Serialization;
using MisaTro.Services;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public class CityInfo : ISerializable
	{
		public CityInfo ()
		{
		}

		public CityInfo (SerializationInfo info, StreamingContext context)
		{
			Name = (string)info.GetValue("Name", typeof(string));
			DisplayName = (string)info.GetValue("DisplayName", typeof(string));
			Locations = (SerializableList<LocationInfo>)info.GetValue("Locations", typeof(SerializableList<LocationInfo>));
			Popular = (bool)info.GetValue("Popular", typeof(bool));
		}

		public string Name { get; set; }

		public string DisplayName { get; set; }

		public SerializableList<LocationInfo> Locations { get; set; }

		public bool Popular { get; set; }

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Keys here must match the constructor's reads exactly, including the capitalised
			// spelling, which differs from City's lower-case keys.
			info.AddValue("Name", Name, typeof(string));
			info.AddValue("DisplayName", DisplayName, typeof(string));
			info.AddValue("Locations", Locations, typeof(SerializableList<LocationInfo>));
			info.AddValue("Popular", Popular, typeof(bool));
		}

		public override string ToString()
		{
			return string.Format("[CityInfo: Name={0}, DisplayName={1}, Locations={2}, Popular={3}]", Name, DisplayName, Debug.BuildStringForObject(Locations), Popular);
		}
	}
}
