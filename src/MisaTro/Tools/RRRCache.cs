/*
 * Reference-counted cache: the first Retain of a key builds its value through the supplied load
 * function, and each later Retain only raises that key's count. Each Release lowers the count, and
 * the release that would take it below one passes the value to the unload function and drops the
 * key. The memory and retainCount maps always hold the same keys, and every method except IsEmpty
 * and Size reads or changes them under the single lockObj. TryRetain wraps Retain so that a failed
 * load becomes a logged warning and a false result.
 */
using System.Collections.Generic;
using System;

namespace MisaTro.Tools
{
    public class RRRCache<K, V> : IRRRCache<K, V>
    {
        private Func<K, V> loadFunction;
        private Action<V> unloadFunction;
        private object lockObj = new object();
        /// <summary>
        /// Holds the loaded value for each key that has at least one retain outstanding.
        /// </summary>
        private ConcurrentDictionary<K, V> memory = new ConcurrentDictionary<K, V>();
        /// <summary>
        /// Number of retains not yet matched by a Release, and never below one while the key is
        /// present.
        /// </summary>
        private ConcurrentDictionary<K, int> retainCount = new ConcurrentDictionary<K, int>();

        public RRRCache(Func<K, V> loadFunction, Action<V> unloadFunction)
        {
            if (loadFunction == null)
            {
                throw new ArgumentNullException();
            }
            if (unloadFunction == null)
            {
                throw new ArgumentNullException();
            }
            this.loadFunction = loadFunction;
            this.unloadFunction = unloadFunction;
        }

        public bool IsEmpty
        {
            get { return memory.Count == 0; }
        }

        public int Size
        {
            get { return memory.Count; }
        }

        public bool Contains(K key)
        {
            lock (lockObj)
            {
                return memory.ContainsKey(key);
            }
        }

        public int GetRetainCountForItem(K key)
        {
            lock (lockObj)
            {
                if (retainCount.ContainsKey(key))
                {
                    return retainCount[key];
                }
                return 0;
            }
        }

        public void GetArray(out V[] itemValues)
        {
            lock (lockObj)
            {
                // The array is sized while the lock is held, so the count cannot change between
                // sizing and filling; order follows memory.Keys.
                itemValues = new V[memory.Count];
                int i = 0;
                foreach (K key in memory.Keys)
                {
                    itemValues[i] = memory[key];
                    i++;
                }
            }
        }

        public V Retain(K key)
        {
            lock (lockObj)
            {
                V value = default (V);
                if (memory.TryGetValue(key, out value))
                {
                    // A key already in memory also has a count, so this only raises it, for
                    // example from 1 to 2.
                    retainCount[key]++;
                    return value;
                }
                value = loadFunction(key);
                // A default result is treated as a failed load: null for reference types, and 0 or
                // false for value types, so such values can never be cached.
                if (EqualityComparer<V>.Default.Equals(value, default(V))) {
                    throw new InvalidOperationException("Retain: failed, loadFunction returned default value for key = " + key);
                }
                memory.Add(key, value);
                // If the count cannot be recorded, the value is taken back out of memory so the
                // two maps keep the same keys; the value is not unloaded here.
                try {
                    retainCount.Add(key, 1);
                } catch {
                    memory.Remove(key);
                    throw;
                }
                return value;
            }
        }

        public bool TryRetain(K key, out V value)
        {
            value = default(V);
            try
            {
                value = Retain(key);
            }
            catch (Exception ex)
            {
                MisaTro.Services.Debug.LogWarning("Retain: failed with exception = \n" + ex, MisaTro.Services.Debug.LogTag.Untagged);
                return false;
            }
            return true;
        }

        public bool Release(K key)
        {
            lock (lockObj)
            {
                // A key that was never retained, or has already been fully released, is reported
                // with false rather than an exception.
                if (!retainCount.ContainsKey(key))
                {
                    return false;
                }
                // After two Retains the first Release lowers the count to 1, and the second
                // unloads the value and removes both entries.
                if (retainCount[key] <= 1)
                {
                    unloadFunction(memory[key]);
                    memory.Remove(key);
                    retainCount.Remove(key);
                }
                else
                {
                    retainCount[key]--;
                }
                return true;
            }
        }
    }
}
