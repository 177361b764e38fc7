using System.Collections.Generic;
using UnityEngine;
using MisaTro.Model;
using MisaTro.Utilities;

namespace MisaTro.Unity
{
	/// <summary>
	/// The texture reference class.
	/// </summary>
 	public class TextureReference
	{
		/// <summary>
		/// The occurrence of the state.
		/// </summary>
		public enum TextureState
		{
			unloaded = 0,
			loaded = 1
		}
		
		/// <summary>
		///  Delegate to occurrence of changing texture state.
		/// </summary>
		public delegate void OnChangedViewStatedHandler(TextureReference textureReference, TextureState state);

		// this is used to control ownership of textures
		private uint referenceTextureCounter;
		
		// only for textures that are not currently in use.
		private float lastAccessTime;
		
		private TextureState currentState;
		
		/// <summary>
		/// Gets or sets the texture time alive.
		/// </summary>
		/// <value>
		/// The texture time alive.
		/// </value>
		public float textureTimeAlive = float.PositiveInfinity;

        /// <summary>
        /// The asset.
        /// </summary>
        public Asset asset;
		
		/// <summary>
		/// The texture.
		/// </summary>
		public Texture2D texture;
		 
		/// <summary>
		/// The state listener elements.
		/// </summary>
		public List<object>stateListenerElements = new List<object>();
		   
		/// <summary>
		/// Initializes a new instance of the <see cref="TextureReference"/> class.
		/// </summary>
		/// <param name="tex">Tex texture.</param>
		/// <param name="time">Time.</param>
		public TextureReference(Asset asset, Texture2D tex, float time)
		{
			this.lastAccessTime = Time.realtimeSinceStartup;
			
			this.referenceTextureCounter = 1;
			
			this.texture = tex;
			
			this.textureTimeAlive = time;

            this.asset = asset;
			
			currentState = TextureState.loaded;
		}
	 
		
		/// <summary>
		/// Fired when changing texture state.
		/// </summary>
		public event OnChangedViewStatedHandler OnChangedTextureState{
			add
			{
				 if (stateListenerElements.Contains(value))
				 {
					 return ;
				 }
				 
				 this._OnChangedTextureState += value;
				 
				 stateListenerElements.Add(value);
			}
			
			remove
			{
			 	if (!stateListenerElements.Contains(value))
				{
					return ;
				}
				
				_OnChangedTextureState -= value;
				
				stateListenerElements.Remove(value);
			}
		}
		
		/// <summary>
		/// Occurs when on changed texture state.
		/// </summary>
		public event OnChangedViewStatedHandler _OnChangedTextureState;
		 
		 /// <summary>
		 /// Changes the state of the texture.
		 /// </summary>
		 /// <param name="state">State.</param>
		protected void ChangeTextureState(TextureState state)
		{
			currentState = state;
			
			RaiseChangedTextureEvent();
		}	
		
		/// <summary>
		/// Raises the changed texture event.
		/// </summary>
		protected void RaiseChangedTextureEvent() 
		{
			if (this._OnChangedTextureState != null) 
			{
				this._OnChangedTextureState(this, currentState);
			}
		}

        /// <summary>
        /// Increments the counter.
        /// </summary>
		public void IncrementCounter()
		{
			lastAccessTime = Time.realtimeSinceStartup;
			referenceTextureCounter++;
		}
		
		/// <summary>
		/// Decrements the counter.
		/// </summary>
		public void DecrementCounter()
		{
			referenceTextureCounter--;
		}

        /// <summary>
        /// Checks the texture reference.
        /// </summary>
        /// <returns><c>true</c>, if texture reference exist, <c>false</c> otherwise.</returns>
        public bool CheckTextureReference()
        {
            if (referenceTextureCounter == 0 && texture != null)
            {
                // Test if current texture can be destroyed.

                // Calculate the elapsed time of current texture reference
                float elapsed = Time.realtimeSinceStartup - lastAccessTime;

                if (elapsed > textureTimeAlive)
                {
                    // Current texture reference can be destroyed.                  
                    return false;
                }
            }
            else if (referenceTextureCounter > 0 && texture == null)
            {
                // Texture have been accessed again while being unloaded; reload texture
                ReloadTexture();
            }

            return true;
        }

        /// <summary>
        /// Allows recovering of a destroyed texture.
        /// If the texture has not yet been destroyed this call has no effect.
        /// </summary>
        public void ReloadTexture()
        {
            if (this.texture != null)
            {
                // Texture already loaded
                return;
            }

            this.texture = this.asset.LoadTexture();

            ChangeTextureState(TextureState.loaded);
        }

        public void ReAssignAsset(Asset newAsset)
        {
            this.asset = newAsset;

            ReloadTexture();
        }

        public void UnloadTexture()
        {
            if (this.texture != null)
            {
                Debug.Log("$$$$ destroy Texture " + this.texture);
                GameObject.Destroy(this.texture);

                this.texture = null;

                ChangeTextureState(TextureState.unloaded);
            }
        }
	}
	
