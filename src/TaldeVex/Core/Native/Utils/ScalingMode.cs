/*
 * How content is scaled: not at all, fitted to keep its aspect, or filled.
 */
namespace TaldeVex.Core.Native.Utils
{
	public enum ScalingMode {
		None, AspectFit, Fill
	}
}
