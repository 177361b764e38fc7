/*
 * Gives the colour one answer-button element takes for a combination of selection and feedback
 * state.
 */
using MisaTro.Model;
using UnityEngine;

namespace Elvator.Business.Domain.Model.Game
{
    public interface IAnswerButtonRule
    {
        RuleElementType ElementType { get; }
        RuleSelectedState SelectedState { get; }
        RuleFeedbackState FeedbackState { get; }
        Color Color { get; }
    }
}
