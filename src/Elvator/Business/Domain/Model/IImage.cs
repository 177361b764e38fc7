/*
 * A tinted image asset; GetAssets takes a loader that maps an asset and its type to an asset.
 */
using System;
using MisaTro.Model;
using UnityEngine;

namespace Elvator.Business.Domain.Model
{
    public interface IImage
    {
        Asset SourceUrl { get; }
        Color TintColor { get; }

        void GetAssets(Func<Asset, AssetType, Asset> loader);
    }
}
