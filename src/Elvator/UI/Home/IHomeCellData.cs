/*
 * Title and image for one featured cell on the home screen.
 */
using UnityEngine;

namespace Elvator.UI.Home
{
    public interface IHomeCellData
    {
        string FeatureTitle { get; }
        Texture2D FeatureImage { get; }
    }
}
