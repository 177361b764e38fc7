/*
 * Maps the app's button presses, views, game steps, pop-ups and errors onto calls to one analytics
 * manager built from configuration. Every public method wraps its call in Send, which fetches the
 * manager lazily under a lock. Send drops the call when no manager exists, or when the same thread
 * is already inside Send. Building the manager reads the enabled services and the page-name map
 * from configuration, then asks AnalyticsManager for an instance with the tracking id and device
 * id. Campaign-related events use Dimensions to attach campaign and content custom dimensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MisaTro.Services;
using TaldeVex.Core.Native.Analytics;
using TaldeVex.Domain.Model;
using ActionType = TaldeVex.Core.Native.Analytics.ActionType;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// The app's analytics events, views and exceptions, sent to the back ends the config enables
    /// (AnalyticsController.Services, AnalyticsController.TrackingId) through AnalyticsManager.
    /// The manager is built on first use, since building it may log, and logging an error reports
    /// it here.
    /// </summary>
    public class AnalyticsController : IBaseController
    {
        private const string CONFIG_KEY_SERVICES = "AnalyticsController.Services";
        private const string CONFIG_KEY_TRACKING_ID = "AnalyticsController.TrackingId";
        private const string CONFIG_KEY_PAGE_NAMES = "AnalyticsController.PageNames";

        /// <summary>
        /// May stay null. managerBuilt, not a null check, records that building was tried, so a
        /// null result is not built again.
        /// </summary>
        private IAnalyticsManager manager;
        private bool managerBuilt;
        private readonly object padlock = new object();
        /// <summary>
        /// Per thread, true while a Send runs on that thread. A call that comes back into this
        /// controller during sending, such as an error log reported here, is dropped instead of
        /// recursing.
        /// </summary>
        [ThreadStatic]
        private static bool sending;

        /// <summary>
        /// View identifiers (JalnomexNotification.AnalyticsEventOccured) to page names, from the
        /// config's AnalyticsController.PageNames (Class:Page,...), filled when the manager is built.
        /// </summary>
        public Dictionary<string, string> mappingValues = new Dictionary<string, string>();

        public AnalyticsController()
        {
        }

        public void Initialize()
        {
        }

        public bool AnalyticsEnabled
        {
            // Reading this builds the manager on first use.
            get { return Manager != null; }
        }

        private IAnalyticsManager Manager
        {
            get
            {
                lock (padlock)
                {
                    // managerBuilt is set before building starts. A re-entrant call on the same
                    // thread passes the lock, because Monitor locks are re-entrant, and gets the
                    // still-null manager instead of building a second one.
                    if (managerBuilt)
                        return manager;
                    managerBuilt = true;
                    ConfigController config = ControllerRepository.GetConfigControllerInstance();
                    List<AnalyticsService> services = new List<AnalyticsService>();
                    // Comma-separated names are trimmed and matched to AnalyticsService ignoring
                    // case. Empty entries and unknown names are skipped.
                    foreach (string name in (config.GetConfigValueText(CONFIG_KEY_SERVICES) ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
                    {
                        AnalyticsService service;
                        if (Enum.TryParse(name, true, out service))
                            services.Add(service);
                    }
                    // Each entry needs exactly one colon, or it is skipped. For example,
                    // "Home:Start, Info:About" maps Home to Start and Info to About, and a
                    // repeated key keeps its last value.
                    foreach (string pair in (config.GetConfigValueText(CONFIG_KEY_PAGE_NAMES) ?? string.Empty).Split(','))
                    {
                        string[] names = pair.Split(':');
                        if (names.Length == 2)
                            mappingValues[names[0].Trim()] = names[1].Trim();
                    }
                    string deviceId = ControllerRepository.GetDeviceControllerInstance().GetUniqueDeviceId();
                    manager = AnalyticsManager.GetInstance(config.GetConfigValueText(CONFIG_KEY_TRACKING_ID), deviceId, null, services);
                    return manager;
                }
            }
        }

        private void Send(Action<IAnalyticsManager> send)
        {
            // A nested call on the same thread returns here without sending anything.
            if (sending)
                return;
            sending = true;
            try
            {
                IAnalyticsManager m = Manager;
                if (m != null)
                    send(m);
            }
            finally
            {
                // Resetting in finally means an exception from the manager doesn't silence this
                // thread's later events; the exception itself still propagates.
                sending = false;
            }
        }

        /// <summary>
        /// Campaign title, article id and version are added only for a non-zero campaign id, the
        /// content title only when it is not empty, and then the extras. For example, campaignId 0,
        /// contentTitle "Quiz" and one coupon dimension give CONTENT_TITLE followed by COUPON_ID.
        /// </summary>
        private static CustomDimension[] Dimensions(string contentTitle, long campaignId, string campaignTitle, long articleId, string campaignVersion, params CustomDimension[] more)
        {
            List<CustomDimension> dimensions = new List<CustomDimension>();
            if (campaignId != 0)
            {
                dimensions.Add(new CustomDimension(CustomDimensionType.CAMPAIGN_TITLE, campaignTitle));
                dimensions.Add(new CustomDimension(CustomDimensionType.ARTICLE_ID, articleId.ToString()));
                dimensions.Add(new CustomDimension(CustomDimensionType.CAMPAIGN_VERSION, campaignVersion));
            }
            if (!string.IsNullOrEmpty(contentTitle))
                dimensions.Add(new CustomDimension(CustomDimensionType.CONTENT_TITLE, contentTitle));
            dimensions.AddRange(more);
            return dimensions.ToArray();
        }

        #region Player and errors
        public void InitPlayer(string applicationId, int? age, Player.GenderChoice genderChoice)
        {
            Send(m => m.InitPlayer(applicationId, age, genderChoice));
        }

        public void SendException(string description, bool fatal)
        {
            Send(m => m.SendException(description, fatal));
        }
        #endregion

        #region Simple events
        public void SendDefaultPageOpenEvent(string buttonLabel)
        {
            Send(m => m.SendEvent(EventCategory.BUTTON_PRESS, ActionType.PAGE_OPEN, buttonLabel, 0));
        }

        public void SendDefaultOpenPage(string breadCrumb)
        {
            // An empty or null breadcrumb sends no view.
            if (!string.IsNullOrEmpty(breadCrumb))
                Send(m => m.SendView(breadCrumb));
        }

        public void SendPopUpEvent(string title, string message, bool error)
        {
            // The label joins title and message with "/", and the value is 1 for an error, 0
            // otherwise.
            Send(m => m.SendEvent(EventCategory.POP_UP, ActionType.POP_UP, title + "/" + message, error ? 1 : 0));
        }

        public void SendActivationEvent(string buttonLabel, int age)
        {
            // The age goes both as the event value and, as text, in the AGE dimension.
            Send(m => m.SendEventWithCustomDimension(EventCategory.BUTTON_PRESS, ActionType.ACTIVATION, buttonLabel, age, CustomDimensionType.AGE, age.ToString()));
        }

        public void SendSettingsEvent(string buttonLabel, bool on)
        {
            Send(m => m.SendEvent(EventCategory.BUTTON_PRESS, ActionType.SETTING, buttonLabel, on ? 1 : 0));
        }

        public void SendRegistrationEvent(string buttonLabel, string emailAddress)
        {
            Send(m => m.SendEventWithCustomDimension(EventCategory.BUTTON_PRESS, ActionType.REGISTER, buttonLabel, 0, CustomDimensionType.ADDRESS, emailAddress));
        }

        public void SendSignInEvent(string buttonLabel, string emailAddress)
        {
            Send(m => m.SendEventWithCustomDimension(EventCategory.BUTTON_PRESS, ActionType.SIGN_IN, buttonLabel, 0, CustomDimensionType.ADDRESS, emailAddress));
        }
        #endregion

        #region Basket item events
        public void SendCompetitionEntryEvent(string buttonLabel, string clientId, long contentId, string emailAddress, string contentTitle, long campaignId, string campaignTitle, long articleId, string campaignVersion)
        {
            // The content id is the event value, and the email goes in an ADDRESS dimension after
            // the campaign dimensions.
            Send(m => m.SendEventWithCustomDimensions(EventCategory.BUTTON_PRESS, ActionType.ENTER_COMPETITION, buttonLabel, contentId,
                Dimensions(contentTitle, campaignId, campaignTitle, articleId, campaignVersion, new CustomDimension(CustomDimensionType.ADDRESS, emailAddress))));
        }

        public void SendCouponEvent(string buttonLabel, string clientId, long contentId, string couponCode, bool success, string contentTitle, long campaignId, string campaignTitle, long articleId, string campaignVersion)
        {
            // The value is 1 on success, 0 otherwise, and the coupon code rides in a COUPON_ID
            // dimension.
            Send(m => m.SendEventWithCustomDimensions(EventCategory.COUPON, ActionType.VIEW_COUPON, buttonLabel, success ? 1 : 0,
                Dimensions(contentTitle, campaignId, campaignTitle, articleId, campaignVersion, new CustomDimension(CustomDimensionType.COUPON_ID, couponCode))));
        }

        public void SendOpenCouponPage(string breadCrumb, string clientId, long contentId, string couponCode, string contentTitle, long campaignId, string campaignTitle, long articleId, string campaignVersion)
        {
            // A view rather than an event, carrying the same coupon and campaign dimensions as
            // SendCouponEvent.
            Send(m => m.SendViewWithCustomDimensions(breadCrumb,
                Dimensions(contentTitle, campaignId, campaignTitle, articleId, campaignVersion, new CustomDimension(CustomDimensionType.COUPON_ID, couponCode))));
        }

        public void SendPlayVideoEvent(string buttonLabel, string clientId, long contentId, string url, string contentTitle, long campaignId, string campaignTitle, long articleId, string campaignVersion)
        {
            // The label joins the button label and url with "/", and the content id is the value.
            Send(m => m.SendEventWithCustomDimensions(EventCategory.BUTTON_PRESS, ActionType.PLAY_VIDEO, buttonLabel + "/" + url, contentId,
                Dimensions(contentTitle, campaignId, campaignTitle, articleId, campaignVersion)));
        }

        public void SendOpenLinkEvent(string buttonLabel, string clientId, long contentId, string url, string contentTitle, long campaignId, string campaignTitle, long articleId, string campaignVersion)
        {
            Send(m => m.SendEventWithCustomDimensions(EventCategory.BUTTON_PRESS, ActionType.OPEN_URL, buttonLabel + "/" + url, contentId,
                Dimensions(contentTitle, campaignId, campaignTitle, articleId, campaignVersion)));
        }

        public void SendOpenLinkEvent(string buttonLabel, string url)
        {
            // The same OPEN_URL event without campaign dimensions, with value 0.
            Send(m => m.SendEvent(EventCategory.BUTTON_PRESS, ActionType.OPEN_URL, buttonLabel + "/" + url, 0));
        }

        public void SendBasketItemPageOpenEvent(string buttonLabel, string clientId, long contentId, bool expired, string contentTitle, long campaignId, string campaignTitle, long articleId, string campaignVersion)
        {
            // The value marks expiry, 1 or 0, instead of the content id used by the other basket
            // events.
            Send(m => m.SendEventWithCustomDimensions(EventCategory.BUTTON_PRESS, ActionType.PAGE_OPEN, buttonLabel, expired ? 1 : 0,
                Dimensions(contentTitle, campaignId, campaignTitle, articleId, campaignVersion)));
        }

        public void SendOpenBasketItemPage(string breadCrumb, string clientId, long contentId, string contentTitle, long campaignId, string campaignTitle, long articleId, string campaignVersion)
        {
            Send(m => m.SendViewWithCustomDimensions(breadCrumb, Dimensions(contentTitle, campaignId, campaignTitle, articleId, campaignVersion)));
        }

        public void SendConentActionsPage(string breadCrumb, string clientId, long contentId, string contentTitle, long campaignId, string campaignTitle, long articleId, string campaignVersion)
        {
            Send(m => m.SendViewWithCustomDimensions(breadCrumb, Dimensions(contentTitle, campaignId, campaignTitle, articleId, campaignVersion)));
        }

        public void SendDefaultSubBaskeItemPageOpenEvent(string buttonLabel, string clientId, long contentId, string contentTitle, long campaignId, string campaignTitle, long articleId, string campaignVersion)
        {
            Send(m => m.SendEventWithCustomDimensions(EventCategory.BUTTON_PRESS, ActionType.PAGE_OPEN, buttonLabel, contentId,
                Dimensions(contentTitle, campaignId, campaignTitle, articleId, campaignVersion)));
        }

        public void SendDefaultOpenSubBaskeItemPage(string breadCrumb, string clientId, long contentId, string contentTitle, long campaignId, string campaignTitle, long articleId, string campaignVersion)
        {
            Send(m => m.SendViewWithCustomDimensions(breadCrumb, Dimensions(contentTitle, campaignId, campaignTitle, articleId, campaignVersion)));
        }

        public void SendBasketItemButtonEvent(string buttonLabel, string clientId, long contentId, string contentTitle, long campaignId, string campaignTitle, long articleId, string campaignVersion)
        {
            Send(m => m.SendEventWithCustomDimensions(EventCategory.BUTTON_PRESS, ActionType.PAGE_OPEN, buttonLabel, contentId,
                Dimensions(contentTitle, campaignId, campaignTitle, articleId, campaignVersion)));
        }

        public void SendOpenBasketPage(string buttonLabel, int itemsCount, int expiredItemsCount)
        {
            // For example, ("Basket", 5, 2) sends label "Basket/2" with value 5: the expired count
            // rides in the label and the item count is the value.
            Send(m => m.SendEvent(EventCategory.BUTTON_PRESS, ActionType.PAGE_OPEN, buttonLabel + "/" + expiredItemsCount, itemsCount));
        }
        #endregion

        #region Game events
        public void SendGameStartEvent(long gameId)
        {
            // The game id is both the label and the value.
            Send(m => m.SendEvent(EventCategory.GAME_START, ActionType.GAME_START, gameId.ToString(), gameId));
        }

        public void SendQuestionStartView(string breadCrumb, long gameId, int questionSequenceNo)
        {
            // The view path is breadcrumb, game id and question number, e.g. "Quiz/7/3".
            Send(m => m.SendView(breadCrumb + "/" + gameId + "/" + questionSequenceNo));
        }

        public void SendAnswerEvent(string buttonLabel, long gameId, int questionSequenceNo, int selectionIndex)
        {
            // The selected answer's index is the event value.
            Send(m => m.SendEvent(EventCategory.ANSWER, ActionType.QUESTION_ANSWER, buttonLabel + "/" + gameId + "/" + questionSequenceNo, selectionIndex));
        }

        public void SendCheckSuccessEvent(long gameId, int questionSequenceNo, string answerSelections, bool correct)
        {
            // The value is 1 when the answer was correct, 0 otherwise.
            Send(m => m.SendEvent(EventCategory.CHECK_SUCCESS, ActionType.CHECK_SUCCESS, gameId + "/" + questionSequenceNo + "/" + answerSelections, correct ? 1 : 0));
        }

        public void SendGameEndEvent(long gameId, int numberOfCorrectAnswers)
        {
            Send(m => m.SendEvent(EventCategory.GAME_END, ActionType.GAME_END, gameId.ToString(), numberOfCorrectAnswers));
        }

        public void SendHTMLGameEndEvent(int campaignId, string score)
        {
            // The label is "campaignId/score", and the campaign id is also the value.
            Send(m => m.SendEvent(EventCategory.GAME_END, ActionType.GAME_END, campaignId + "/" + score, campaignId));
        }
        #endregion

        #region Buttons
        public void SendDefaultButtonWithTextEvent(string buttonLabel, string text)
        {
            // This overload takes the button label in the action position and the text as the
            // label.
            Send(m => m.SendEvent(EventCategory.BUTTON_PRESS, buttonLabel, text, 0));
        }

        public void SendDefaultButtonPressEvent(string breadCrumb)
        {
            // The breadcrumb goes as the label of a PAGE_OPEN event, not as a view.
            Send(m => m.SendEvent(EventCategory.BUTTON_PRESS, ActionType.PAGE_OPEN, breadCrumb, 0));
        }
        #endregion
    }
}
