/*
 * Device queries a controller must answer: screen dimensions, client type, unique id, model and
 * locale.
 */
namespace TaldeVex.Core.Controller {
	public interface IDeviceController : IBaseController {
		int GetScreenWidth();
		int GetScreenHeight ();
		string GetClientType ();
		string GetUniqueDeviceId ();
		
		string GetDeviceModel ();
		string GetDeviceLocale ();
		string GetLocaleFromDevice();

	}
}
