/*
 * Persists any serializable object under a string key, as one BinaryFormatter file in a Storage
 * folder below the application persistence path. That path is read from the core controller at
 * Initialize. Keys are made file-name safe, and writes go to a temporary file that is then moved
 * over the target. Reads turn any failure into ApplicationException, which the settings and flag
 * stores catch in order to drop the entry. Getting, setting, removing and resetting share one
 * lock, so they never interleave.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using MisaTro.Services;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// Keeps serialized objects, one file per key, in the storage directory under the application persistance path.
    /// </summary>
    public class StorageController : IBaseController
    {
        private const string STORAGE_DIRECTORY = "Storage";
        private const string DOWNLOADS_DIRECTORY = "Downloads";

        private readonly object padlock = new object();

        public string ApplicationPersistancePath { get; private set; }

        public void Initialize()
        {
            ApplicationPersistancePath = ControllerRepository.GetCoreControllerInstance().ApplicationPersistancePath;
            Directory.CreateDirectory(GetStorageRoot());
        }

        public string GetStorageDirectory()
        {
            // Returns only the folder name, not the full root path under the persistence
            // directory.
            return STORAGE_DIRECTORY;
        }

        private string GetStorageRoot()
        {
            return Path.Combine(ApplicationPersistancePath, STORAGE_DIRECTORY);
        }

        private string GetFilePath(string key)
        {
            // Each invalid file-name character becomes an underscore, so the keys "a/b" and "a_b"
            // map to the same file.
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                key = key.Replace(c, '_');
            }
            // For example, the key "SettingsController.settings" becomes
            // SettingsController.settings.bin inside the Storage root.
            return Path.Combine(GetStorageRoot(), key + ".bin");
        }

        /// <summary>
        /// The stored object, or null when the key holds nothing. Throws ApplicationException when the entry can't be read back.
        /// </summary>
        public object GetValue(string key)
        {
            lock (padlock)
            {
                string path = GetFilePath(key);
                // A missing file means the key is unset, so null is returned rather than an
                // exception.
                if (!File.Exists(path))
                {
                    return null;
                }
                try
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        return new BinaryFormatter().Deserialize(stream);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(this, "Could not read stored value [" + key + "]: " + e.Message);
                    // Callers only need to catch ApplicationException, and the original error is
                    // kept as the inner exception.
                    throw new ApplicationException("Corrupt storage entry [" + key + "]", e);
                }
            }
        }

        public void SetValue(string key, object value)
        {
            lock (padlock)
            {
                string path = GetFilePath(key);
                // The folder is recreated here, so a write still succeeds if the root was deleted
                // after Initialize.
                Directory.CreateDirectory(GetStorageRoot());
                // The value is serialized into a .tmp file first. If serialization throws, the
                // existing entry is left as it was. File.Move with overwrite true then replaces
                // the old file.
                string tmpPath = path + ".tmp";
                using (FileStream stream = File.Create(tmpPath))
                {
                    new BinaryFormatter().Serialize(stream, value);
                }
                File.Move(tmpPath, path, true);
            }
        }

        public void RemoveValue(string key)
        {
            lock (padlock)
            {
                string path = GetFilePath(key);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }

        public bool FileExists(string absolutePath)
        {
            return File.Exists(absolutePath);
        }

        /// <summary>
        /// The local path where the file downloaded from that url is kept.
        /// </summary>
        public string GetStoragePath(string url)
        {
            // For an absolute url, only the last segment of its path is kept, so any query is
            // dropped: a path of /a/clip.mp3 gives clip.mp3. A relative url is taken as a path
            // directly.
            string name = Path.GetFileName(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).AbsolutePath : url);
            return Path.Combine(GetStorageRoot(), DOWNLOADS_DIRECTORY, name);
        }

        public void ResetStorage()
        {
            lock (padlock)
            {
                Debug.LogInfo(this, "Resetting storage");
                if (Directory.Exists(GetStorageRoot()))
                {
                    // The recursive delete removes every stored entry, including the Downloads
                    // folder that GetStoragePath points into.
                    Directory.Delete(GetStorageRoot(), true);
                }
                Directory.CreateDirectory(GetStorageRoot());
            }
        }
    }
}
