/*
 * Holds eight colours, a background and a stroke for each of four answer button states: default,
 * selected, selected correct and selected incorrect.
 */
using MisaTro.Model;
using UnityEngine;

namespace Elvator.Business.Domain.Model.Game
{
    public interface IAnswerStatesDetails
    {
        Color AnsDefaultBgColor { get; }
        Color AnsDefaultStrokeColor { get; }
        Color AnsSelectedBgColor { get; }
        Color AnsSelectedCorrectBgColor { get; }
        Color AnsSelectedCorrectStrokeColor { get; }
        Color AnsSelectedIncorrectBgColor { get; }
        Color AnsSelectedIncorrectStrokeColor { get; }
        Color AnsSelectedStrokeColor { get; }
    }
}