	/// <summary>
	/// The texture cache manager class.
	/// </summary>
	public class TextureCacheManager
	{
		/// <summary>
		/// The chached texture dictionary dictionary. Save all references
		/// </summary>
		private Dictionary<string, TextureReference> chachedTextureDictionary;
		 
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <returns>
		/// The instance.
		/// </returns>
		public static TextureCacheManager GetInstance() 
		{
			if (instance == null) 
			{
				lock(lockObj) 
				{
					if (instance != null) 
					{
						return instance;
					}
		
					instance = _getInstance();
				}
			}
		
			return instance;
		}
		
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <returns>The instance.</returns>
		private static TextureCacheManager _getInstance ()
		{
			return new TextureCacheManager();
		}
        
		private static TextureCacheManager instance;
		private static readonly object lockObj = new object();
		
		/// <summary>
		/// Gets or sets a value indicating whether this instance cache texture system is active.
		/// </summary>
		/// <value>
		/// <c>true</c> if cache texture system active; otherwise, <c>false</c>.
		/// </value>
		public bool cacheTextureSystemActive{
			get;
			protected set;
		}

		public TextureCacheManager() 
		{
			cacheTextureSystemActive = true;
		}
		
        List<TextureReference> removeList = new List<TextureReference>();

        /// <summary>
        /// Checks if it needs to unload unecessary textures.
        /// </summary>
        public void  CheckTexturesReference()
        {
            if (DictionaryUtils.IsNullOrEmpty(this.chachedTextureDictionary))
            {
                return;
            }

            // Go through all elements in dictionary; check if object should be removed.

            foreach (string textureReferenceName in this.chachedTextureDictionary.Keys)
            {
                TextureReference textureReference = this.chachedTextureDictionary[textureReferenceName];

                bool shouldRemove = !textureReference.CheckTextureReference();

                if (shouldRemove)
                {
                    removeList.Add(textureReference);
                }
            }

            if (removeList.Count > 0)
            {
                for (int i = 0; i < removeList.Count; i++)
                {
                    TextureReference textureReference = removeList[i];
                    
                    textureReference.UnloadTexture();

                    DestroyTextureReference(textureReference.asset.Name);

                    Debug.Log("**************** DESTROY ******************** " + textureReference.asset.Name);
                }

                removeList.Clear();
            }
        }

		/// <summary>
		/// Adds the texture reference.
		/// </summary>
		/// <returns>The texture reference.</returns>
		/// <param name="name">Name.</param>
		/// <param name="tex">Tex.</param>
		/// <param name="time">Time.</param>
		public TextureReference AddTextureReference (Asset asset, Texture2D texture, float time)
		{
			if(cacheTextureSystemActive==false){
				return null;
			}
			
			CheckSetup();
			
			if (chachedTextureDictionary.ContainsKey (asset.Name) == false) {
				TextureReference textureReference = new TextureReference(asset, texture, time);
				this.chachedTextureDictionary.Add(asset.Name, textureReference);

				return textureReference;
			} else {
				TextureReference textureReference = chachedTextureDictionary [asset.Name];

                if (textureReference.asset.Data == null && asset.Data != null)
                {
                    // This asset contains data but related texture references doesn't; coming from playlist

                    textureReference.ReAssignAsset(asset);
                }
                else
                {
                    // Use texture reference as is.
                }

				return textureReference;
			}
		}
		 
		/// <summary>
		/// Ensures the texture dictionary exists.
		/// </summary>
		 
		private void CheckSetup ()
		{
			if (this.chachedTextureDictionary == null) {
				this.chachedTextureDictionary = new Dictionary<string, TextureReference> ();
			}
		}
		 
		/// <summary>
		/// Gets the texture cached.
		/// </summary>
		/// <returns>The texture cached.</returns>
		/// <param name="name">Name.</param>
		public Texture2D GetTextureCached (string name)
		{
			if(cacheTextureSystemActive==false){
				return null;
			}
			
			CheckSetup ();
			
			if (this.chachedTextureDictionary.ContainsKey (name)) {
				TextureReference textureReference = this.chachedTextureDictionary [name];
				textureReference.IncrementCounter ();
                return textureReference.texture;
			}
			
			return null;
		}
		
		/// <summary>
		/// Removes the texture reference.
		/// </summary>
		/// <param name="name">Name.</param>
		public void RemoveTextureReference (string name)
		{
			if(cacheTextureSystemActive==false||this.chachedTextureDictionary==null){
				return ;
			}
			
			if (this.chachedTextureDictionary.ContainsKey (name)){
				this.chachedTextureDictionary[name].DecrementCounter ();
			}
		}
		
		/// <summary>
		/// Destroys the texture reference.
		/// </summary>
		/// <param name="name">Name.</param>
		private void DestroyTextureReference (string name)
		{
            if (cacheTextureSystemActive == false || this.chachedTextureDictionary == null)
            {
				return ;
			}
			
			if (this.chachedTextureDictionary.ContainsKey (name)) {
				this.chachedTextureDictionary.Remove (name);
			}		
		}
	}
}
