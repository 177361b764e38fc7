/*
 * Pool that creates objects up front through a helper, hands them out with Grab, takes them back
 * with Free and passes every object to the helper for destruction on Dispose. Objects move between
 * a free list and a used list, and Grab grows the pool when no free object is left.
 */
using System;
using System.Collections.Generic;

namespace JaldaTor.Helpers {
	
	/// <summary>
	/// This class is used to manage a pool of certain objects.
	/// </summary>
	public class ObjectPool<T> : IDisposable  {
		
		IObjectPoolHelper<T> _helper;
		List<T> _freeObjects;
		List<T> _usedObjects;
		
		public ObjectPool(IObjectPoolHelper<T> helper, int capacity)
		{
			
			this._helper = helper;
			
			this._freeObjects = new List<T>(capacity);
			this._usedObjects = new List<T>(capacity);
			
			for (int i = 0; i < capacity; i++)
			{
				// Makes capacity helper calls, so a capacity of 0 creates nothing until the first
				// Grab.
				this._freeObjects.Add(this._helper.CreateNewObjectForPool());
			}
		}
		
		public void Dispose()
		{
			List<T> _allObjects = new List<T>();
			
			foreach (T t in this._usedObjects)
			{
				_allObjects.Add(t);
			}
			
			foreach (T t in this._freeObjects)
			{
				_allObjects.Add(t);
			}
			
			this._helper.DestroyObjectsFromPool(_allObjects);
			// After Dispose the lists are null, so any later Grab or Free throws
			// NullReferenceException.
			this._usedObjects = null;
			this._freeObjects = null;
			this._helper = null;
		}
		
		/// <summary>
		/// Frees the specified object.
		/// </summary>
		/// <param name="obj">The object to free.</param>
		/// <returns>A boolean specifying if the object was freed successfully.</returns>
		public bool Free(T obj)
		{
			// Only objects currently handed out are accepted; freeing twice, or freeing an object
			// from elsewhere, returns false.
			if (!this._usedObjects.Remove(obj))
			{
				return false;
			}
			
			this._freeObjects.Add(obj);
			
			return true;
		}
		
		/// <summary>
		/// Takes an object from the pool.
		/// </summary>
		/// <returns>The grabbed object.</returns>
		public KeyValuePair<T,bool> Grab()
		{
			if (this._freeObjects.Count > 0)
			{
				T obj = this._freeObjects[0];
				this._freeObjects.RemoveAt(0);
				this._usedObjects.Add(obj);
				// The bool is false for a reused object and true when the helper had to create a
				// new one.
				return new KeyValuePair<T,bool>(obj, false);
			}
			
			T _newObject = this._helper.CreateNewObjectForPool();
			this._usedObjects.Add(_newObject);
			
			return new KeyValuePair<T,bool>(_newObject, true);
		}
	}
}
