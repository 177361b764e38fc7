/*
 * Downloads an image from a URL in a coroutine and writes it into the existing main texture of a
 * given material, recording the request in the app's debug info while it runs. A failure is logged
 * and recorded as an error, and the texture is left unchanged.
 */
using UnityEngine;
using System.Collections;

public class TextureDownloader : MonoBehaviour {
	public string URL {get; private set;}
	private Material Mat;

	public void DownloadTexture(string url, Material mat) {
		
		if (string.IsNullOrEmpty(url)) {
			throw new System.ArgumentNullException("url");
		}
		if (mat == null) {
			throw new System.ArgumentNullException("mat");
		}
		this.URL = url;
		this.Mat = mat;
		
		// Runs on this MonoBehaviour, so the download stops if the component or its GameObject is
		// destroyed or deactivated.
		StartCoroutine(DownloadTextureAsync());
	}

	private IEnumerator DownloadTextureAsync() {
		// Copied to a local before the yield so that a later DownloadTexture call that replaces
		// Mat does not redirect this download.
		Material mat = this.Mat;
		WWW www = new WWW(this.URL);
		Elvator.Core.AppController.Instance.debugInfo.AddWWWRequest(this.URL);
		yield return www;
		
		
		if (www.error != null) {
			Elvator.Core.AppController.Instance.debugInfo.AddErrorWWWRequest(www.url);
			MisaTro.Services.Debug.LogError("Error downloading texture from url: error = " + www.error, MisaTro.Services.Debug.LogTag.Untagged);
		}
		else {
			Elvator.Core.AppController.Instance.debugInfo.RemoveWWWRequest(www.url);
			// Writes into the texture object already on the material, so the material shows the
			// image without reassignment; mainTexture must be a Texture2D for the cast.
			www.LoadImageIntoTexture((Texture2D) mat.mainTexture);
		}
		www.Dispose();

	}
	
}
