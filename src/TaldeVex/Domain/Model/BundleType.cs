/*
 * How a content bundle is delivered: by link, as a zip archive or by streaming.
 */
using System;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public enum BundleType
	{
		LINK,
		ZIP,
		STREAMING
	}
}
