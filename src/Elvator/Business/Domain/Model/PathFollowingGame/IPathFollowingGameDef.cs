/*
 * Defines a path-following game by its segments. Intro and countdown each have a label and a
 * duration. Play has three image layers, an overlay colour, path data, a score factor, error
 * bounds and a vibration threshold. An invalid-tilt label and an outro label with its duration
 * follow. VerifyAssets takes skipPath, which defaults to false.
 */
using System;
using MisaTro.Model;
using UnityEngine;

namespace Elvator.Business.Domain.Model.PathFollowingGame
{
    public interface IPathFollowingGameDef
    {
        Asset IntroBg { get; }
        ILabel IIntroLabel { get; }
        int IntroDuration { get; }

        ILabel ICountdownLabel { get; }
        int CountdownDuration { get; }

        Asset PlayImageBg { get; }
        Asset PlayImageMg { get; }
        Asset PlayImageFg { get; }
        Color PlayOverlayColor { get; }
        Asset PlayPathData { get; }
        float PlayScoreFactor { get; }
        float PlayMinError { get; }
        float PlayMaxError { get; }
        float PlayVibrationThreshold { get; }

        ILabel IInvalidTiltLabel { get; }

        ILabel IOutroLabel { get; }
        int OutroDuration { get; }

        void GetAssets(Func<Asset, AssetType, Asset> loader);
        void VerifyAssets(bool skipPath = false);
    }
}
