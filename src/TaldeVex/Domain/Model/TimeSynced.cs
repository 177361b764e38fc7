/*
 * Boolean-like enum; FALSE is 0 and TRUE is 1.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum TimeSynced
    {
        FALSE,
        TRUE
    }
}
