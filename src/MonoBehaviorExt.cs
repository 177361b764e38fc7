/*
 * Runs a coroutine and keeps either its first yielded value of exactly type T or any exception it
 * throws, for reading through Value.
 */
using UnityEngine;
using System.Collections;

public static class MonoBehaviorExt 
{
		public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour obj, IEnumerator coroutine) 
		{
				Coroutine<T> coroutineObj = new Coroutine<T>();
				coroutineObj.coroutine = obj.StartCoroutine(coroutineObj.InternalRoutine(coroutine));

				return coroutineObj;
		}
}

public class Coroutine<T>
{
	private T returnVal;
	private System.Exception e;
	public Coroutine coroutine;

	public T Value
	{
		get
		{
			if(e != null) throw e;

			return returnVal;
		}
	}

	public IEnumerator InternalRoutine(IEnumerator coroutine)
	{
		while(true)
		{
			try
			{
				// Stepping manually lets exceptions be caught, since C# forbids yield inside a try
				// block that has a catch.
				if(!coroutine.MoveNext()) break;
			}
			catch(System.Exception e)
			{
				this.e = e;
				break;
			}

			object yielded = coroutine.Current;
			// The match is on exact type only: with T as bool, null is passed on to Unity, while
			// true is stored and ends the run.
			if (yielded != null && yielded.GetType() == typeof(T)) {
				returnVal = (T)yielded;
				yield break;
			} else {
				yield return coroutine.Current;
			}
		}
	}
}
