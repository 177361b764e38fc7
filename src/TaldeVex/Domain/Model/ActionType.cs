/*
 * Serializable campaign action kinds, such as basket, game, popup or instant.
 */
using System;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public enum ActionType
	{
				BASKET,
        INSTANTANEOUS, 
        GAME, 
        POPUP, 
        BASEBALLCARD,
        INSTANT_NO_BASKET
	}

}
