/*
 * Says whether a colour rule applies to an unselected or a selected button.
 */
using System;
using MisaTro.Model;
using UnityEngine;

namespace Elvator.Business.Domain.Model.Game
{
    [Serializable]
    public enum RuleSelectedState
    {
        UNSELECTED,
        SELECTED
    }
}
