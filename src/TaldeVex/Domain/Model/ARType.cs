/*
 * Serializable augmented-reality engine kind, with an unknown fallback.
 */
using System;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public enum ARType
	{
					VUPHORIA ,
					UNKNOWN
	}

}
