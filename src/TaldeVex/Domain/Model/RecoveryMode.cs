/*
 * Recovery modes MANUAL 0 and GPS 1, with UNKNOWN at 999.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum RecoveryMode
    {
        MANUAL,
        GPS,
        UNKNOWN = 999
    }
}
