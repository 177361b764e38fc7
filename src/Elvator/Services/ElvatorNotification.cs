/*
 * Defines the payload types sent as notifications across the app. They are all nested in one
 * static class, so callers name them as ElvatorNotification.X. Each nested class derives from
 * Notification and holds only public fields, with no methods or logic: the sender fills the fields
 * and the receiver reads them. Several types have no fields at all, and for those the type alone
 * is the message. Some carry Action or Action<City> delegates, which lets a receiver call back
 * into the code that sent the notification.
 */
using System;
using UnityEngine;
using MisaTro.Services;
using TaldeVex.Domain.Model;
using MisaTro.Model;
using TaldeVex.Domain.Command;
using MisaTro.Tools;
using Elvator.Business.Domain.Model.PathFollowingGame;
using Elvator.UI.Games.PathFollowing;

namespace Elvator.Services
{
    public static class ElvatorNotification
    {
        /// <summary>
        /// Listed in the order None, Brand, All, so their underlying values are 0, 1 and 2.
        /// </summary>
        public enum AppThemeChangedDownloadType
        {
            None,
            Brand,
            All
        }

        public class AppUpdateAvailable : Notification
        {
            public ClientUpdateState state;
            public string message;
            public string url;
        }

        public class AppThemeChanged : Notification
        {
            public string themeId;
            public AppTheme theme;
            /// <summary>
            /// If this is never assigned it reads None, because None is the enum's zero value. A
            /// sender must set it explicitly to report Brand or All.
            /// </summary>
            public AppThemeChangedDownloadType downloadType;

        }

        public class UIReadyForEventsChanged : Notification
        {
            public bool readyForEvents;
        }

        public class RequestMicrophonePermissionsDone : Notification
        {
            /// <summary>
            /// Held as a string rather than a bool, so a receiver has to compare the text; nothing
            /// here parses it.
            /// </summary>
            public string isPermissionGranted;
        }

        public class RequestCameraPermissionsDone : Notification
        {
            public string isPermissionGranted;
        }

        #region Campaign
        /// <summary>
        /// Has no fields, so receiving this type is itself the whole signal.
        /// </summary>
        public class CampaignCommandReceived : Notification { }

        public class CampaignAssetsDownloadDone : Notification
        {
            public Campaign campaign;
        }

        public class CampaignTriggered : Notification
        {
            public Campaign campaign;
        }

        #endregion

        #region ContentUpdated
        public class ContentUnlocked : Notification
        {
            public Content content;
            public BasketItemCacheId basketItemCacheId;
            public bool isNewItem;
            /// <summary>
            /// If the sender leaves this unset, it stays at DateTime.MinValue, the struct's default
            /// value.
            /// </summary>
            public DateTime triggerTime;
        }

        /// <summary>
        /// Each Content change notification below pairs a long id with the new Asset, so a receiver
        /// uses the id to decide which content item to update.
        /// </summary>
        public class ContentLogoChanged : Notification
        {
            public long id;
            public Asset logo;
        }

        public class ContentGoodieBagIconChanged : Notification
        {
            public long id;
            public Asset icon;
        }

        public class ContentGoodieBagImageChanged : Notification
        {
            public long id;
            public Asset image;
        }

        public class ContentDataChanged : Notification
        {
            public long id;
            public Asset data;
        }

        public class ContentImageChanged : Notification
        {
            public long id;
            public Asset image;
        }

        /// <summary>
        /// Reports only that the basket changed, not what changed.
        /// </summary>
        public class BasketChanged : Notification
        {

        }

        public class BasketItemDataChanged : Notification
        {
            public BasketItem item;
        }

        /// <summary>
        /// The GoodieBag icon and image notifications identify the bag by a title string, not by
        /// the numeric id the Content notifications use.
        /// </summary>
        public class GoodieBagIconChanged : Notification
        {
            public string title;
            public Asset icon;
        }

        public class GoodieBagImageChanged : Notification
        {
            public string title;
            public Asset image;
        }

        public class GoodieBagDataChanged : Notification
        {
            public GoodieBag bag;
        }
        #endregion

        #region Analytics
        public class AnalyticsEventOccured : Notification
        {

        }
        #endregion //ANALYTICS

