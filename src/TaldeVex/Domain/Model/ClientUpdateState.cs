/*
 * Whether the client needs no update, an update, or a forced update.
 */
using System;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public enum ClientUpdateState
	{
				NONE,
				UPDATE,
				FORCE_UPDATE

	}

}
