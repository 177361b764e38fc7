/*
 * Serializable key-to-value map kept as two parallel lists, so the inspector (and a prefab) can
 * fill it; getMap returns the value stored beside the key, or the default when the key is absent.
 */
using System;
using System.Collections.Generic;

namespace JaldaTor.Helpers {
	[Serializable]
	public class Map<K, V> {
		public List<K> keys = new List<K>();
		public List<V> values = new List<V>();

		public Map() {
		}

		public V getMap(K key) {
			int index = keys.IndexOf(key);
			return ( index < 0 || index >= values.Count ) ? default(V) : values[index];
		}
	}
}
