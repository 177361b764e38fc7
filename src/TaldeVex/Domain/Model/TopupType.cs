/*
 * Top-up card kinds, numbered 0 to 7 starting at UleCard.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum TopupType
    {
        UleCard, CMCard, NUCard, CTCard, LMCard, FMCard, ZMCard, JMCard
    }
}
