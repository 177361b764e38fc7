/*
 * Describes one answer button: its rectangle, the value it returns, its background, stroke,
 * foreground and label, an id, and its colour rules. GetAssets takes an asset loader.
 */
using System;
using MisaTro.Model;
using UnityEngine;
using System.Collections.Generic;

namespace Elvator.Business.Domain.Model.Game
{
    public interface IButtonElement
    {
        Rect Position { get; }
        string ReturnValue { get; }
        IImage IBg { get; }
        IImage IStroke { get; }
        IImage IFg { get; }
        ILabel ILabel { get; }
        List<IAnswerButtonRule> IAnswerButtonRules { get; }
        string Id { get; }

        void GetAssets(Func<Asset, AssetType, Asset> loader);
    }
}
