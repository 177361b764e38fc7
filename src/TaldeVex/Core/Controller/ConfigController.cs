/*
 * Loads the bundled base settings, overlays country and locale settings, then applies saved
 * customisation values, and exposes the result as typed properties. Initialize builds
 * configurationValues, merges the GetConfigForLocale overlay into it, fills the properties through
 * InitializeConfigValues, and then calls ReadAppCustomisedConfigFile. A campaign passed to
 * UpdateConfigFileFromAppCustomisationCampaign is written to a file and held in memory. Its values
 * reach configurationValues only when ReadAppCustomisedConfigFile runs again, which with
 * initialRead false also posts OnConfigValuesChanged. Every getter reads configurationValues, so
 * Initialize must run before any of them.
 */
#define LOG_INFO
#define LOG_DEBUG
#define LOG_WARNING

using System;
using UnityEngine;
using System.Collections.Generic;
using TaldeVex.Core.Controller;
using Elvator.Services;
using TaldeVex.Domain.Model;
using MisaTro.Model;
using MisaTro.Services;
using MisaTro.Utilities;
using MisaTro.Tools;
using Debug = MisaTro.Services.Debug;
using Range = TaldeVex.Domain.Model.Range;

namespace TaldeVex.Core.Controller
{
	/// <summary>
	/// A Controller responsible for loading application key/value
	/// configuration data and making it available to the Application.
	/// </summary>
	public class ConfigController : IBaseController
	{
		/// <summary>
		/// Resource name of the base settings file. The overlay files are named
		/// "&lt;code&gt;_config" by GetConfigForLocale.
		/// </summary>
		private const String STORAGE_KEY_CONFIG_FILE = "config";

		/// <summary>
		/// GetDeviceSize parses the values under these three keys with Range.TryParseRange and
		/// checks them in the order High, Mid, Low.
		/// </summary>
		private const String RESOLUTION_KEY_HIGH_RANGE = "ConfigController.HighResolutionRange";
		private const String RESOLUTION_KEY_MID_RANGE = "ConfigController.MidResolutionRange";
		private const String RESOLUTION_KEY_LOW_RANGE = "ConfigController.LowResolutionRange";
		private const String CONFIG_KEY_CLIENT_TYPE = "CoreController.ClientType";
		private const String CONFIG_KEY_CLIENT_VERSION = "CoreController.ClientVersion";
		private const String CONFIG_KEY_CODE_REVISION = "CoreController.CodeRevision";
		private const String CONFIG_KEY_CHANNEL_TRACKING_CODE = "CoreController.ChannelTrackingCode";
		private const String CONFIG_KEY_SITE_GROUP_KEY = "CoreController.SiteGroupKey";
		public const String CONFIG_KEY_DEBUG_MODE = "CoreController.DebugMode";
		private const String CONFIG_KEY_THEMED_ASSETS_NAME = "CoreController.ThemedAssets.Name";
		private const String CONFIG_KEY_COUPON_VERIFY = "CoreController.CouponVerifyMode";
		private const String CONFIG_KEY_USE_BRAND_ON_LISTENING = "CoreController.UseBrandOnListening";
		private const String CONFIG_KEY_ENABLE_AUDIO_LISTENING = "CoreController.EnableAudioListening";
		private const String CONFIG_KEY_USE_THEME_SELECTOR = "CoreController.UseThemeSelector";
		public const String CONFIG_KEY_SHOW_ABOUT_MENU = "CoreController.ShowAboutMenu";
		public const String CONFIG_KEY_SHOW_LOCATE_MENU = "CoreController.ShowLocateMenu";
		private const String CONFIG_KEY_BUILD_NAME = "CoreController.BuildName";
		public const String CONFIG_KEY_LANGUAGE = "CoreController.Language";
		public const String CONFIG_KEY_SUPPORTED_LANGUAGES = "CoreController.SupportedLanguages";
		public const String CONFIG_KEY_SYSTEM_LANGUAGE_NAME = "CoreController.SystemLanguageNames";
		public const String CONFIG_KEY_SHOW_MOVIES_BUTTON = "CoreController.ShowMoviesButton";
		private const String CONFIG_KEY_FEATURE_VERSION = "CoreController.FeatureVersion";
		public const String CONFIG_KEY_FEEDBACK_EMAIL = "CoreController.FeedbackEmail";
		private const String CONFIG_KEY_RESET_STORAGE = "CoreController.ResetStorage.OnStartUp";
		private const String CONFIG_KEY_ONBOARDING_FLOW = "Startup.OnboardingFlow";
		private const String CONFIG_KEY_LOADER_TYPE = "Startup.LoaderType";
		private const String CONFIG_KEY_ONBOARDING_REQUIRED = "Startup.OnboardingRequired";
		private const String CONFIG_KEY_DATE_OF_BIRTH_REQUIRED = "Startup.DateOfBirthRequired";
		private const String CONFIG_KEY_GENDER_REQUIRED = "Startup.GenderRequired";
		private const String CONFIG_KEY_AGE_RESTRICTIONS = "Startup.AgeRestrictions";
		private const String CONFIG_KEY_DYNAMIC_AGE_COLOR = "Startup.DynamicAgecolor";
		public const String CONFIG_KEY_SHOW_CREDITS = "Options.CreditsEnabled";
		public const String CONFIG_KEY_SHOW_T_AND_C = "Options.TsAndCsEnabled";
		public const String CONFIG_KEY_SHOW_FAQ = "Options.HelpEnabled";
		public const String CONFIG_KEY_SHOW_PRIVACY_POLICY = "Options.PrivacyPolicyEnabled";
		private const String CONFIG_KEY_GAME_GROUP_ID = "GameController.GameGroupId";
		private const String CONFIG_KEY_GAME_ENGINE_URL = "DataController.GameEngineUrl";
		private const String CONFIG_KEY_CONNECTION_PROTOCOL = "DataController.ConnectionProtocol";
		private const String CONFIG_KEY_MOVIES_URL = "DataController.Movies.URL";
		private const String CONFIG_KEY_LOCATION_SELECTION_ENABLED = "CityPicker.LocationSelection.Enabled";
		
