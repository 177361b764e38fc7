/*
 * Serializable campaign kinds, from default and game to HTML game and app customisation.
 */
using System;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public enum CampaignType
	{

				DEFAULT,
				GAME,
        TIMED,
        PROMOTIONAL,
        BRANDED,
        PATH_FOLLOWING,
        HTML_GAME,
				APP_CUSTOMISATION

	}

}
