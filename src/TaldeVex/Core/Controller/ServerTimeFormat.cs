/*
 * Server time formats: client time, the old offset-based form, or the current offset.
 */
namespace TaldeVex.Core.Controller {
	public enum ServerTimeFormat {
		CLIENT,
		OLD_OFFSET_BASED,
		WITH_CURRENT_OFFSET
	}
}
