/*
 * Holds one shared instance of each application controller in static fields and hands it out
 * through static getters. Every getter except the core one takes the same lock, builds its
 * controller on first request, calls Initialize on it once, and from then on returns the stored
 * instance. The core controller is never built here: it must be handed in through
 * RegisterCoreController. The resources and device controllers are produced by that core
 * controller's frontend factory, so registration has to happen before either is first requested.
 * The other controllers are created with plain constructors and have no such ordering need.
 */
#define LOG_DEBUG
#define LOG_INFO

using Elvator.Business.Control.Controller;
using Elvator.Business.Control.Interface;
using System;
using MisaTro.Services;

namespace TaldeVex.Core.Controller
{
    // Repository pattern: well known at EF, Linq frameworks.
    // It promote the only single instance concept in a thread safe way:
    public class ControllerRepository
    {
        // Controller instance repository.
        private static CityPickerController cityPickerController;

        /// <summary>
        /// Each field stays null until its getter first runs, then keeps that instance for the life
        /// of the process. No getter resets a field, so each lazily built controller is constructed
        /// and initialized once, by whichever thread asks first.
        /// </summary>
        private static ConfigController configController;
        private static CoreController coreController;
        private static DataController dataController;
        private static GameController gameController;
        private static GameFlowControllerSymmetric gameFlowControllerSymmetric;
        private static GameFlowControllerAsymmetric gameFlowControllerAsymmetric;

        private static PlayerController playerController;
        private static QuestionController questionController;
        /// <summary>
        /// Typed by interface because the concrete class comes from the core controller's frontend
        /// factory, not from a constructor in this file; the device field below works the same way.
        /// </summary>
        private static IResourcesController resourcesController;
        private static ScheduleController scheduleController;
        private static SettingsController settingsController;
        private static StorageController storageController;
        private static BasketController basketController;
        private static CampaignsController campaignsController;
        private static AssetCacheController assetCacheController;
        private static ContentsController contentsController;
        private static TriggerServicesController triggerServicesController;
        private static SoundCueController soundCueController;
        private static ARController arController;
        private static UtilityController utilityController;
        private static AnalyticsController analyticsController;
        private static IDeviceController deviceController;
        private static Elvator.Business.Control.Controller.SocialController socialController;
        private static PushNotificationController pushNotificationController;
        private static PersistanceController persistanceController;
        private static AppThemeController appThemeController;
        private static PlayerHTMLScoreController playerHTMLScoreController;
        private static AssetConfigController assetConfigController;

        // This object is used for synchronization.
        private static readonly System.Object padlock = new System.Object();

        /// <summary>
        /// Unlike the other getters, this one neither locks nor creates anything. It logs the
        /// access at debug level on every call and throws ApplicationException while no core
        /// controller has been registered.
        /// </summary>
        public static CoreController GetCoreControllerInstance()
        {
            MisaTro.Services.Debug.LogDebug("Something is accessing core controller.");
            if (coreController == null)
            {
                throw new System.ApplicationException("Core Controller must be registered first");
            }
            return coreController;
        }

        /// <summary>
        /// Stores the given instance without a lock or null check, overwriting any earlier one.
        /// Resources and device controllers already built from an earlier core are kept, because
        /// their getters consult the factory only while their own field is still null.
        /// </summary>
        public static void RegisterCoreController(CoreController newCoreController)
        {
            coreController = newCoreController;
        }

