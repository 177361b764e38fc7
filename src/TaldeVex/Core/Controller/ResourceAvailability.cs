/*
 * Resource lookup outcomes with fixed values; the unsupported-type value stands apart at 99.
 */
namespace TaldeVex.Core.Controller {
	public enum ResourceAvailability {
		AVAILABLE = 0,
		NO_INTERNET_ACCESS = 1,
		RESOURCE_NOT_FOUND = 2,
		UNSUPPORTED_RESOURCE_TYPE = 99
	}
}
