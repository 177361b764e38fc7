/*
 * Saves the chosen theme id in persistence and announces the change, reads the saved id back with
 * a default, and passes theme and menu flags through from configuration. SetAppTheme stores the id
 * before posting AppThemeChanged, so observers that call GetAppTheme see the new id.
 */
using Elvator.Services;
using MisaTro.Services;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// The app theme the player picked, kept for the next launch, and the menu options the
    /// configuration allows.
    /// </summary>
    public class AppThemeController : IBaseController
    {
        private const string THEME_KEY = "AppThemeController.ThemeId";
        private const string DEFAULT_THEME = "0";

        public AppThemeController()
        {
        }

        public void Initialize()
        {
            Debug.LogInfo(this, "Initializing");
        }

        public void SetAppTheme(string themeId, ElvatorNotification.AppThemeChangedDownloadType downloadType)
        {
            ControllerRepository.GetPersistanceControllerInstance().SetValue(THEME_KEY, themeId);
            // The notification carries both the raw id and an AppTheme built from it, plus how the
            // theme's download was requested.
            NotificationCenter.PostNotification(new ElvatorNotification.AppThemeChanged { sender = this, themeId = themeId, theme = new AppTheme(themeId), downloadType = downloadType });
        }

        public string GetAppTheme()
        {
            // A missing or non-string stored value gives theme "0".
            return ControllerRepository.GetPersistanceControllerInstance().GetValue(THEME_KEY) as string ?? DEFAULT_THEME;
        }

        public bool IsMultiThemingSupported()
        {
            return ControllerRepository.GetConfigControllerInstance().IsThemeSelectRequired;
        }

        public bool ShowAboutMenu()
        {
            return ControllerRepository.GetConfigControllerInstance().ShowAboutMenu;
        }

        public bool ShowLocateMenu()
        {
            return ControllerRepository.GetConfigControllerInstance().ShowLocateMenu;
        }
    }
}
