/*
 * Names the part of an answer button that a colour rule targets.
 */
using System;
using MisaTro.Model;
using UnityEngine;

namespace Elvator.Business.Domain.Model.Game
{
    [Serializable]
    public enum RuleElementType
    {
        BG,
        STROKE,
        FG,
        TEXT
    }
}
