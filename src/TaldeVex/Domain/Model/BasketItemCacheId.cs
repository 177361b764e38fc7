/*
 * Keys a basket item on the client; equality and hashing use the basket, content and serial ids
 * only, so ContentSetId, the one settable part, can change without moving the id in a hashed
 * collection.
 */
using System;

namespace TaldeVex.Domain.Model
{
    /// <summary>
    /// Client-side key of a basket item: the basket (client) id, the content id and the serial id of the item.
    /// </summary>
    [Serializable]
    public class BasketItemCacheId : IEquatable<BasketItemCacheId>
    {
        public BasketItemCacheId(string clientId, long contentId, long serialId, string contentSetId)
        {
            ClientId = clientId;
            ContentId = contentId;
            SerialId = serialId;
            ContentSetId = contentSetId;
        }

        public string ClientId { get; private set; }
        public long ContentId { get; private set; }
        public long SerialId { get; private set; }
        public string ContentSetId { get; set; }

        public bool Equals(BasketItemCacheId other)
        {
            return other != null && ClientId == other.ClientId && ContentId == other.ContentId && SerialId == other.SerialId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BasketItemCacheId);
        }

        public override int GetHashCode()
        {
            // A null ClientId hashes as empty; the serial is scaled by 31 so swapped content and
            // serial values, such as 5 and 7, don't cancel out under XOR.
            return (ClientId ?? string.Empty).GetHashCode() ^ ContentId.GetHashCode() ^ (SerialId.GetHashCode() * 31);
        }

        public override string ToString()
        {
            return "[BasketItemCacheId: ClientId=" + ClientId + ", ContentId=" + ContentId + ", SerialId=" + SerialId + ", ContentSetId=" + ContentSetId + "]";
        }
    }
}
