/*
 * Gender values; ALL is a third value beside male and female.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum GenderType
    {
        MALE,
        FEMALE,
        ALL
    }
}
