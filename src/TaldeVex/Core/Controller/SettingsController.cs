/*
 * Loads the player's settings once from storage at Initialize and keeps them in memory.
 * GetSettings returns that cached object, and SetSettings replaces it and stores it at once. An
 * entry that can't be read is removed. An unreadable entry, a missing one or one that isn't a
 * Settings all fall back to fresh defaults.
 */
using System;
using TaldeVex.Domain.Model;
using MisaTro.Services;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// The player's settings (sound, vibration, wake-up), kept in storage.
    /// </summary>
    public class SettingsController : IBaseController
    {
        private const string SETTINGS_STORAGE_KEY = "SettingsController.settings";

        private StorageController storageController;
        private Settings settings;

        public void Initialize()
        {
            storageController = ControllerRepository.GetStorageControllerInstance();
            try
            {
                // The "as" cast yields null for a stored object that is not a Settings, which then
                // gets the defaults below.
                settings = storageController.GetValue(SETTINGS_STORAGE_KEY) as Settings;
            }
            catch (ApplicationException)
            {
                storageController.RemoveValue(SETTINGS_STORAGE_KEY);
            }
            if (settings == null)
            {
                settings = new Settings();
            }
        }

        public Settings GetSettings()
        {
            return settings;
        }

        public void SetSettings(Settings newSettings)
        {
            settings = newSettings;
            storageController.SetValue(SETTINGS_STORAGE_KEY, newSettings);
        }
    }
}
