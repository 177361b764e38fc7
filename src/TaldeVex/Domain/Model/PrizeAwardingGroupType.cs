/*
 * Rule types for how prizes are awarded to a group.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum PrizeAwardingGroupType
    {
        ONE2ONE,
        ONKNOCKOUT,
        SUBSETCORRECT,
        SCORE_BASED
    }
}
