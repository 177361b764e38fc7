/*
 * Path-following run mode, separate from TaldeVex.Domain.Model.GameMode despite the shared name.
 */
using MisaTro.Model;
using UnityEngine;

namespace Elvator.UI.Games.PathFollowing
{
    public enum GameMode
    {
        NORMAL,
        PLAYBACK,
        RECORD
    }
}
