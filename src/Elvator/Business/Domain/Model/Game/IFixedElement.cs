/*
 * A positioned label and image, used for a question's status and title.
 */
using System;
using MisaTro.Model;
using UnityEngine;

namespace Elvator.Business.Domain.Model.Game
{
    public interface IFixedElement
    {
        Rect Position { get; }
        ILabel ILabel { get; }
        IImage IImage { get; }

        void GetAssets(Func<Asset, AssetType, Asset> loader);
    }
}