		private const String CONFIG_KEY_ACCOUNT_ITEMS = "Settings.Account.Items";
		private const String CONFIG_KEY_APPLICATION_ITEMS = "Settings.Application.Items";
		private const String CONFIG_KEY_LINKACCOUNTS_ITEMS = "Settings.LinkAccounts.Items";
		private const String CONFIG_KEY_VUFORIA_LOCALDATASET_BLACKLIST_ITEMS = "Vuforia.LocalDatasetBlackList";
		public const String CONFIG_KEY_TAB_MENU_ITEMS = "Settings.TabMenu.Items";
		private const String CONFIG_KEY_CREDITS_IMAGE_URL = "Credits.ImageURL";
		private const String CONFIG_KEY_VUFORIA_ACCESS_KEY = "Vuforia.CloudReco.AccessKey";
		private const String CONFIG_KEY_VUFORIA_SECRET_KEY = "Vuforia.CloudReco.SecretKey";
		private const String CONFIG_KEY_NAVBAR_HEADER_TYPE = "NavBar.HeaderType";

		//Application Customisation
		private const String CONFIG_KEY_APP_CUSTOMISATION_VERSION = "CoreController.AppCustomisationVersion";
		/// <summary>
		/// Initialize reads this key and acts only on the exact values "CONFIG" and "PHONE".
		/// </summary>
		private const String CONFIG_KEY_LOCALE_RETREIVAL_MODE = "CoreController.Locale.RetrievalMode";
		private const String CONFIG_KEY_DEFAULT_LOCALE = "CoreController.Default.Locale";
		/// <summary>
		/// Saved under the storage directory as one "key=value" line per campaign setting, followed
		/// by a final version line.
		/// </summary>
		private const String APP_CUSTOMISATION_CAMPAING_CONFIG_FILE = "config_file_app_customisation.txt";

