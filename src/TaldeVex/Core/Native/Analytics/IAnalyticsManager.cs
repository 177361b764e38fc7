/*
 * Analytics contract. Events carry a category and an action, given as enums or as free strings,
 * with optional custom dimensions. Page views can likewise carry one dimension or several. The
 * contract also covers player setup and exception reporting, and SessionStarted reports whether a
 * session is active.
 */
using System;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Native.Analytics
{
	public interface IAnalyticsManager
	{
		bool SessionStarted {get;}
		
		/// <summary>
		/// Every event overload also carries a button name and a long value.
		/// </summary>
		void SendEvent(EventCategory category, ActionType action, string buttonName, long aValue);
		
		void SendEvent(string category, string action, string buttonName, long aValue);
		
		void SendEvent(EventCategory category, string action, string buttonName, long aValue);
		
		void SendEventWithCustomDimension(EventCategory category, ActionType action, string buttonName, long aValue, CustomDimensionType customDimensionType, string dimensionValue);
		
		void SendEventWithCustomDimensions(EventCategory category, ActionType action, string buttonName, long aValue, CustomDimension[] customDimensions);
		
		void SendEventWithCustomDimensions(EventCategory category, string action, string buttonName, long aValue, CustomDimension[] customDimensions);

		void SendEventWithCustomDimensions(string category, string action, string buttonName, long aValue, CustomDimension[] customDimensions);
		
		void SendView(string page);

		void SendViewWithCustomDimension(string page, CustomDimensionType customDimensionType, string dimensionValue);
		
		void SendViewWithCustomDimensions(string page, CustomDimension[] customDimensions);
		
		/// <summary>
		/// Age is nullable, so an unknown age can be passed as null alongside the gender choice.
		/// </summary>
		void InitPlayer(String applicationId, int? age, Player.GenderChoice genderChoice);
		
		void SendException(String description, bool fatal);
		
	}
}
