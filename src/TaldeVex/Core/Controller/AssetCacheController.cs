using System;
using System.IO;
using MisaTro.Services;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// The local copies of the files downloaded from the server (images, bundles, AR datasets),
    /// kept where StorageController.GetStoragePath puts them.
    /// </summary>
    public class AssetCacheController : IBaseController
    {
        private readonly object padlock = new object();

        public AssetCacheController()
        {
        }

        public void Initialize()
        {
            Debug.LogInfo(this, "Initializing");
        }

        /// <summary>
        /// The bytes of the file at that url: the local copy, else downloaded and kept. Null when
        /// the download fails.
        /// </summary>
        public byte[] GetAsset(string url)
        {
            StorageController storage = ControllerRepository.GetStorageControllerInstance();
            string path = storage.GetStoragePath(url);
            try
            {
                lock (padlock)
                {
                    if (storage.FileExists(path))
                        return File.ReadAllBytes(path);
                }
                byte[] bytes = ControllerRepository.GetDataControllerInstance().GetAssetFromServer(url);
                if (bytes == null)
                    return null;
                lock (padlock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, bytes);
                }
                return bytes;
            }
            catch (Exception e)
            {
                Debug.LogWarning(this, "Asset download failed for " + url + ": " + e.Message);
                return null;
            }
        }

    }
}