		public bool useBrandOnListening = false;
		public bool useThemeSelector = false;
		public bool genderRequired = false;
		/// <summary>
		/// The merged store that every getter reads. It is built in Initialize and later
		/// overwritten key by key with customisation values, so it is null until Initialize runs.
		/// </summary>
		private Dictionary<String, String> configurationValues;
		/// <summary>
		/// Customisation values from the latest campaign or from the saved file. While this is null
		/// or empty, ReadAppCustomisedConfigFile reloads it from disk.
		/// </summary>
		private ConcurrentDictionary<String, String> appCustomisationConfigValues;
		public bool enableAudioListening = true;
		public String languageName = String.Empty;
		public String supportedLanguages = String.Empty;
		public String systemLanguageNames = String.Empty;

		public long GameGroupId { get; private set; }
		public String ThemedAssetsName { get; private set; }
		public String ClientType { get; private set; }
		public String ClientVersion { get; private set; }
		public String CodeRevision { get; private set; }
		public String ChannelTrackingCode { get; private set; }
		public String SiteGroupKey { get; private set; }
		public int FeatureVersion { get; private set; }

		public String GameEngineUrl { get; private set; }
		public String ConnectionProtocol { get; private set; }
		public String FeedbackEmail { get; private set;}
		public String MoviesUrl { get; private set;}

		public String GameEngineFullPath { get { return ConnectionProtocol + GameEngineUrl; } }
		public bool ResetStorage { get; private set; }

		public OnboardingFlowConfiguration OnboardingFlow { get; private set; }
		public String LoaderType { get; private set; }

		public bool IsOnboardingRequired { get; private set; }
		public bool IsDateOfBirthRequired { get; private set; }
		public bool IsGenderRequired { get; private set; }
		public bool IsThemeSelectRequired { get; private set; }
		public bool ShowAboutMenu { get; private set; }
		public bool ShowLocateMenu { get; private set; }
		public bool ShowMoviesButton { get; private set; }
		public String AgeRestrictions { get; private set; }
		public bool DynamicAgeColors { get; private set; }
		public bool LocationSelectionEnabled { get; private set; }

		public bool CreditsEnabled { get; private set; }
		public bool FAQEnabled { get; private set; }
		public bool TAndCEnabled { get; private set; }
		public bool PrivacyPolicyEnabled { get; private set; }

		/// <summary>
		/// Read live from configurationValues, so it reflects the merged values. A missing key
		/// gives an empty string.
		/// </summary>
		public String LocaleRetrievalMode
		{
			get { return GetConfigValueText(CONFIG_KEY_LOCALE_RETREIVAL_MODE); }
		}

		public String DefaultLocale
		{
			get { return GetConfigValueText(CONFIG_KEY_DEFAULT_LOCALE); }
		}

		public String[] AccountItems { get; private set; }
		public String[] ApplicationItems { get; private set; }
		public String[] LinkAccountsItems { get; private set; }
		public String[] TabMenuItems { get; private set; }
		public String[] VuforiaLocalDatasetBlackList { get; private set; }
		public String NavBarHeaderType { get; private set; }
	
		public String CreditsURL { get; private set; }
		public String VuforiaAccessKey { get; private set; }
		public String VuforiaSecretKey { get; private set; }

		//Application Customisation
		private String appCustomisationVersion = String.Empty;

		#region IBaseController

