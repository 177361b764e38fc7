/*
 * Serializable basket item states: new, active, expired, deleted or blocked.
 */
using System;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public enum BasketItemStatus
	{

        ACTIVE,
        EXPIRED,
        DELETED,
        BLOCKED,
        NEW

	}

}
