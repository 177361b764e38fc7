/*
 * Payment state for a trigger, with Unknown fixed at 999.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum TriggerState
    {
        HasPaid,
        HasNotPaid,
        Unknown = 999
    }
}
