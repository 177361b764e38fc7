/*
 * Creates objects for a pool and destroys a batch of them.
 */
using System.Collections.Generic;

namespace JaldaTor.Helpers
{
	public interface IObjectPoolHelper<T>
	{
		T CreateNewObjectForPool();
		void DestroyObjectsFromPool(List<T> objectsToDestroy);
    }
}
