/*
 * Sources for a question's alternate background, read through
 * IQuestionFormatting.BackgroundImageAlt.
 */
using System;
using MisaTro.Model;
using UnityEngine;

namespace Elvator.Business.Domain.Model.Game
{
    [Serializable]
    public enum AlternateBackgroundSource
    {
        NONE,
        GAME,
        DEFAULT,
        GAME_DEFAULT
    }
}
