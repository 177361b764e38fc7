/*
 * Phases of a path-following game, from intro through countdown, gameplay and outro to end.
 */
using MisaTro.Model;
using UnityEngine;

namespace Elvator.UI.Games.PathFollowing
{
    public enum GameSegment
    {
        INTRO,
        COUNTDOWN,
        GAMEPLAY,
        OUTRO,
        END
    }
}
