/*
 * Serializable call-to-action kinds: none, scan, screen, add to calendar, or trigger.
 */
using System;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public enum CallToActionType
	{

        NONE,
        SCAN, 
        SCREEN, 
        ADD_TO_CAL, 
        TRIGGER

	}

}
