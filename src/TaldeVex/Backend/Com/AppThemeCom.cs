using TaldeVex.Core.Controller;
using MisaTro.Services;
using Elvator.Services;

namespace TaldeVex.Backend.Com
{
	public class AppThemeCom : BaseCom {

		public AppThemeCom () {
		}
		
		public override void Initialize() {
			Debug.LogDebug ("Initializing AppTheme COM");
		}
		
		/**
		* Sets the current app theme to the new one in preferences as well as to the next launch environment.
		* 
		* @param themeId the id of the theme set
		* @param type the download type of the theme
		*/
		public void SetAppTheme(string themeId, ElvatorNotification.AppThemeChangedDownloadType type) {
			AppThemeController controller = ControllerRepository.GetAppThemeControllerInstance ();
			controller.SetAppTheme (themeId, type);
		}
	
		/**
		* Gets the current app theme which may or may not be default, returned values map to themePackageIndex 
		* 
		* @return the currentAppThemeId
		*/
		public string GetAppTheme() {
			AppThemeController controller = ControllerRepository.GetAppThemeControllerInstance ();
			return controller.GetAppTheme ();
		}

		public bool IsMultiThemingSupported() {
			AppThemeController controller = ControllerRepository.GetAppThemeControllerInstance ();
            return controller.IsMultiThemingSupported();
		}


		public bool ShowAboutMenu() {
			AppThemeController controller = ControllerRepository.GetAppThemeControllerInstance ();
			return controller.ShowAboutMenu();
		}
		
		public bool ShowLocateMenu() {
			AppThemeController controller = ControllerRepository.GetAppThemeControllerInstance ();
			return controller.ShowLocateMenu();
		}
	}
}
