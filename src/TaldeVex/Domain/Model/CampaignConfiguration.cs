/*
 * Stores one key/value string pair with a long id and serializes all three under the keys key,
 * value and id. Unlike Campaign it writes no version number, so the constructor needs all three
 * keys present and throws if any is absent.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public class CampaignConfiguration : ISerializable
	{
		public CampaignConfiguration ()
		{
		}

		public CampaignConfiguration (SerializationInfo info, StreamingContext context)
		{
			key = (string)info.GetValue("key", typeof(string));
			value = (string)info.GetValue("value", typeof(string));
			id = (long)info.GetValue("id", typeof(long));
		}

		public string key { get; set; }

		public string value { get; set; }

		public long id { get; set; }

		public override string ToString()
		{
			return string.Format("[CampaignConfiguration: key={0}, value={1}, id={2}]",
								 key,
								 value,
								 id);
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("key", key, typeof(string));
			info.AddValue("value", value, typeof(string));
			info.AddValue("id", id, typeof(long));
		}
	}
}
