/*
 * Which game a theme is for; Unknown is 999.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum ThemeType
    {
        CurrentGame,
        NextGame,
        Unknown = 999
    }
}
