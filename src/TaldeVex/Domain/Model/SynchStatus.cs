/*
 * Synchronisation state: not synched (the default), synched, or synching.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum SynchStatus
    {
        NOTSYNCHED, SYNCHED, SYNCHING
    }
}
