/*
 * Known placeholder keys; NONE is the zero default.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum PlaceHolderKey
    {
        NONE,
        CAMPAIGN_SCORE
    }
}
