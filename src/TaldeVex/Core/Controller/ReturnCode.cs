/*
 * General operation outcome: success, an IO exception, or another failure.
 */
namespace TaldeVex.Core.Controller {
	public enum ReturnCode {
		SUCCESS,
		IO_EXCEPTION,
		FAILURE
	}
}
