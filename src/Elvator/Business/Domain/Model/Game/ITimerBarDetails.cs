/*
 * Gives where the timer bar is drawn and whether it is shown.
 */
using MisaTro.Model;
using UnityEngine;

namespace Elvator.Business.Domain.Model.Game
{
    public interface ITimerBarDetails
    {
        Rect Position { get; }
        bool Visible { get; }
    }
}
