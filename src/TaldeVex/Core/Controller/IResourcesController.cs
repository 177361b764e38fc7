/*
 * Looks up resource assets by key and converts URI strings into resource names.
 */
using MisaTro.Model;

namespace TaldeVex.Core.Controller {
	public interface IResourcesController : IBaseController {
		
		Asset GetResourceAsset (string key, bool tryLoadFromNonPreLoad = true);
		string ConvertUriStringToResourceName(string uriString);
	}

}
