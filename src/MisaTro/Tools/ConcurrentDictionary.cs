/*
 * Wraps a standard generic dictionary so that each read and write takes one shared lock, and adds
 * replace-and-report and fetch-and-remove operations. The members hide the base ones with new, so
 * the lock applies only when callers hold a ConcurrentDictionary reference. Custom serialization
 * writes a count plus numbered key and value entries. Deserialization reads them into a temporary
 * array and adds them only once the whole object graph is complete.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MisaTro.Tools
{
	[Serializable]
	public class ConcurrentDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializable, IDeserializationCallback
	{
		/// <summary>
		/// Holds the entries read by the deserialization constructor until OnDeserialization adds
		/// them; it is not serialized itself.
		/// </summary>
		[NonSerialized]
		private KeyValuePair<TKey, TValue>[] tempKeyValuePairs;
		private object _objectLock = new object();
		
		public ConcurrentDictionary() : base() {}
		public ConcurrentDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary) {}
		public ConcurrentDictionary(IEqualityComparer<TKey> comparer) : base(comparer) {}
		public ConcurrentDictionary(int capacity) : base(capacity) {}
		public ConcurrentDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer) : base(dictionary, comparer) {}
		public ConcurrentDictionary(int capacity, IEqualityComparer<TKey> comparer) : base(capacity, comparer) {}
		
		/// <summary>
		/// Reads ItemCount, then ItemKey0/ItemValue0 up to ItemKey{n-1}/ItemValue{n-1}, the layout
		/// GetObjectData writes; for a count of 2 it reads four entries.
		/// </summary>
		public ConcurrentDictionary(SerializationInfo info, StreamingContext context)
		{
			lock(_objectLock)
			{
				int itemCount = (int)info.GetValue("ItemCount", typeof(int));
				tempKeyValuePairs = new KeyValuePair<TKey, TValue>[itemCount];
				
				for (int i = 0; i < itemCount; ++i)
				{
					tempKeyValuePairs[i] = new KeyValuePair<TKey, TValue>((TKey)info.GetValue(String.Format("ItemKey{0}", i), typeof(TKey)),
					                                                      
					                                                      (TValue)info.GetValue(String.Format("ItemValue{0}", i), typeof(TValue)));
				}
			}
		}
		
		/// <summary>
		/// Adding is deferred to this point because keys may not yet be fully deserialized, and so
		/// their hash codes are not reliable, while the constructor runs.
		/// </summary>
		void IDeserializationCallback.OnDeserialization(Object sender)
		{
			if (tempKeyValuePairs != null)
			{
				for (int i = 0; i < tempKeyValuePairs.Length; ++i)
				{
					this.Add(tempKeyValuePairs[i].Key, tempKeyValuePairs[i].Value);
				}
			}
		}
		
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			lock(_objectLock)
			{
				// Every key and value is written with its declared type, so the constructor can
				// read it back as the same type.
				info.AddValue("ItemCount", this.Count);
				int itemIdx = 0;
				
				foreach (KeyValuePair<TKey, TValue> kvp in this)
				{
					info.AddValue(String.Format("ItemKey{0}", itemIdx), kvp.Key, typeof(TKey));
					info.AddValue(String.Format("ItemValue{0}", itemIdx), kvp.Value, typeof(TValue));
					itemIdx++;
				}
			}
		}
		
		public new void Add(TKey key, TValue value1)
		{
			lock(_objectLock)
			{
				base.Add(key, value1);
			}
		}
		
		/// <summary>
		/// Returns true when the key was new and false when an existing value was replaced. Both
		/// steps happen under one lock, so no other thread sees the key missing in between.
		/// </summary>
		public bool AddOrReplace(TKey key, TValue value1)
		{
			bool added = true;
			lock(_objectLock)
			{
				if (base.ContainsKey(key))
				{
					added = false;
					base.Remove(key);
				}
				base.Add(key, value1);
			}
			
			return added;
		}
		
		public new void Clear()
		{
			lock(_objectLock)
			{
				base.Clear();
			}
		}
		
		public new bool ContainsKey(TKey key)
		{
			lock(_objectLock)
			{
				return base.ContainsKey(key);
			}
		}
		
		public new bool ContainsValue(TValue value1)
		{
			lock(_objectLock)
			{
				return base.ContainsValue(value1);
			}
		}
		
		public new virtual bool Equals(object obj)
		{
			lock(_objectLock)
			{
				return base.Equals(obj);
			}
		}
		
		public new IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			lock(_objectLock)
			{
				return (IEnumerator<KeyValuePair<TKey, TValue>>)base.GetEnumerator();
			}
		}
		
		public new bool Remove(TKey key)
		{
			lock(_objectLock)
			{
				return base.Remove(key);
			}
		}
		
		/// <summary>
		/// Returns default(TValue) when the key is absent, so a stored default value cannot be told
		/// apart from a miss.
		/// </summary>
		public TValue GetRemove(TKey key)
		{
			lock(_objectLock)
			{
				TValue item;
				if (!base.TryGetValue(key, out item)) return default(TValue);
				base.Remove(key);
				return item;
			}
		}
		
		public new bool TryGetValue(TKey key, out TValue value1)
		{
			lock(_objectLock)
			{
				return base.TryGetValue(key, out value1);
			}
		}
		
		public new IEqualityComparer<TKey> Comparer
		{
			get
			{
				lock(_objectLock)
				{
					return base.Comparer;
				}
			}
		}
		public new int Count
		{
			get
			{
				lock(_objectLock)
				{
					return base.Count;
				}
			}
		}
		public new TValue this[TKey key]
		{
			get
			{
				lock(_objectLock)
				{
					return base[key];
				}
			}
			set
			{
				lock(_objectLock)
				{
					base[key] = value;
				}
			}
		}
		public new ICollection<TKey> Keys
		{
			get
			{
				lock(_objectLock)
				{
					return base.Keys;
				}
			}
		}
		public new ICollection<TValue> Values
		{
			get
			{
				lock(_objectLock)
				{
					return base.Values;
				}
			}
		}
	}
}
