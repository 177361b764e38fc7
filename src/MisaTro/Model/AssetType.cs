/*
 * Kinds of asset content, passed with an Asset to loaders.
 */
using System;

namespace MisaTro.Model
{
    [Serializable]
    public enum AssetType
    {
        TEXT,
        IMAGE,
        AUDIO,
        VIDEO,
        LINK,
        BINARY,
        COLOR,
        ZIP
    }
}
