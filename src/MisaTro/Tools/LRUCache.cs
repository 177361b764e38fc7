/*
 * Keeps a bounded set of cache keys in recency order and leaves the actual storage to four
 * caller-supplied delegates. One delegate maps a cache key to a storage key, and the others save,
 * load and remove items by that key. lruList holds cache keys oldest first, and keyStoreMap maps
 * each one to its storage key. Put evicts from the front when the cache is full, and Get moves the
 * key it reads to the end. Every public operation except IsEmpty and the size properties runs
 * under one lock.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MisaTro.Services;

namespace MisaTro.Tools
{
	[Serializable]
	public class LRUCache<CacheKey, ItemKey, ItemValue> : ISerializable
	{
		/// <summary>
		/// Ordered oldest to newest; index 0 is the next key to evict.
		/// </summary>
		private SerializableList<CacheKey> lruList;
		private ConcurrentDictionary<CacheKey, ItemKey> keyStoreMap = new ConcurrentDictionary<CacheKey, ItemKey>();
		[NonSerialized]
		private int maxSize = 50;
		
		//Public delegates for the caller, these functions must be set by the caller to handle the for the required actions
		//when an LRU happens
		[NonSerialized] private GetKeyFunction _GetKeyFunction;
		[NonSerialized] private SaveItemFunction _SaveItemFunction;
		[NonSerialized] private LoadItemFunction _LoadItemFunction;
		[NonSerialized] private RemoveItemFunction _RemoveItemFunction;
		
		[NonSerialized]
		private object _objectLock = new object();

		public LRUCache(int maxSize)
		{
			this.maxSize = maxSize;
			this.lruList = new SerializableList<CacheKey>(maxSize);
		}
		
		public LRUCache(GetKeyFunction _GetKeyFunction, SaveItemFunction _SaveItemFunction, LoadItemFunction _LoadItemFunction, RemoveItemFunction _RemoveItemFunction, int maxSize)
		{
			this.SetDelegates(_GetKeyFunction, _SaveItemFunction, _LoadItemFunction, _RemoveItemFunction);
			this.maxSize = maxSize;
			this.lruList = new SerializableList<CacheKey>(maxSize);
		}
		
		/// <summary>
		/// Only the list and map are restored. maxSize falls back to its initial 50 and the
		/// delegates are null, so SetDelegates must be called before Put, Get, Remove or Clear.
		/// </summary>
		public LRUCache(SerializationInfo info, StreamingContext context)
		{
			lock(_objectLock)
			{
				this.lruList = (SerializableList<CacheKey>)info.GetValue("lruList", typeof(SerializableList<CacheKey>));
				this.keyStoreMap = (ConcurrentDictionary<CacheKey, ItemKey>)info.GetValue("keyStoreMap", typeof(ConcurrentDictionary<CacheKey, ItemKey>));
			}
		}
		
		public void SetDelegates(GetKeyFunction _GetKeyFunction, SaveItemFunction _SaveItemFunction, LoadItemFunction _LoadItemFunction, RemoveItemFunction _RemoveItemFunction)
		{
			this._GetKeyFunction = _GetKeyFunction;
			this._SaveItemFunction = _SaveItemFunction;
			this._LoadItemFunction = _LoadItemFunction;
			this._RemoveItemFunction = _RemoveItemFunction;
		}
		
		public int CacheSize
		{
			get
			{
				return lruList.Count;
			}	
		}
		
		public int MaxSize
		{
			get
			{
				return maxSize;
			}
		}

		/// <summary>
		/// Loads every stored item through Get, so each read also moves its key to the newest end,
		/// leaving recency in the map's enumeration order.
		/// </summary>
		public void GetArray(out ItemValue [] itemValues){
			lock(_objectLock)
			{
				itemValues = new ItemValue[keyStoreMap.Count];
				int i =0;
				foreach (CacheKey key in keyStoreMap.Keys) {
					itemValues[i] = Get(key);
					i++;
				}
			}
		}
		public void Put(CacheKey cacheKey, ItemValue itemValue)
		{
			Debug.LogDebug(this, "Adding the item with the key [" +  cacheKey + "] and value[" + itemValue + "] into a new cache");
			
			lock(_objectLock)
			{
				//check LRU cache
				while((lruList.Count + 1) > maxSize)
				{
					// Evicts from the front until one slot is free: with maxSize 3 and a list of
					// a, b, c, putting d removes a and leaves b, c, d.
					CacheKey lastCacheKey = lruList[0];
					ItemKey itemKey;
					if(keyStoreMap.TryGetValue(lastCacheKey, out itemKey))
					{
						keyStoreMap.Remove(lastCacheKey);	
						this._RemoveItemFunction(itemKey);
					}
					
					lruList.RemoveAt(0);
				}
				
				// The item is saved through the delegates before the key is recorded, so a
				// throwing delegate leaves the map and list without the new key.
				ItemKey key = _GetKeyFunction(cacheKey);
				_SaveItemFunction(key, itemValue);
				
				keyStoreMap.AddOrReplace(cacheKey, key);
				lruList.Remove(cacheKey);
				lruList.Add(cacheKey);	
			}
		}
		
		public ItemValue Get(CacheKey cacheKey)
		{
			lock(_objectLock)
			{
				if(!lruList.Contains(cacheKey))
					return default(ItemValue);
				
				ItemKey key;
				if(keyStoreMap.TryGetValue(cacheKey, out key))
				{
					ItemValue t = _LoadItemFunction(key);

					// Removing and then adding moves the key to the newest end, so it is evicted
					// last.
					lruList.Remove(cacheKey);
					lruList.Add(cacheKey);	
					
					return t;
				}
				
				// This is reached only when the list holds a key the map lacks; the stale entry is
				// dropped and default is returned.
				lruList.Remove(cacheKey);
			}
			
			return default(ItemValue);
		}

		/// <summary>
		/// Gets the item of the first key that contains the given sub string.
		/// </summary>
		/// <returns>The item form sub string in key.</returns>
		/// <param name="cacheKey">Cache key.</param>
		public ItemValue GetItemFormSubStringInKey(CacheKey cacheKey)
		{
			// Treats both keys as strings via as, so CacheKey must be string. Returns the first
			// stored key that contains the argument, in dictionary enumeration order, which is
			// unspecified.
			lock(_objectLock)
			{
				foreach (KeyValuePair<CacheKey, ItemKey> keys in keyStoreMap)
				{
					CacheKey key = keys.Key;
					
					string keyInString = key as string;
					string cacheKeyInString = cacheKey as string;
					
					if(keyInString.Contains(cacheKeyInString))
					{
						ItemKey subKey;
						if(keyStoreMap.TryGetValue(key, out subKey))
						{
							ItemValue t = _LoadItemFunction(subKey);
							
							lruList.Remove(key);
							lruList.Add(key);	
							
							return t;
						}
						lruList.Remove(key);
						break;
					}
	        	}

			}

			return default(ItemValue);
		}


		
		public bool Remove(CacheKey cacheKey)
		{
			lock(_objectLock)
			{
				// Returns true whenever the key was in the list, even if no storage key was found
				// to remove.
				if(!lruList.Contains(cacheKey))
					return false;
				
				ItemKey key;
				if(keyStoreMap.TryGetValue(cacheKey, out key))
				{
					_RemoveItemFunction(key);
					keyStoreMap.Remove(cacheKey);
				}

                lruList.Remove(cacheKey);

			}
			
			return true;
		}
		
		public bool Contains(CacheKey cacheKey) {
			lock(_objectLock)
			{
				if(lruList.Contains(cacheKey))
					return true;
				return false;
			}
		}
		
		public void Clear()
		{
			lock(_objectLock)
			{
				foreach (KeyValuePair<CacheKey, ItemKey> kvp in keyStoreMap)
				{
					// Every stored item is removed through the delegate before both collections
					// are emptied.
					_RemoveItemFunction(kvp.Value);
				}
				
	            keyStoreMap.Clear();
	            lruList.Clear();
			}
		}

		public bool IsEmpty()
		{
			if (this.lruList == null || this.lruList.Count == 0)
				return (true);
			else
				return (false);
		}
		
		#region ISerializable Implementation
		
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			lock(_objectLock)
			{
				info.AddValue("lruList", this.lruList, typeof(SerializableList<CacheKey>));
				info.AddValue("keyStoreMap", this.keyStoreMap, typeof(ConcurrentDictionary<CacheKey, ItemKey>));
			}
		}
		#endregion
	
	public delegate ItemKey GetKeyFunction(CacheKey cacheKey);
	public delegate void SaveItemFunction(ItemKey itemKey, ItemValue itemValue);
	public delegate ItemValue LoadItemFunction(ItemKey itemKey);
	public delegate void RemoveItemFunction(ItemKey itemKey);
	}
}