        /// <summary>
        /// Builds lazily under the lock from the registered core's FrontendFactory instead of with
        /// new, so the factory decides the concrete type.
        /// </summary>
        public static IResourcesController GetResourcesControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (resourcesController == null)
                {
                    // The core check sits inside the null check, so once the resources controller
                    // exists this getter keeps returning it whatever the core field later holds.
                    if (coreController == null)
                    {
                        throw new System.ApplicationException("Core Controller must be registered first");
                    }
                    resourcesController = coreController.FrontendFactory.ConstructResourcesController();
                    // Initialize runs while the lock is still held, so a second thread asking for
                    // the same controller waits until initialization has finished.
                    resourcesController.Initialize();
                }
                return resourcesController;
            }
        }

        public static IDeviceController GetDeviceControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (deviceController == null)
                {
                    if (coreController == null)
                    {
                        throw new System.ApplicationException("Core Controller must be registered first");
                    }
                    // Same order as the resources getter: factory call, assignment, then
                    // Initialize, all inside the lock.
                    deviceController = coreController.FrontendFactory.ConstructDeviceController();
                    deviceController.Initialize();
                }
                return deviceController;
            }
        }

        /// <summary>
        /// The first of the plain lazy getters. Every getter from here to the end repeats this
        /// shape: check the field, construct with new, Initialize, return.
        /// </summary>
        public static CityPickerController GetCityPickerControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                // Returning from inside the lock block still releases the lock, because lock
                // expands to try/finally around Monitor.Enter and Exit.
                if (cityPickerController != null) return cityPickerController;
                // The field is assigned before Initialize runs. C# locks are re-entrant for the
                // owning thread, so if Initialize calls back into this getter on the same thread,
                // it gets this same not-yet-initialized instance rather than a second one. If
                // Initialize throws, the field stays set, and later calls return that instance
                // without initializing it again.
                cityPickerController = new CityPickerController();
                cityPickerController.Initialize();
            }
            // Only reached after this call created the controller, so it returns the instance just
            // built.
            return cityPickerController;
        }

        public static ConfigController GetConfigControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (configController != null) return configController;
                configController = new ConfigController();
                configController.Initialize();
            }
            return configController;
        }

        public static DataController GetDataControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (dataController != null) return dataController;
                dataController = new DataController();
                dataController.Initialize();
            }
            return dataController;
        }

        /// <summary>
        /// Every lazy getter shares one padlock, and even the fast path takes it. A slow Initialize
        /// in any controller therefore delays requests for all the others, including controllers
        /// that were built long before.
        /// </summary>
        public static GameController GetGameControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (gameController != null) return gameController;
                gameController = new GameController();
                gameController.Initialize();
            }
            return gameController;
        }

        public static PlayerController GetPlayerControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (playerController != null) return playerController;
                playerController = new PlayerController();
                playerController.Initialize();
            }
            return playerController;
        }

        public static QuestionController GetQuestionControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (questionController != null) return questionController;
                questionController = new QuestionController();
                questionController.Initialize();
            }
            return questionController;
        }

        public static SettingsController GetSettingsControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (settingsController != null) return settingsController;
                settingsController = new SettingsController();
                settingsController.Initialize();
            }
            return settingsController;
        }

        public static ScheduleController GetScheduleControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (scheduleController != null) return scheduleController;
                scheduleController = new ScheduleController();
                scheduleController.Initialize();
            }
            return scheduleController;
        }

        public static StorageController GetStorageControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (storageController != null) return storageController;
                storageController = new StorageController();
                storageController.Initialize();
            }
            return storageController;
        }

        /// <summary>
        /// CoreController.GetNextGame calls this getter from a freshly started thread, so the first
        /// call builds and initializes this controller on that background thread.
        /// </summary>
        public static GameFlowControllerSymmetric GetGameFlowControllerSymmetricInstance()
        {
            // Register.
            lock (padlock)
            {
                if (gameFlowControllerSymmetric != null) return gameFlowControllerSymmetric;
                gameFlowControllerSymmetric = new GameFlowControllerSymmetric();
                gameFlowControllerSymmetric.Initialize();
            }
            return gameFlowControllerSymmetric;
        }

        /// <summary>
        /// Cached in its own field, separate from the symmetric flow controller, so requesting one
        /// never creates the other.
        /// </summary>
        public static GameFlowControllerAsymmetric GetGameFlowControllerAsymmetricInstance()
        {
            // Register.
            lock (padlock)
            {
                if (gameFlowControllerAsymmetric != null) return gameFlowControllerAsymmetric;
                gameFlowControllerAsymmetric = new GameFlowControllerAsymmetric();
                gameFlowControllerAsymmetric.Initialize();
            }
            return gameFlowControllerAsymmetric;
        }

        /// <summary>
        /// CoreController.InitBasketSynch calls this getter on the caller's thread. The basket
        /// controller is therefore built and initialized there before its sync work moves to a
        /// background thread.
        /// </summary>
        public static BasketController GetBasketControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (basketController != null) return basketController;
                basketController = new BasketController();
                basketController.Initialize();
            }
            return basketController;
        }

        public static CampaignsController GetCampaignsControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (campaignsController != null) return campaignsController;
                campaignsController = new CampaignsController();
                campaignsController.Initialize();
            }
            return campaignsController;
        }

        public static AssetCacheController GetAssetCacheControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (assetCacheController != null) return assetCacheController;
                assetCacheController = new AssetCacheController();
                assetCacheController.Initialize();
            }
            return assetCacheController;
        }

        public static ContentsController GetContentsControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (contentsController != null) return contentsController;
                contentsController = new ContentsController();
                contentsController.Initialize();
            }
            return contentsController;
        }

        public static TriggerServicesController GetTriggerServicesControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (triggerServicesController != null) return triggerServicesController;
                triggerServicesController = new TriggerServicesController();
                triggerServicesController.Initialize();
            }
            return triggerServicesController;
        }

        public static SoundCueController GetSoundCueControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (soundCueController != null) return soundCueController;
                soundCueController = new SoundCueController();
                soundCueController.Initialize();
            }
            return soundCueController;
        }

        public static ARController GetARControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (arController != null) return arController;
                arController = new ARController();
                arController.Initialize();
            }
            return arController;
        }

        public static UtilityController GetUtilityControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (utilityController != null) return utilityController;
                utilityController = new UtilityController();
                utilityController.Initialize();
            }
            return utilityController;
        }

        public static AnalyticsController GetAnalyticsControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (analyticsController != null) return analyticsController;
                analyticsController = new AnalyticsController();
                analyticsController.Initialize();
            }
            return analyticsController;
        }

        /// <summary>
        /// Uses the fully qualified type name, matching the field declaration; otherwise the same
        /// lazy pattern as the rest.
        /// </summary>
        public static Elvator.Business.Control.Controller.SocialController GetSocialControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (socialController != null) return socialController;
                socialController = new Elvator.Business.Control.Controller.SocialController();
                socialController.Initialize();
            }
            return socialController;
        }


        public static PushNotificationController GetPushNotificationControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (pushNotificationController != null) return pushNotificationController;
                pushNotificationController = new PushNotificationController();
                pushNotificationController.Initialize();
            }
            return pushNotificationController;
        }


        public static PersistanceController GetPersistanceControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (persistanceController != null) return persistanceController;
                persistanceController = new PersistanceController();
                persistanceController.Initialize();
            }
            return persistanceController;
        }

        public static AppThemeController GetAppThemeControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (appThemeController != null) return appThemeController;
                appThemeController = new AppThemeController();
                appThemeController.Initialize();
            }
            return appThemeController;
        }

        /// <summary>
        /// Same lazy pattern as the others, although the name drops the Instance suffix the other
        /// getters use.
        /// </summary>
        public static PlayerHTMLScoreController GetPlayerHTMLScoreController()
        {
            // Register.
            lock (padlock)
            {
                if (playerHTMLScoreController != null) return playerHTMLScoreController;
                playerHTMLScoreController = new PlayerHTMLScoreController();
                playerHTMLScoreController.Initialize();
            }
            return playerHTMLScoreController;
        }

        /// <summary>
        /// Like every plain getter, this needs no registered core controller, because it constructs
        /// its controller directly.
        /// </summary>
        public static AssetConfigController GetAssetConfigControllerInstance()
        {
            // Register.
            lock (padlock)
            {
                if (assetConfigController != null) return assetConfigController;
                assetConfigController = new AssetConfigController();
                assetConfigController.Initialize();
            }
            return assetConfigController;
        }
    }
}
