/*
 * Domain game mode; None, with value 0, is the default.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum GameMode
    {
        None,
        Live,
        PreRecorded,
        Static,
        Dynamic
    }
}
