/*
 * Holds one content item's name, kind and bytes and turns them into a string or a texture on
 * request. LoadTexture builds the texture once, first asking the shared TextureCacheManager by
 * Name when caching is on, and otherwise converting the bytes and registering the result there
 * with its lifetime. The cache then pushes state changes back through a handler, which clears or
 * restores the local texture. GetObjectData and the serialization constructor save and restore
 * only the bytes, name, type and zip address, tagged with a version number.
 */
using System;
using System.ComponentModel;
using System.Text;
using UnityEngine;
using System.Runtime.Serialization;
using MisaTro.Unity;

namespace MisaTro
{
namespace Model
{
	
	/// <summary>
	/// <p>Mutable holder for a data asset.</p>
	/// 
	/// <p>Specific implementations, e.g. images, may extend this class, which should
	/// not be serialized directly in most cases.</p>
	/// 
	/// <p>Instances of this class are serialized to be sent asynchronously
	/// to Unity</p>
	/// 
	/// @see AssetConverter
	/// 
	/// @since 3.0
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Asset.AssetConverter))]
	public class Asset : ISerializable
	{
		/// <summary>
        /// This is the serialization version used *within Java*.  The
        /// Unity server has its own serialization version which may differ
        /// from this.  Increment this whenever files change in a way that
        /// won't be compatible with older versions.
		/// 
		/// <p>VERSION 2 required to support ZipLink, zipURL field added
        /// </summary> 
		public const int BINARY_SERIALIZATION_VERSION = 2;

        /// <summary>
        /// Bytes and type are fixed at construction; only name and zip address can change later.
        /// </summary>
        private readonly byte[] data;
        private string name;
        private readonly AssetType type;
		private bool _cacheTexture = false;
		/// <summary>
		/// Infinity by default, so a cached texture gets no time limit unless one is set.
		/// </summary>
		private float _textureCacheLivetime = float.PositiveInfinity; 
		/// <summary>
		/// Set only when LoadTexture registers a new texture with the cache; it stays null when
		/// caching is off.
		/// </summary>
		private TextureReference textureCacheReference;
		private string zipURL; // non-null when this asset was downloaded via a ZipLink
		
		/// <summary>
		/// Left out of serialization, so a restored asset has to rebuild its texture through
		/// LoadTexture.
		/// </summary>
		[NonSerialized]
		private Texture2D texture;
		/// <summary>
		/// Leaves every field at its default, so the asset has no name, bytes or type.
		/// </summary>
		public Asset() {}
		
		public Asset(string name, AssetType type, byte[] data) 
		{
			this.data = data;
			this.name = name;
			this.type = type;
		}
		
		public Asset(string name, AssetType type, byte[] data, Texture2D texture) {
			this.name = name;
			this.type = type;
			this.data = data;
			this.texture = texture;
		}
		
		/// <summary>
		/// A stream with no version field counts as version 1, which has no zipURL, so that field
		/// stays null. Caching settings are never stored, so a restored asset starts with caching
		/// off and an infinite lifetime.
		/// </summary>
		public Asset (SerializationInfo info, StreamingContext context)  
        {
			// It's quite hard to see, but this code correctly handles
			// off-version serialization formats.
			int binarySerializationVersion;
			try {
				binarySerializationVersion = (int) info.GetValue("binarySerializationVersion", typeof(int));
			}
			catch {
				binarySerializationVersion = 1;
			}
			
			if (binarySerializationVersion >= 1) {
				this.data = (byte[]) info.GetValue("data", typeof(byte[]));
				this.name = (string) info.GetValue("name", typeof(string));
				// The type is stored as an int, the same form GetObjectData writes, and is cast
				// back here.
				this.type = (AssetType) info.GetValue("type", typeof(int));
			}
			
			if (binarySerializationVersion >= 2) {
				this.zipURL = (string) info.GetValue("zipURL", typeof(string));
			}
        }
		
		public string ZipURL {
			get {
				return this.zipURL;
			}
			set {
				this.zipURL = value;
			}
		}
		
		public bool CacheTexture {
			get {
				return this._cacheTexture;
			}
			set {
				// A request to cache is accepted only while the cache system is active; otherwise
				// the flag stays false.
				if(value) {
					if(TextureCacheManager.GetInstance().cacheTextureSystemActive) {
						this._cacheTexture = true;
					} else {
						this._cacheTexture = false;
					}
				} else {
					this._cacheTexture = false;
				}				
			}
		}
		
		public float TextureCacheLivetime {
			get {
				return this._textureCacheLivetime;
			}
			set {
				this._textureCacheLivetime = value;
				// Also passes the new lifetime to a texture that is already cached.
				if(this.textureCacheReference != null) {
					this.textureCacheReference.textureTimeAlive = _textureCacheLivetime;					
				}
			}
		}
		
		public string AsString() {
			// Only these three kinds hold text. Every other kind, and null bytes, reach the throw
			// below.
			if(type == AssetType.TEXT ||
				type == AssetType.LINK || 
				type == AssetType.COLOR) {
				if (data != null) {
					return System.Text.Encoding.UTF8.GetString(data);
				}
			}
			
			throw new ApplicationException("Asset [" + ToString() + "] cannot be converted to string.   Data=(" + data + ")");
		}
		
		public byte[] Data
		{
			get
			{
				return data;
			}
		}
		
		public string Name
		{
			get {
				return name;
			}
			set {
				name = value;
			}
		}
		
		public AssetType Type
		{
			get
			{
				return type;
			}
		}

        public Texture2D Texture
        {
			get {
				return texture;
			}			
        }
		
		/// <summary>
		/// Convert data into texture on demand on first call and cache it locally
		/// </summary>
		/// <returns>
		/// The texture.
		/// </returns>
		public Texture2D LoadTexture() {
			// Once a texture is held, later calls return it without going to the cache or
			// converting again.
			if(texture == null) {
				// first try load from cache again
				if(this._cacheTexture) {
					// try find in cache first
					this.texture = TextureCacheManager.GetInstance().GetTextureCached(Name);
				}
				
				// try convert data to texture
				if(texture == null) {
					this.texture = MisaTro.Unity.AssetConverter.ToTexture2D(this);
					
					// Cache texture(if need)
					if(this._cacheTexture) {					
						this.textureCacheReference = TextureCacheManager.GetInstance().AddTextureReference(this, texture, this._textureCacheLivetime);
						if(this.textureCacheReference != null) {
							// Lets the cache tell this asset when its texture is hidden or
							// restored.
							this.textureCacheReference.OnChangedTextureState += OnChangedViewStatedHandler;
						}
					} 
				}
			}
			
			return this.texture;
		}
		
		private void OnChangedViewStatedHandler(TextureReference textureReference, TextureReference.TextureState state) {
			// On HIDDEN the local copy is dropped, so the next LoadTexture looks in the cache or
			// converts again.
			if(state == TextureReference.TextureState.unloaded) {
				texture = null;
				Debug.Log("**************** OnUnloadTexture ******************** " + this.Name);
			} else {
				texture = textureReference.texture;
				Debug.Log("**************** OnLoadTexture ******************** " + this.Name);
			}		
		}
		
		public void UnloadTexture() {
			if(texture == null) {
				return;	
			}
			// A cached texture is removed from the cache by Name rather than destroyed here, so
			// the cache owns it.
			if(this._cacheTexture) {
				TextureCacheManager.GetInstance().RemoveTextureReference(Name);
			} else {
				GameObject.Destroy(this.texture);
				texture = null;
			}			
		}
		
		public bool HasData() {
			// True when bytes are present even if no texture exists, and also for a texture with
			// no bytes.
			return data != null || !ReferenceEquals(null, this.texture);
		}
		/// <summary>
		/// Unload data to free memories resources.
		/// </summary>
		public void Unload() {
		}
		
		public override bool Equals(object obj) 
		{
			if( (null == obj) || !(obj is Asset) ) return false;
			var temp = (Asset) obj;
			
			// Equality uses Name alone. Two assets named "a" are equal whatever their type or
			// bytes, and an asset with an empty name equals nothing, not even itself.
			if( string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(temp.Name) ) return false;
			return name.Equals(temp.Name);
		}
		
		public override int GetHashCode()
		{
			// The constant keeps equal assets hashing alike, since equality rests on the mutable
			// Name.
			return 1;
		}
		
		public static Asset Parse(string uri)
		{
			// The string becomes the name of an image asset with no bytes.
			Asset asset = new Asset(uri, AssetType.IMAGE, null);
			return asset;
		}
		
		public void GetObjectData(SerializationInfo info, StreamingContext context) 
        {
			// The version is written first, so the constructor can tell which later fields exist.
			info.AddValue("binarySerializationVersion", BINARY_SERIALIZATION_VERSION, typeof(int));
			info.AddValue("data", this.data, typeof(byte[]));
			info.AddValue("name", this.name, typeof(string));
			info.AddValue("type", (int) this.type, typeof(int));
			info.AddValue("zipURL", this.zipURL, typeof(string));
        }
		
		public override string ToString ()
		{
			return string.Format ("[Asset: name={0}, type={1}]", name, type);
		}
		
		/// <summary>
		/// Lets a plain string be converted into an Asset through Parse.
		/// </summary>
		public class AssetConverter : TypeConverter 
		{
           
            public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
			{
    	   		if (sourceType == typeof(string)) {
                   return true;
    	   		}
    	   		return base.CanConvertFrom(context, sourceType);
       		}
			
	        public override object ConvertFrom(
                ITypeDescriptorContext context,
                System.Globalization.CultureInfo culture,
                object value)
			{
    	   		if (value is string) {
        	       return Asset.Parse((string) value);
    	   		}
				
    	   		return base.ConvertFrom(context, culture, value);
	        }
		}
	}
}
}
