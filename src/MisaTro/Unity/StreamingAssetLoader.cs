using System;
using System.IO;
using UnityEngine;
using MisaTro.Model;
using MisaTro.Services;
using Debug = MisaTro.Services.Debug;

namespace MisaTro.Unity
{
    public class StreamingAssetLoader
    {
        public static string cachedStreamingAssetsPath = null;

        public static void Init()
        {
            // it is important to cache this string as calling it too many times appears to cause problems on Android
            string path = Application.streamingAssetsPath;
            cachedStreamingAssetsPath = path;
        }

        /// <summary>
        /// Loads an image asset from the 'StreamingAssets' folder.
        /// </summary>
        /// <param name="key">The path to the file in the 'StreamingAssets' folder.</param>
        public static Asset Load(string key)
        {
            if (string.IsNullOrEmpty(key))
                throw new System.ArgumentNullException();

            if (Application.platform == RuntimePlatform.Android || Application.platform==RuntimePlatform.OSXWebPlayer || Application.platform==RuntimePlatform.WindowsWebPlayer)
                throw new System.NotImplementedException();

            string path = cachedStreamingAssetsPath + "/" + key;

            if(File.Exists(path)){
                // Default path
            }else if(File.Exists(path + ".jpg")){
                path = path + ".jpg";
            }else if(File.Exists(path + ".png")){
                path = path + ".png";
            }else{
                Debug.LogWarning("Loading asset from streaming assets failed; no file at path = " + path);
                return null;
            }

            Debug.LogDebug("Loading asset from streaming assets; path = " + path);

            // Read file as data

            byte[] data = File.ReadAllBytes(path);

            // Create asset from raw data

            Asset asset = new Asset(key, AssetType.IMAGE, data);

            return asset;
        }
    }
}
