/*
 * Root controller contract: every controller exposes a single Initialize call.
 */
namespace TaldeVex.Core.Controller {
	public interface IBaseController {
		void Initialize ();
	}

}
