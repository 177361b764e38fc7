/*
 * Scheduling kind of a game: scheduled, orchestrated or on demand.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum GameType
    {
        SCHEDULED,
        ORCHESTRATED,
        ONDEMAND
    }
}
