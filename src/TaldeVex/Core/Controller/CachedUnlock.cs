/*
 * A record of an unlocked content item, its basket cache id, a new-item flag and a trigger time.
 * It serializes itself with a version number, so data written before triggerTime existed can still
 * be read.
 */
using UnityEngine;
using TaldeVex.Domain.Model;
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Core.Controller
{
	[System.Serializable]
	public class CachedUnlock : ISerializable
	{
		/// <summary>
		/// Written first by GetObjectData. The deserialization constructor uses it to decide which
		/// fields are present.
		/// </summary>
		public const int BINARY_SERIALIZATION_VERSION = 1;
		public Content											content;
		public BasketItemCacheId 								basketItemCacheId;
		public bool												isNewItem;

		//used by Trigger Manager
		public DateTime triggerTime;

		public CachedUnlock() { }

		/// <summary>
		/// Deserialization constructor called by the formatter.
		/// </summary>
		public CachedUnlock(SerializationInfo info, StreamingContext context)
		{					
			int deserializationVersion = (int)info.GetValue("binarySerializationVersion", typeof(int)); // WARNING! You must always grab this piece of data, because you cannot expect what it will be when you get to it.

			// Fields present since version 0.
			if (deserializationVersion >= 0)
			{
				this.content = (Content)info.GetValue("content", typeof(Content));
				this.basketItemCacheId = (BasketItemCacheId)info.GetValue("basketItemCacheId", typeof(BasketItemCacheId));
				this.isNewItem = (bool)info.GetValue("isNewItem", typeof(bool));
			}
			// triggerTime exists from version 1. Version 0 data leaves it at default(DateTime).
			if (deserializationVersion >= 1)
			{
				this.triggerTime = (DateTime)info.GetValue("triggerTime", typeof(DateTime));

			}
		}
		
		/// <summary>
		/// Always writes the current version and all four fields.
		/// </summary>
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue("binarySerializationVersion", BINARY_SERIALIZATION_VERSION, typeof(int));

			info.AddValue("content", this.content, typeof(Content));
			info.AddValue("basketItemCacheId", this.basketItemCacheId, typeof(BasketItemCacheId));
			info.AddValue("isNewItem", this.isNewItem, typeof(bool));
			info.AddValue("triggerTime", this.triggerTime, typeof(DateTime));
		}
	}
}
