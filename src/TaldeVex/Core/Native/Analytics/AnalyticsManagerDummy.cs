/*
 * Implements IAnalyticsManager with methods that do nothing. Code holding this instead of
 * AnalyticsManager can make every analytics call without sending anything and without calling
 * GetInstance. All arguments, nulls included, are ignored, and no state is kept.
 */
namespace TaldeVex.Core.Native.Analytics
{
    public class AnalyticsManagerDummy : IAnalyticsManager
    {	    
        public AnalyticsManagerDummy()
        { }

		public void SendEvent (EventCategory category, ActionType action, string buttonName, long aValue)
        {}

		public void SendEvent (string category, string action, string buttonName, long aValue)
		{}
		
		public void SendEvent (EventCategory category, string action, string buttonName, long aValue)
		{}
		
		public void SendEventWithCustomDimension (EventCategory category, ActionType action, string buttonName, long aValue, CustomDimensionType customDimensionType, string dimensionValue)
		{}

		public void SendEventWithCustomDimensions (EventCategory category, ActionType action, string buttonName, long aValue, CustomDimension[] customDimensions)
		{}

		public void SendEventWithCustomDimensions (EventCategory category, string action, string buttonName, long aValue, CustomDimension[] customDimensions)
		{}

		public void SendEventWithCustomDimensions (string category, string action, string buttonName, long aValue, CustomDimension[] customDimensions)
		{}

        public void SendView(string page)
		{}

        public void SendViewWithCustomDimension(string page, CustomDimensionType customDimensionType, string dimensionValue)
		{}

        public void SendViewWithCustomDimensions(string page, CustomDimension[] customDimensions)
		{}

		public void InitPlayer(string applicationId, int? age, Domain.Model.Player.GenderChoice genderChoice)
		{}

        public void SendException(string description, bool fatal)
		{}

		/// <summary>
		/// Always false, because no session is ever started.
		/// </summary>
		public bool SessionStarted 
		{
			get
			{
				return false;
			}
		}
		
    }
}
