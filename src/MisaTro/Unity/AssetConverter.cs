/*
 * Turns downloaded assets into Unity values: image assets into Texture2D objects and colour assets
 * into Color values. A null or unnamed asset yields null with a warning, while a wrong asset type
 * throws. ToTexture2D returns the asset's Texture when one is already set, and otherwise decodes
 * Data into a new texture. Colour text is read as comma-separated components from 0 to 255.
 */
using UnityEngine;
using MisaTro.Model;
using MisaTro.Services;
using Debug = MisaTro.Services.Debug;

namespace MisaTro.Unity {
  
  public static class AssetConverter {
    
    public static Texture2D ToTexture2D(Asset asset)
    {
    	if (asset == null)
      {
        Debug.LogWarning("ToTexture2D: failed, asset is null!", Debug.LogTag.Untagged);
        return null;
      }
    	
    	if (string.IsNullOrEmpty(asset.Name))
      {
        Debug.LogWarning("ToTexture2D: failed, asset has no name!", Debug.LogTag.Untagged);
        return null;
      }
      
      if (asset.Type != AssetType.IMAGE)
      {
        throw new System.ApplicationException("Asset [" + asset.ToString() + "] cannot be converted to texture");
      }
      
      if (asset.Texture != null)
      {
      	return asset.Texture;
      }
      
      if (asset.Data == null)
      {
      	Debug.LogDebug("ToTexture2D: failed, asset.Data is null for asset.Name = " + asset.Name, Debug.LogTag.Untagged);
      	return null;
      }

      // The 4x4 size is only a starting size, since LoadImage resizes the texture to the decoded
      // image; Compress(true) then compresses it at high quality.
      Texture2D tex2d = new Texture2D(4, 4, TextureFormat.ARGB32, false);
      if (!tex2d.LoadImage(asset.Data))
      {
        Debug.LogWarning("ToTexture2D: failed, asset.Data could not be decoded for asset.Name = " + asset.Name, Debug.LogTag.Untagged);
        UnityEngine.Object.Destroy(tex2d);
        return null;
      }
      tex2d.wrapMode = TextureWrapMode.Repeat;
      tex2d.Compress(true);
      return tex2d;
    }
    
    public static bool IsConvertibleToTexture2D(Asset asset){
      // Requires Data even when the asset already has a Texture, so an asset that ToTexture2D
      // would return from its Texture can still be reported as not convertible.
      if(asset != null && asset.Data != null && !string.IsNullOrEmpty(asset.Name) && asset.Type == AssetType.IMAGE){
        
        return true;
      }
      
      return false;
    }

    public static Color ToColor(Asset asset)
    {
      if (asset.Type != AssetType.COLOR || asset.Data == null)
      {
        throw new System.ApplicationException("Asset [" + asset.ToString() + "] cannot be converted to color");
      }
      return ToColor(asset.AsString());
    }
    
    public static Color ToColor(string colorText)
    {
      // For "255, 128, 0" the components become 1, about 0.502 and 0, and the alpha takes Color's
      // default of 1.
      string[] colorComps = colorText.Split(',');
      float[] colorInts = new float[colorComps.Length];
      
      for (int i = 0; i < colorComps.Length; i++)
      {
        float result = 0;
        // A component that fails to parse is left at 0 rather than raising an error.
        float.TryParse(colorComps[i].Trim(), out result);
        colorInts[i] = result / 255f;
      }
      
      // A fourth component becomes alpha and any further components are ignored; text with fewer
      // than three components fails on the index access below.
      if (colorInts.Length > 3)
      {
    	return new Color(colorInts[0], colorInts[1], colorInts[2], colorInts[3]);
      }
      else
      {
        return new Color(colorInts[0], colorInts[1], colorInts[2]);
      }
    }
  }
}
