using System;
using TaldeVex.Utility;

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
