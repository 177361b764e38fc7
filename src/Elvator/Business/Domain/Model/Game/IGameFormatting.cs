/*
 * Describes the layout of one campaign's game: orientation, timer bar, game-wide answer colour
 * rules and a list of per-question formattings. GetAssets takes an asset loader.
 */
using System;
using System.Collections.Generic;
using MisaTro.Model;
using UnityEngine;

namespace Elvator.Business.Domain.Model.Game
{
    public interface IGameFormatting
    {
        long CampaignId { get; }
        ScreenOrientation Orientation { get; }
        ITimerBarDetails ITimerBarDetails { get; }
        List<IAnswerButtonRule> IAnswerButtonRules { get; }
        List<IQuestionFormatting> IQuestionFormattings { get; }

        void GetAssets(Func<Asset, AssetType, Asset> loader);
    }
}
