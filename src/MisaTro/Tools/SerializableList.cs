/*
 * Serializes a generic list by writing ItemCount followed by one entry per element named
 * ItemValue0, ItemValue1 and so on, and rebuilds it in the same order through the serialization
 * constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace MisaTro.Tools
{
    [Serializable()]
    public class SerializableList<TValue> : List<TValue>, ISerializable
    {
        private object _objectLock = new Object();
        
        public SerializableList()
            : base()
        {
        }

        public SerializableList(int capacity)
            : base(capacity)
        {
        }

        public SerializableList(IEnumerable<TValue> eEnumerable)
            : base(eEnumerable)
        {
        }

        public SerializableList(SerializationInfo info, StreamingContext context)
            : base()
        {
            lock (_objectLock)
            {
                // Reads back what GetObjectData wrote: for a saved list of three items, ItemCount
                // is 3 and entries ItemValue0 to ItemValue2 are added in that order.
                int itemCount = (int)info.GetValue("ItemCount", typeof(int));
                for (int i = 0; i < itemCount; i++)
                {
                    base.Add((TValue)info.GetValue(String.Format("ItemValue{0}", i), typeof(TValue)));
                }
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            lock (_objectLock)
            {
                info.AddValue("ItemCount", base.Count);
                int i = 0;
                foreach (TValue obj in this)
                {
                    // Each entry is stored with TValue as its declared type, which is the type the
                    // serialization constructor asks for when it reads the entry back.
                    info.AddValue(String.Format("ItemValue{0}", i), obj, typeof(TValue));
                    i++;
                }
            }
        }
    }
}
