/*
 * Downloads the credits image named by the config on a background thread at start-up and hands it
 * out as an Asset. Initialize first stores an Asset without bytes, so GetCreditsTextureAsset never
 * returns null once Initialize has run. When the bytes arrive through the asset cache, the field
 * is replaced by an Asset carrying them and OnConfigAssetsLoaded is posted.
 */
using System.Threading;
using Elvator.Services;
using MisaTro.Model;
using MisaTro.Services;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// The images the config names (the credits image, Credits.ImageURL): downloaded in the
    /// background at start, then OnConfigAssetsLoaded is posted.
    /// </summary>
    public class AssetConfigController : IBaseController
    {
        private Asset creditsTextureAsset;

        public AssetConfigController()
        {
        }

        public void Initialize()
        {
            Debug.LogInfo(this, "Initializing");
            string url = ControllerRepository.GetConfigControllerInstance().CreditsURL;
            // Set before the url check so an empty url still leaves an Asset, without bytes, for
            // the getter.
            creditsTextureAsset = new Asset(url, AssetType.IMAGE, null);
            if (string.IsNullOrEmpty(url))
                return;
            Thread thread = new Thread(() =>
            {
                try
                {
                    byte[] bytes = ControllerRepository.GetAssetCacheControllerInstance().GetAsset(url);
                    // A failed download leaves the byteless asset in place and posts nothing.
                    if (bytes == null)
                        return;
                    creditsTextureAsset = new Asset(url, AssetType.IMAGE, bytes);
                    // Observers should re-read GetCreditsTextureAsset here, since the field now
                    // points to a new Asset object rather than the first one.
                    NotificationCenter.PostNotification(new ElvatorNotification.OnConfigAssetsLoaded { sender = this });
                }
                catch (System.Exception e) { Debug.LogWarning(this, "Config assets not loaded", e); }
            }) { IsBackground = true, Name = "ConfigAssets" };
            thread.Start();
            Elvator.Core.AppController.Instance.debugInfo.AddThread(thread, "ConfigAssets");
        }

        public Asset GetCreditsTextureAsset()
        {
            return creditsTextureAsset;
        }
    }
}
