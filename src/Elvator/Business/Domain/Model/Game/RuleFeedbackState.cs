/*
 * Gives the answer feedback a colour rule applies to: none, correct or incorrect.
 */
using System;
using MisaTro.Model;
using UnityEngine;

namespace Elvator.Business.Domain.Model.Game
{
    [Serializable]
    public enum RuleFeedbackState
    {
        NONE,
        CORRECT,
        INCORRECT
    }
}
