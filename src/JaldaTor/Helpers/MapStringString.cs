/*
 * Non-generic, Serializable string-to-string Map, used as data for UI actions.
 */
using System;

namespace JaldaTor.Helpers {
	[Serializable]
	public class MapStringString: Map<string, string> {
		public MapStringString(){

		}

	}
}
