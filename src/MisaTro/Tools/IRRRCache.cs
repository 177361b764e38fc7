using System.Collections.Generic;
using UnityEngine;

namespace MisaTro.Tools
{
	public interface IRRRCache<K, V>
	{
		//methods similar to .NET 2.0 Dictionary
		bool Contains(K key);
		bool IsEmpty{get;}
		int Size{get;}
		int GetRetainCountForItem(K key);

		//RRR(Retain_Release_Remove) cache methods
		V Retain(K key);
		bool TryRetain(K key, out V value);
		bool Release(K key);

		void GetArray(out V[] itemValue);
    }
}
