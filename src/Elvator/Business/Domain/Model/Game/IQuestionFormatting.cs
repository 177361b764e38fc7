/*
 * Describes the layout of one question, identified by QuestionSequenceNumber: a background image
 * and an alternate background source, a grid with its UseGrid flag, status and title elements,
 * answer buttons, and colour rules. GetAssets takes an asset loader.
 */
using System;
using System.Collections.Generic;
using MisaTro.Model;
using UnityEngine;

namespace Elvator.Business.Domain.Model.Game
{
    public interface IQuestionFormatting
    {
        int QuestionSequenceNumber { get; }
        Asset BackgroundImage { get; }
        AlternateBackgroundSource BackgroundImageAlt { get; }
        bool UseGrid { get; }
        IGridDetails IGridDetails { get; }
        IFixedElement IStatus { get; }
        IFixedElement ITitle { get; }
        List<IButtonElement> IButtonElements { get; }
        List<IAnswerButtonRule> IAnswerButtonRules { get; }

        void GetAssets(Func<Asset, AssetType, Asset> loader);
    }
}
