/*
 * Holds one ControllerInstafab field per screen or flow. Other code reaches them through the
 * static Instance and reads each field's Controller property, as StartupFlow does. Init publishes
 * the instance and creates an empty map of goodies view controllers before running the base
 * class's Init.
 */
using System.Collections.Generic;
using Elvator.UI.Goodies;
using JaldaTor.Control;
using JaldaTor.Helpers;

namespace Elvator.UI.Master
{
    public class UIControllerLibrary : UIControllerLibraryBase
    {
        /// <summary>
        /// Null until Init runs; each later Init call replaces it with the instance that called
        /// Init.
        /// </summary>
        public static UIControllerLibrary Instance;

        #region Flows
        /// <summary>
        /// None of these fields is assigned in this class. Any field left unassigned is null, and
        /// reading its Controller then throws NullReferenceException.
        /// </summary>
        public ControllerInstafab AboutElvator;
        public ControllerInstafab ButtonPatternsGame;
        public ControllerInstafab ButtonPatternsGameFlow;
        public ControllerInstafab ChangePassword;
        public ControllerInstafab CinemaSelect;
        public ControllerInstafab Cinemode;
        public ControllerInstafab City;
        public ControllerInstafab CompetitionEntry;
        public ControllerInstafab ContentDetail;
        public ControllerInstafab Coupon;
        public ControllerInstafab CouponEntry;
        public ControllerInstafab CreateAccount;
        public ControllerInstafab Credits;
        public ControllerInstafab DateOfBirth;
        public ControllerInstafab FAQ;
        public ControllerInstafab ForgottenPassword;
        public ControllerInstafab Gender;
        public ControllerInstafab Goodies;
        public ControllerInstafab Home;
        public ControllerInstafab HTMLGamesWebView;
        public ControllerInstafab Loader;
        public ControllerInstafab LocationFlow;
        public ControllerInstafab Location;
        public ControllerInstafab Menu;
        public ControllerInstafab NavBar;
        public ControllerInstafab Onboarding_CN;
        public ControllerInstafab Onboarding_EN;
        public ControllerInstafab PathFollowingGame;
        public ControllerInstafab PathFollowingGameFlow;
        public ControllerInstafab PrivacyPolicy;
        public ControllerInstafab PopupNative;
        public ControllerInstafab PopupWebView;
        public ControllerInstafab QuizFlow;
        public ControllerInstafab QuizViewLegacy;
        public ControllerInstafab QuizViewFlexible;
        public ControllerInstafab QuestionFlowLegacy;
        public ControllerInstafab QuestionFlowFlexible;
        public ControllerInstafab Scan;
        public ControllerInstafab Settings;
        public ControllerInstafab SignIn;
        public ControllerInstafab SocialControl;
        public ControllerInstafab Spinner;
        public ControllerInstafab TAndC;
        public ControllerInstafab UpdatePersonalInformation;
        public ControllerInstafab VisitSiteWebView;
        public ControllerInstafab WebView;
        public ControllerInstafab TabMenu;
        #endregion

        #region Controllers
        /// <summary>
        /// Keyed by string. Only this class can replace the dictionary, but callers can still add
        /// and remove entries.
        /// </summary>
        public Dictionary<string, GoodiesViewController> GoodiesControllers { get; private set; }
        #endregion
     
        public override void Init()
        {
            // Instance and GoodiesControllers are set before base.Init, so anything reached from
            // the base initialisation already sees both. Calling Init again replaces the map with
            // a new, empty dictionary.
            Instance = this;
            GoodiesControllers = new Dictionary<string, GoodiesViewController>();
           
            base.Init();
        }
    }
}
