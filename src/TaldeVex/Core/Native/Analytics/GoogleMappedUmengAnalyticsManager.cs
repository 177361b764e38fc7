/*
 * Analytics through Umeng, with the Google Analytics model mapped onto it: the event category is the
 * Umeng event id, action and label (button name) go as attributes together with the custom
 * dimensions set so far (they stay set, as on a Google tracker), and a view ends the previous page
 * and starts the new one.
 */
using System.Collections.Generic;
using Debug = MisaTro.Services.Debug;

namespace TaldeVex.Core.Native.Analytics
{
    /// <summary>
    /// Obtained only through GetInstance, because the constructor is private; every event and view
    /// goes out through the static UmengServiceManager calls.
    /// </summary>
    public class GoogleMappedUmengAnalyticsManager : AnalyticsManager
    {
        #region Private Declarations
        /// <summary>
        /// Single shared instance; padlock guards its creation and also the swap of currentPage in
        /// SendView.
        /// </summary>
        private static GoogleMappedUmengAnalyticsManager instance;
        private static readonly object padlock = new object();

        /// <summary>
        /// Dimensions set so far, keyed by the CustomDimensionType name; each one is attached to
        /// every later event until it is set to null. Access goes through a lock on the dictionary
        /// itself, separate from padlock.
        /// </summary>
        private readonly Dictionary<string, string> dimensions = new Dictionary<string, string>();
        /// <summary>
        /// Page last passed to SendView, so the next view can end it before starting its own.
        /// </summary>
        private string currentPage;

        private GoogleMappedUmengAnalyticsManager()
        {
        }
        #endregion

        #region Factory Method
        /// <summary>
        /// Locks on every call, not just the first, so concurrent first callers still share one
        /// instance.
        /// </summary>
        public static GoogleMappedUmengAnalyticsManager GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                    instance = new GoogleMappedUmengAnalyticsManager();
                return instance;
            }
        }
        #endregion

        #region Mapping
        /// <summary>
        /// A null value removes the dimension; any other value, empty included, replaces it. For
        /// example, AGE set to "30" and then to null is dropped from later events.
        /// </summary>
        private void SetDimension(CustomDimensionType type, string value)
        {
            lock (dimensions)
            {
                if (value == null)
                    dimensions.Remove(type.ToString());
                else
                    dimensions[type.ToString()] = value;
            }
        }

        /// <summary>
        /// A null array does nothing and null entries are skipped; entries are applied in order, so
        /// when two share a type the later value is kept.
        /// </summary>
        private void SetDimensions(CustomDimension[] customDimensions)
        {
            if (customDimensions == null)
                return;
            foreach (CustomDimension dimension in customDimensions)
            {
                if (dimension != null)
                    SetDimension(dimension.Type, dimension.Value);
            }
        }

        /// <summary>
        /// Copies the dimensions under the lock so the Umeng call runs outside it and later changes
        /// can't alter this event; action and label are added only when not null or empty. With
        /// GENDER set to MALE, action TAP and an empty button name, the attributes are GENDER=MALE
        /// and action=TAP.
        /// </summary>
        private void Track(string category, string action, string buttonName, long aValue)
        {
            Dictionary<string, string> attributes;
            lock (dimensions)
                attributes = new Dictionary<string, string>(dimensions);
            if (!string.IsNullOrEmpty(action))
                attributes["action"] = action;
            if (!string.IsNullOrEmpty(buttonName))
                attributes["label"] = buttonName;
            Debug.LogDebug(this, "Umeng event " + category + " " + action + " " + buttonName + " " + aValue);
            UmengServiceManager.TrackEventWithAttributesAndValue(category, attributes, aValue);
        }
        #endregion

        #region override methods
        public override void SendEvent(EventCategory category, ActionType action, string buttonName, long aValue)
        {
            Track(category.ToString(), action.ToString(), buttonName, aValue);
        }

        public override void SendEvent(string category, string action, string buttonName, long aValue)
        {
            Track(category, action, buttonName, aValue);
        }

        public override void SendEvent(EventCategory category, string action, string buttonName, long aValue)
        {
            Track(category.ToString(), action, buttonName, aValue);
        }

        /// <summary>
        /// The dimension is stored before sending, so it travels with this event and stays on all
        /// later ones.
        /// </summary>
        public override void SendEventWithCustomDimension(EventCategory category, ActionType action, string buttonName, long aValue, CustomDimensionType customDimensionType, string dimensionValue)
        {
            SetDimension(customDimensionType, dimensionValue);
            SendEvent(category, action, buttonName, aValue);
        }

        public override void SendEventWithCustomDimensions(EventCategory category, ActionType action, string buttonName, long aValue, CustomDimension[] customDimensions)
        {
            SetDimensions(customDimensions);
            SendEvent(category, action, buttonName, aValue);
        }

        public override void SendEventWithCustomDimensions(EventCategory category, string action, string buttonName, long aValue, CustomDimension[] customDimensions)
        {
            SetDimensions(customDimensions);
            SendEvent(category, action, buttonName, aValue);
        }

        public override void SendEventWithCustomDimensions(string category, string action, string buttonName, long aValue, CustomDimension[] customDimensions)
        {
            SetDimensions(customDimensions);
            SendEvent(category, action, buttonName, aValue);
        }

        /// <summary>
        /// The swap happens under padlock, so each view ends exactly the page that was current
        /// before it. The first view has no previous page and only starts; sending the same page
        /// again ends and restarts it.
        /// </summary>
        public override void SendView(string page)
        {
            string previous;
            lock (padlock)
            {
                previous = currentPage;
                currentPage = page;
            }
            if (!string.IsNullOrEmpty(previous))
                UmengServiceManager.OnPageEnd(previous);
            UmengServiceManager.OnPageStart(page);
        }

        public override void SendViewWithCustomDimension(string page, CustomDimensionType customDimensionType, string dimensionValue)
        {
            SetDimension(customDimensionType, dimensionValue);
            SendView(page);
        }

        public override void SendViewWithCustomDimensions(string page, CustomDimension[] customDimensions)
        {
            SetDimensions(customDimensions);
            SendView(page);
        }

        /// <summary>
        /// An empty applicationId or a null age leaves any earlier value in place, while the gender
        /// is always overwritten with its enum name.
        /// </summary>
        public override void InitPlayer(string applicationId, int? age, Domain.Model.Player.GenderChoice genderChoice)
        {
            if (!string.IsNullOrEmpty(applicationId))
                SetDimension(CustomDimensionType.APPLICATION_ID, applicationId);
            if (age != null)
                SetDimension(CustomDimensionType.AGE, age.Value.ToString());
            SetDimension(CustomDimensionType.GENDER, genderChoice.ToString());
        }

        public override void SendException(string description, bool fatal)
        {
            // A fatal report is prefixed, so ("crash", true) sends "FATAL: crash" and ("crash",
            // false) sends "crash".
            UmengServiceManager.ReportError((fatal ? "FATAL: " : string.Empty) + description);
        }
        #endregion
    }
}
