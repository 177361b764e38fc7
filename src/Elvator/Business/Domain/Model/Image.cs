/*
 * Holds an optional asset and a tint color, and saves and restores both through ISerializable
 * under a version number. The restoring constructor reads the version that GetObjectData wrote.
 * CreateFromColor makes a color-only image, and GetAssets swaps the asset for whatever a given
 * loader returns.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;
using MisaTro.Model;

namespace Elvator.Business.Domain.Model
{
    [Serializable]
    public class Image : IImage, ISerializable
    {
        public const int BINARY_SERIALIZATION_VERSION = 1;

        public Image()
        {
        }

        public Image(Asset sourceUrl, Color tintColor)
        {
            this.SourceUrl = sourceUrl;
            TintColor = tintColor;
        }

        public Image(SerializationInfo info, StreamingContext context)
        {
            int binarySerializationVersion;

            try
            {
                binarySerializationVersion = (int)info.GetValue("binarySerializationVersion", typeof(int));
            }
            catch
            {
                // If the stored version is missing or can't be read, the data is treated as the
                // current version, so both fields below are still read.
                binarySerializationVersion = BINARY_SERIALIZATION_VERSION;
            }

            // Every version from 1 upward reads the same two fields; a stored version below 1
            // leaves both at their defaults.
            if (binarySerializationVersion >= 1)
            {
                SourceUrl = (Asset)info.GetValue("sourceUrl", typeof(Asset));
                TintColor = (Color)info.GetValue("tintColor", typeof(Color));
            }
        }

        #region IImage implementation
        public Asset SourceUrl { get; set; }

        public Color TintColor { get; set; }
        #endregion
        public static Image CreateFromColor(Color color)
        {
            // With a null asset the image is only a color, and ToString prints "null" for it.
            var image = new Image(null, color);

            return image;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("binarySerializationVersion", BINARY_SERIALIZATION_VERSION, typeof(int));
            info.AddValue("sourceUrl", SourceUrl, typeof(Asset));
            info.AddValue("tintColor", TintColor, typeof(Color));
        }

        public void GetAssets(Func<Asset, AssetType, Asset> loader)
        {
            // The loader gets the current asset, which may be null, along with AssetType.IMAGE,
            // and its result replaces SourceUrl.
            SourceUrl = loader(SourceUrl, AssetType.IMAGE);
        }

        public override string ToString()
        {
            return string.Format("[Image: SourceUrl={0}, TintColor={1}]", (SourceUrl == null ? "null" : SourceUrl.ToString()), TintColor);
        }
    }
}
