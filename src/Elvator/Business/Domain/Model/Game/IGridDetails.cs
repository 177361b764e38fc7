/*
 * Describes a question grid by origin, cell size and number of cells as Vector2D, with background,
 * stroke and foreground images and a UseDefault flag.
 */
using System;
using MisaTro.Model;
using UnityEngine;

namespace Elvator.Business.Domain.Model.Game
{
    public interface IGridDetails
    {
        Vector2D Origin { get; }
        Vector2D CellSize { get; }
        Vector2D NumberOfCells { get; }
        bool UseDefault { get; }
        IImage IBg { get; }
        IImage IStroke { get; }
        IImage IFg { get; }

        void GetAssets(Func<Asset, AssetType, Asset> loader);
    }
}
