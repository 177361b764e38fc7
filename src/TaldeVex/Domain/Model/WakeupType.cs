/*
 * Wakeup kinds: pre-game or next game; Unknown is 999.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum WakeupType
    {
        PreGame,
        NextGame,
        Unknown = 999
    }
}
