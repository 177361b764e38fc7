/*
 * Reads app settings from two sources. The *Enabled properties look up booleans in config under
 * fixed keys. The *On properties, GetSettings and SetSettings go through the settings controller
 * instead. Both controllers are fetched in Initialize, so every member depends on it having run.
 */
using MisaTro.Services;

using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

namespace TaldeVex.Backend.Com
{
    public class SettingsCom : BaseCom
    {
        //
        //    Private members
        private const string SETTINGS_SOUND_ENABLED_KEY  = "Settings.SoundEnabled";
        private const string SETTINGS_VIBRATE_ENABLED_KEY  = "Settings.VibrateEnabled";
        private const string SETTINGS_APPWAKEUP_ENABLED_KEY = "Settings.AppWakeupEnabled";

        private ConfigController configController = null;
        private SettingsController settingsController = null;        
        
        public SettingsCom() : base()
        {   
        }

        public override void Initialize()
        {
            MisaTro.Services.Debug.LogDebug(this, "Initializing Settings COM");
            this.configController = ControllerRepository.GetConfigControllerInstance();
            this.settingsController = ControllerRepository.GetSettingsControllerInstance();
        }

        public Settings GetSettings()
        {
            return this.settingsController.GetSettings();
        }

        public void SetSettings(Settings settings)
        {
            // Passes the object straight to the settings controller; this class keeps no copy.
            this.settingsController.SetSettings(settings);

        }

        public bool SoundEnabled {
            get {
                return this.configController.GetConfigValueBoolean(SETTINGS_SOUND_ENABLED_KEY);
            }
        }

        public bool VibrateEnabled {
            get {
                return this.configController.GetConfigValueBoolean(SETTINGS_VIBRATE_ENABLED_KEY);
            }
        }

        public bool AppWakeupEnabled {
            get {
                return this.configController.GetConfigValueBoolean(SETTINGS_APPWAKEUP_ENABLED_KEY);
            }
        }

        public bool SoundOn {
            get {
                // Each read calls GetSettings again and nothing is cached here, so reading all
                // three flags fetches the settings three times.
                return this.GetSettings().SoundOn;
            }
        }

        public bool VibrateOn {
            get {
                return this.GetSettings().VibrateOn;
            }
        }

        public bool AppWakeupOn {
            get {
                return this.GetSettings().AppWakeupOn;
            }
        }
    }
}