		/*
		* Initialize function called when app initializes the ConfigController instance
		*/
		public void Initialize()
		{
			Debug.LogInfo (this, "Initializing");
			// Still need to use blocking call
			String configFileContents = ControllerRepository.GetResourcesControllerInstance().GetResourceAsset(STORAGE_KEY_CONFIG_FILE, true).AsString();
			Dictionary<String, String> configuration = DictionaryUtils.ReadDictionaryFile(configFileContents);
			Debug.LogInfo (this,"Config File = [" + STORAGE_KEY_CONFIG_FILE + "]");
			// Copied into a new dictionary, so later merges and overwrites don't change the parsed
			// result.
			configurationValues = new Dictionary<String, String>(configuration);

			String retrievalMode = LocaleRetrievalMode;
			String locale = null;

			// The comparison is exact and case-sensitive. Any other mode, including an empty one
			// from a missing key, leaves locale null and so applies no overlay.
			if (retrievalMode == "CONFIG")
			{
				locale = DefaultLocale;
			}
			else if (retrievalMode == "PHONE")
			{
				locale = ControllerRepository.GetDeviceControllerInstance().GetDeviceLocale();
			}
			else
			{
				locale = null;
			}

			Dictionary<String, String> configurationForLocale = this.GetConfigForLocale(locale);

			// The overlay is merged only when one was found, with the base dictionary passed first
			// and the overlay second.
			if (!DictionaryUtils.IsNullOrEmpty(configurationForLocale))
			{
				this.configurationValues = DictionaryUtils.MergeDictionaries(this.configurationValues, configurationForLocale);
			}

			// Fills the typed properties from the merged values. ReadAppCustomisedConfigFile fills
			// them again only when customisation values exist, because it returns early when the
			// saved file is absent.
			InitializeConfigValues();
			ReadAppCustomisedConfigFile(true) ;
		}
		
		/// <summary>
		/// Builds the overlay for a locale from two optional resources: "&lt;country&gt;_config",
		/// then "&lt;locale&gt;_config". Returns null for a null or empty locale.
		/// </summary>
		private Dictionary<String, String> GetConfigForLocale(String locale)
		{
			if (string.IsNullOrEmpty(locale))
			{
				return null;
			}

			// The country code is the last '_' segment. "en_GB" gives "GB", so the method looks up
			// "GB_config" and then "en_GB_config". A locale without '_', such as "fr", uses the
			// same name for both lookups.
			string[] bits = locale.Split('_');
			string countryCode = bits[bits.Length - 1];
			Dictionary<String, String> configurationForCountry = null;

			try
			{
				// A failed country lookup is only logged as a warning, and the locale lookup still
				// runs.
				Asset configFileCountryContents = ControllerRepository.GetResourcesControllerInstance().GetResourceAsset(countryCode + "_config", false);

				if (configFileCountryContents != null)
				{
					String configFileCountryContent = configFileCountryContents.AsString();
					
					if (!string.IsNullOrEmpty(configFileCountryContent)) {
						configurationForCountry = DictionaryUtils.ReadDictionaryFile(configFileCountryContent);
					}
				}
			}
			catch (System.Exception)
			{
				UnityEngine.Debug.LogWarning("configuration for country with code [" + countryCode + "] not found");
			}

			Dictionary<String, String> configurationForLocale = null;

			try
			{
				Asset configFileLocaleContents = ControllerRepository.GetResourcesControllerInstance().GetResourceAsset(locale + "_config", false);

				if (configFileLocaleContents != null)
				{
					String configFileLocaleContent = configFileLocaleContents.AsString();

					if (!string.IsNullOrEmpty(configFileLocaleContent)) {
						configurationForLocale = DictionaryUtils.ReadDictionaryFile(configFileLocaleContent);
					}
				}
			}
			catch (System.Exception)
			{
				UnityEngine.Debug.LogWarning ("configuration for locale with code [" + locale + "] not found");
			}

			// If both files have entries, they are merged, country first and locale second. If
			// only one has entries, that one is returned. If neither has entries, the locale
			// result is returned, which may be null or empty.
			if (!DictionaryUtils.IsNullOrEmpty(configurationForCountry) && !DictionaryUtils.IsNullOrEmpty(configurationForLocale))
			{
				return DictionaryUtils.MergeDictionaries(configurationForCountry, configurationForLocale);
			}
			else if (DictionaryUtils.IsNullOrEmpty(configurationForCountry))
			{
				return configurationForLocale;
			}
			else
			{
				return configurationForCountry;
			}
		}