        #region Game
        public class GameCommandReceived : Notification
        {
            public GameCommand gameCommand;
        }

        public class QuestionCommandReceived : Notification
        {
            public BaseQuestionCommand questionCommand;
        }

        public class GameResultCommandReceived : Notification
        {
            public GameResultCommand gameResultCommand;
        }

        public class GameFailed : Notification
        {
            public string message;
        }

        public class GameWasTriggeredByARScan : Notification
        {
            /// <summary>
            /// isFlexible defaults to false and beginGame to null, so a receiver must null-check
            /// beginGame before invoking it.
            /// </summary>
            public bool isFlexible = false;
            public Action beginGame = null;
        }

        public class AREventWasTriggered : Notification
        {

        }


        public class ARIsInitialized : Notification
        {

        }
        #endregion //GAME

        public class OnConfigValuesChanged : Notification
        {
            /// <summary>
            /// Being a ConcurrentDictionary, it can be read and updated from several threads
            /// without extra locking.
            /// </summary>
            public ConcurrentDictionary<string,string> changedConfigValues;
        }

        public class OnConfigAssetsLoaded : Notification
        {

        }

        #region Path Following
        public class PathFollowingGameWasTriggered : Notification
        {
            public IPathFollowingGameDef gameDefinition;
            /// <summary>
            /// Fully qualified to select the UI namespace's GameMode, because the business and UI
            /// PathFollowing namespaces are both imported.
            /// </summary>
            public Elvator.UI.Games.PathFollowing.GameMode mode;
            public string playbackPath = null;
            /// <summary>
            /// Untyped, so a receiver must cast it, and the cast fails at runtime if the object has
            /// a different type.
            /// </summary>
            public object context = null;
        }

        public class PathFollowingGameDidComplete : Notification
        {
            public object context = null;
            /// <summary>
            /// Both fields keep these defaults, null and 0, unless the sender sets them.
            /// </summary>
            public float score = 0f;
        }
        #endregion

        #region HTML 
        public class HTMLCampaignWasTriggered : Notification
        {
            public Campaign campaign;
            public CampaignTrigger trigger;
            public DateTime triggerTime;
        }

        public class ShowPopup : Notification
        {
            public string Title;
            public string Body;
            public Action Button1Action;
            public Action Button2Action;
            public string Button1Label;
            public string Button2Label;
            /// <summary>
            /// This count is stored separately. Nothing here checks it against which labels and
            /// actions are set, so senders must keep all three consistent.
            /// </summary>
            public int NumberOfButtons;
            public Texture2D Texture;
            public bool ShowFadeOverlay;
        }

        public class HidePopup : Notification
        {

        }

        public class WebViewAndroidBackPressed : Notification
        {

        }

        public class HtmlGameCommunicationNotification : Notification
        {
            public string jsonMsg;
        }

        public class JavaScriptEvalResults : Notification
        {
            public string Results;
        }

        public class WebViewActivation : Notification
        {
            /// <summary>
            /// The two flags are independent, so all four combinations can be sent.
            /// </summary>
            public bool Showing;
            public bool Loaded;
        }
        #endregion HTML

        #region Location
        public class OnCityUpdated : Notification
        {
            public City city;
        }

        public class OnCitySelection : Notification
        {
            public City city;
        }
        #endregion

		#region Player
		public class PlayerAgeChanged : Notification
		{
			public int age;
		}

		public class PlayerGenderChanged : Notification
		{
			public GenderType gender;
		}
		#endregion

		#region Onboarding
		public class OnboardingCompleted : Notification
		{

		}
		#endregion

		#region Trigger Codes
		public class OnTriggerEvent : Notification
		{
			public TriggerEvent triggerEvent;

		}
		#endregion
        #region Sync
        public class OnClientSyncComplete : Notification
        {
            public string regionVersion;
        }

        #endregion

        #region PerformLocationSelectionFlow
        public class PerformLocationSelectionFlow : Notification
        {
            public Action OnFailed;
            /// <summary>
            /// Both callbacks default to null, so a receiver must check each one before invoking
            /// it.
            /// </summary>
            public Action<City> onCitySelected;
        }
        #endregion
    }
}
