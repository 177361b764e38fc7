/*
 * Keeps values of type T under string keys and switches them on or off from an array of option
 * strings. Check marks each reference active when its key appears in the array and stores that
 * position as its order. It then calls the group callback with whether any options were given,
 * then each reference's own callback, and finally sorts the list by order. Keys must be unique,
 * since the dictionary rejects a repeated key.
 */
using System;
using System.Collections.Generic;

namespace Elvator.UI.Menu
{

	public class KeyReference<T> : IComparable {

		public delegate void ActivateAction(bool value);

		public bool active;
		public T refrerences;
		public string key;
		public int order;

		protected ActivateAction activateFunction;

		public KeyReference(string k, T tReference)
		{
			key = k;
			refrerences = tReference;
		}

		public void SetActivateFunction(ActivateAction function)
		{
			activateFunction = function;
		}

		public void CheckIfPresent(string[] array)
		{
			active = false;
			try
			{
				// Gives the key's position in the array, or -1 when it is absent; a null array
				// makes FindIndex throw, which also ends as -1.
				order = Array.FindIndex(array, item => item == key );
			}
			catch (ArgumentNullException)
			{
				order = -1;
			}
			if(order != -1)
			{
				active = true;
			}
		}

		public T GetReferences()
		{
			return refrerences;
		}

		public virtual void Activate()
		{
			if (activateFunction != null)
			{
				activateFunction(active);
			}
		}

		public virtual string ToString()
		{
			return refrerences.ToString();
		}

		/// <summary>
		/// Orders by position in the last checked array, so absent keys (order -1) sort first; for
		/// options {"b","a"}, "b" (order 0) comes before "a" (order 1).
		/// </summary>
		public int CompareTo(object obj) {
			if (obj == null) return 1;
		   
			KeyReference<T> otherElement = obj as KeyReference<T>;
			if (otherElement != null)
				return order.CompareTo(otherElement.order);
			else
				throw new ArgumentException("Object is not a ButtonKeyReference");
		}

	}

	public class GrouKeyReference<T> {

		public delegate void ActivateAction(bool value);

		public bool enabled;

		protected ActivateAction activateFunction;

		public List<KeyReference<T>> tRefrenceList = new List<KeyReference<T>>();
		public Dictionary<string, KeyReference<T> > dictionary = new Dictionary<string, KeyReference<T> >();

		public GrouKeyReference()
		{
		}

		public KeyReference<T> Add(string key, T references)
		{
			KeyReference<T> buutonKeyReference = new KeyReference<T>(key,references);
			tRefrenceList.Add(buutonKeyReference);
			dictionary.Add(key,buutonKeyReference);
			return buutonKeyReference;
		}

		public void SetGroupActivateFunction(ActivateAction function)
		{
			activateFunction = function;
		}

		public virtual void Activate(bool value)
		{
			if (activateFunction != null)
			{
				activateFunction(value);
			}
		}

		public void Check(string[] options)
		{
			enabled = false;
			// With null or empty options no reference is rechecked, so each one keeps the active
			// flag and order from its previous check.
			if (options != null && options.Length > 0)
			{
				for(int i = 0 ; i < tRefrenceList.Count; i++)
				{
					tRefrenceList[i].CheckIfPresent(options);
				}
				enabled = true;
			}
			Activate(enabled);

			foreach(KeyReference<T> obj in tRefrenceList)
			{
				obj.Activate();
			}

			tRefrenceList.Sort();
		}

		public KeyReference<T> GetElement(string key)
		{
			return dictionary[key];
		}
	}
}