		/* 
		 * call config setter functions once configurationsValues has been successfully initialized 
		 */
		private void InitializeConfigValues()
		{
			// Re-reads every typed property from configurationValues, and runs again after
			// customisation values are applied. DebugMode is set first, so the log calls that
			// follow respect the configured mode.
			Debug.DebugMode = this.GetConfigValueBoolean (CONFIG_KEY_DEBUG_MODE);
			this.ClientType = GetConfigValueText(CONFIG_KEY_CLIENT_TYPE);
			this.ClientVersion = GetConfigValueText(CONFIG_KEY_CLIENT_VERSION);
			this.CodeRevision = GetConfigValueText(CONFIG_KEY_CODE_REVISION);
			this.ChannelTrackingCode = GetConfigValueText(CONFIG_KEY_CHANNEL_TRACKING_CODE);
			this.SiteGroupKey = GetConfigValueText(CONFIG_KEY_SITE_GROUP_KEY);
			this.GameGroupId = GetConfigValueLong (CONFIG_KEY_GAME_GROUP_ID);
			this.FeatureVersion = GetConfigValueInt (CONFIG_KEY_FEATURE_VERSION);
			this.GameEngineUrl = GetConfigValueText (CONFIG_KEY_GAME_ENGINE_URL);
			this.ConnectionProtocol = GetConfigValueText (CONFIG_KEY_CONNECTION_PROTOCOL);
			this.genderRequired = GetConfigValueBoolean(CONFIG_KEY_GENDER_REQUIRED);
			this.useBrandOnListening = GetConfigValueBoolean(CONFIG_KEY_USE_BRAND_ON_LISTENING);
			this.enableAudioListening = GetConfigValueBoolean(CONFIG_KEY_ENABLE_AUDIO_LISTENING);
			this.languageName = GetConfigValueText(CONFIG_KEY_LANGUAGE);
			this.supportedLanguages = GetConfigValueText(CONFIG_KEY_SUPPORTED_LANGUAGES);
			this.systemLanguageNames = GetConfigValueText(CONFIG_KEY_SYSTEM_LANGUAGE_NAME);
			this.ResetStorage = GetConfigValueBoolean(CONFIG_KEY_RESET_STORAGE);

			// The text must exactly name ALPHA or BETA. Otherwise Enum.Parse throws, and the
			// properties below keep their earlier values.
			this.OnboardingFlow = (OnboardingFlowConfiguration)System.Enum.Parse(typeof(OnboardingFlowConfiguration), GetConfigValueText(CONFIG_KEY_ONBOARDING_FLOW));
			this.LoaderType = GetConfigValueText(CONFIG_KEY_LOADER_TYPE);

			this.IsOnboardingRequired = GetConfigValueBoolean(CONFIG_KEY_ONBOARDING_REQUIRED);
			this.IsDateOfBirthRequired = GetConfigValueBoolean(CONFIG_KEY_DATE_OF_BIRTH_REQUIRED);
			// Reads the same key as genderRequired, so the two always match.
			this.IsGenderRequired = GetConfigValueBoolean(CONFIG_KEY_GENDER_REQUIRED);
			this.IsThemeSelectRequired = GetConfigValueBoolean(CONFIG_KEY_USE_THEME_SELECTOR);
			this.ShowAboutMenu = GetConfigValueBoolean(CONFIG_KEY_SHOW_ABOUT_MENU);
			this.ShowLocateMenu = GetConfigValueBoolean(CONFIG_KEY_SHOW_LOCATE_MENU);
			this.ShowMoviesButton = GetConfigValueBoolean(CONFIG_KEY_SHOW_MOVIES_BUTTON);
			this.AgeRestrictions = GetConfigValueText(CONFIG_KEY_AGE_RESTRICTIONS);
			this.DynamicAgeColors = GetConfigValueBoolean(CONFIG_KEY_DYNAMIC_AGE_COLOR);
			this.FeedbackEmail = GetConfigValueText(CONFIG_KEY_FEEDBACK_EMAIL);
			this.MoviesUrl = GetConfigValueText(CONFIG_KEY_MOVIES_URL);
			this.LocationSelectionEnabled = GetConfigValueBoolean(CONFIG_KEY_LOCATION_SELECTION_ENABLED);

			this.CreditsEnabled = GetConfigValueBoolean(CONFIG_KEY_SHOW_CREDITS);
			this.TAndCEnabled = GetConfigValueBoolean(CONFIG_KEY_SHOW_T_AND_C);
			this.FAQEnabled = GetConfigValueBoolean(CONFIG_KEY_SHOW_FAQ);
			this.PrivacyPolicyEnabled = GetConfigValueBoolean(CONFIG_KEY_SHOW_PRIVACY_POLICY);

			// Each list key holds comma-separated names. Empty entries are dropped, so "a,,b"
			// gives ["a","b"].
			char[] separator = new char[] {','};
			this.AccountItems = GetArrayFromStringSlitted(GetConfigValueText(CONFIG_KEY_ACCOUNT_ITEMS), separator);
			this.TabMenuItems = GetArrayFromStringSlitted(GetConfigValueText(CONFIG_KEY_TAB_MENU_ITEMS), separator);
			this.ApplicationItems = GetArrayFromStringSlitted(GetConfigValueText(CONFIG_KEY_APPLICATION_ITEMS), separator);
			this.LinkAccountsItems = GetArrayFromStringSlitted(GetConfigValueText(CONFIG_KEY_LINKACCOUNTS_ITEMS), separator);
			this.VuforiaLocalDatasetBlackList = GetArrayFromStringSlitted (GetConfigValueText (CONFIG_KEY_VUFORIA_LOCALDATASET_BLACKLIST_ITEMS), separator);
			// GetConfigValueText returns an empty string rather than null for a missing key, so
			// ToUpper here gets text.
			this.NavBarHeaderType = GetConfigValueText(CONFIG_KEY_NAVBAR_HEADER_TYPE).ToUpper();

			this.CreditsURL = GetConfigValueText(CONFIG_KEY_CREDITS_IMAGE_URL);

			this.VuforiaAccessKey = GetConfigValueText(CONFIG_KEY_VUFORIA_ACCESS_KEY);
			this.VuforiaSecretKey = GetConfigValueText(CONFIG_KEY_VUFORIA_SECRET_KEY);
			this.VuforiaSecretKey = GetConfigValueText(CONFIG_KEY_VUFORIA_SECRET_KEY);

		}

		/// <summary>
		/// Returns null, not an empty array, for an empty input, so callers of the list properties
		/// must check for null when a key is missing or blank.
		/// </summary>
		private String[] GetArrayFromStringSlitted(String stringToBeSplitted, char[] separator)
		{
			if (stringToBeSplitted != String.Empty)
			{
				return stringToBeSplitted.Split(separator, StringSplitOptions.RemoveEmptyEntries);
			}
			return null;
		}
		#endregion
		
		/// <summary>
		/// Looks up a key in the merged store. A missing key is logged and returns String.Empty,
		/// never null, which the typed getters then try to parse.
		/// </summary>
		public String GetConfigValueText(String key)
		{
			String value;
			
			if (!configurationValues.TryGetValue(key, out value))
			{
				String errorMessage = "No value for key [" + key + "]. Please re-download application.";
				Debug.LogError(this, errorMessage);
				return String.Empty;
			}
			
			return value;
		}
		
		/// <summary>
		/// A missing key is logged twice: once by GetConfigValueText, then again here as
		/// non-numeric, because the empty string fails to parse. "12.5" also fails and returns 0.
		/// </summary>
		public int GetConfigValueInt(String key)
		{
			String value = GetConfigValueText(key);
			int intValue;
			bool isInt = Int32.TryParse(value, out intValue);
			
			if (isInt)
			{
				return intValue;
			}
			
			String errorMessage = "Non-numeric value for key [" + key + "] value [" + value + "] . Please re-download application.";
			Debug.LogError(this, errorMessage);
			return 0;
		}
		
		/// <summary>
		/// Same flow as GetConfigValueInt with a 64-bit parse, so GameGroupId becomes 0 when its
		/// key is missing or malformed.
		/// </summary>
		public long GetConfigValueLong(String key)
		{
			String value = GetConfigValueText(key);
			long longValue;
			bool isLong = Int64.TryParse(value, out longValue);
			
			if (isLong)
			{
				return longValue;
			}
			
			string errorMessage = "Non-numeric value for key [" + key + "] value [" + value + "] . Please re-download application.";
			Debug.LogError(this, errorMessage);
			return 0;
		}
		
		public Double GetConfigValueDouble(String key)
		{
			String value = GetConfigValueText(key);
			Double doubleValue;
			bool isDouble = Double.TryParse(value, out doubleValue);
			
			if (isDouble)
			{
				return doubleValue;
			}
			
			String errorMessage = "Non-numeric value for key [" + key + "] value [" + value + "] . Please re-download application.";
			Debug.LogError(this, errorMessage);
			return 0;
		}
		
		/// <summary>
		/// bool.TryParse accepts "true" or "False" in any letter case. Values such as "1" or "yes"
		/// are logged and return false.
		/// </summary>
		public bool GetConfigValueBoolean(String key)
		{
			String value = GetConfigValueText(key);
			bool booleanValue;
			bool isBoolean = bool.TryParse(value, out booleanValue);
			
			if (isBoolean)
			{
				return booleanValue;
			}
			
			String errorMessage = "Non-boolean value for key [" + key + "] value [" + value + "] . Please re-download application.";
			Debug.LogError(this, errorMessage);
			return false;
		}

		/// <summary>
		/// Chooses the first size band whose range contains the screen height. With overlapping
		/// ranges, the higher band wins. A height found in no range, or an unparsable range, falls
		/// back to Low.
		/// </summary>
		public DeviceSize GetDeviceSize()
		{
			Debug.LogDebug(this, "Retreiving the Application Screen Size");
			try {
				int screenHeight = ControllerRepository.GetDeviceControllerInstance().GetScreenHeight();
				Range range;
				
				bool conversionSuccess = Range.TryParseRange(GetConfigValueText(ConfigController.RESOLUTION_KEY_HIGH_RANGE), out range);
				if (conversionSuccess && range.IsInRange(screenHeight))
				{
					return DeviceSize.High;
				}
				
				conversionSuccess = Range.TryParseRange(GetConfigValueText(ConfigController.RESOLUTION_KEY_MID_RANGE), out range);
				if (conversionSuccess && range.IsInRange(screenHeight))
				{
					return DeviceSize.Medium;
				}
				
				conversionSuccess = Range.TryParseRange(GetConfigValueText(ConfigController.RESOLUTION_KEY_LOW_RANGE), out range);
				if (conversionSuccess && range.IsInRange(screenHeight))
				{
					return DeviceSize.Low;
				}
			} catch (ApplicationException) {
				// Only ApplicationException is caught here; other exceptions propagate to the
				// caller.
				Debug.LogError (this,"Failed to determine the size. Defaulting to Low");
				return DeviceSize.Low;
			}
			
			Debug.LogWarning(this, "Failed to determine the size. Defaulting to Low");
			return DeviceSize.Low;
		}
		#region Application Customisation
		public void UpdateConfigFileFromAppCustomisationCampaign(Campaign campaign) 
		{
			// Saves the campaign only when its version is higher than the one held in memory. With
			// "1.5" held, a campaign version "2" is saved, and "1.5" is skipped. An empty held
			// version counts as 0. The campaign's version is read with a dot whatever the device's
			// culture.
			float campaignVersion = float.Parse (campaign.Version, System.Globalization.CultureInfo.InvariantCulture);
			float currentVersionOnFile = 0f;

			if (!String.IsNullOrEmpty(appCustomisationVersion))
			{
				currentVersionOnFile = float.Parse(appCustomisationVersion);
			}
			if (currentVersionOnFile < campaignVersion) //version is less, override config
			{
				// Replaces the in-memory customisation values. Keys from an earlier campaign stay
				// in configurationValues, because applying values only overwrites keys.
				appCustomisationConfigValues = new ConcurrentDictionary<string, string> () ;
			    // write changes to config file
				string path = ControllerRepository.GetStorageControllerInstance().ApplicationPersistancePath + "/" + ControllerRepository.GetStorageControllerInstance().GetStorageDirectory() + "/" + APP_CUSTOMISATION_CAMPAING_CONFIG_FILE;
				// StreamWriter creates the file or overwrites it, so the file holds only this
				// campaign.
				System.IO.StreamWriter fileStream = new System.IO.StreamWriter(path);
				for (int i=0; i < campaign.CampaignConfigurations.Count; i++)
				{
					String configValuePair = campaign.CampaignConfigurations[i].key + "=" + campaign.CampaignConfigurations[i].value;
					fileStream.WriteLine (configValuePair);
					appCustomisationConfigValues.Add(campaign.CampaignConfigurations[i].key, campaign.CampaignConfigurations[i].value);
				}
				// Written last, so the version key is read back and applied like any other
				// setting.
				String campaignVersionString = ConfigController.CONFIG_KEY_APP_CUSTOMISATION_VERSION + "=" + campaignVersion;
				fileStream.WriteLine (campaignVersionString);
				appCustomisationVersion = "" + campaignVersion;
				fileStream.Close();
			}
		}

		/// <summary>
		/// Applies customisation values over configurationValues and refreshes the typed
		/// properties. With initialRead false, it also notifies listeners.
		/// </summary>
		public void ReadAppCustomisedConfigFile(bool initialRead)
		{
			// Reads the file only when nothing is held in memory. After
			// UpdateConfigFileFromAppCustomisationCampaign, the in-memory campaign values are
			// applied without reading the file.
			if (appCustomisationConfigValues == null || appCustomisationConfigValues.Count ==0)
			{
				appCustomisationConfigValues = new ConcurrentDictionary<string, string>();
				string path = ControllerRepository.GetStorageControllerInstance().ApplicationPersistancePath + "/" + ControllerRepository.GetStorageControllerInstance().GetStorageDirectory() + "/" + APP_CUSTOMISATION_CAMPAING_CONFIG_FILE;
				//get rid off temp and load one from file
				if (!FileUtils.ExistsFile(path))
					return ;

				System.IO.StreamReader fileStream = new System.IO.StreamReader(path);
				string line = string.Empty ;
				while ((line = fileStream.ReadLine()) != null)
				{
					// Each line must contain '='. The key is the text before the first '=', and
					// the value is the rest of the line (a URL value keeps its query).
					string [] configValPair = line.Split(new char[] {'='}, 2) ;
					string key = configValPair[0] ;
					string val = configValPair[1] ;
					appCustomisationConfigValues.Add(key, val) ;
				}
				fileStream.Close();
			}
	
			foreach(KeyValuePair<string, string> kvp in appCustomisationConfigValues)
			{
				// The indexer overwrites existing keys, so customisation values take precedence
				// over both bundled and locale values.
				configurationValues[kvp.Key] = kvp.Value;
			}
			//------- Now initialize config keys with updated values --------
			InitializeConfigValues();
			//------- Notify everything else that values have changed ---------
			if (!initialRead) {
				// Listeners receive only the customisation values, not the full merged store.
				NotificationCenter.PostNotification(new ElvatorNotification.OnConfigValuesChanged(){changedConfigValues = appCustomisationConfigValues});
			}
		}
		#endregion
		
		#region Nested classes/enums...

		/// <summary>
		/// InitializeConfigValues parses the config text into these names by exact, case-sensitive
		/// match.
		/// </summary>
		public enum OnboardingFlowConfiguration
		{
			ALPHA,
			BETA
		}
		
		#endregion
	}
}
