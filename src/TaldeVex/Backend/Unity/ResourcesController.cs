using System;
using System.Collections.Generic;
using UnityEngine;
using MisaTro.Utilities;
using MisaTro.Model;
using MisaTro.Services;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using Debug = MisaTro.Services.Debug;

namespace TaldeVex.Backend.Unity
{
	public class ResourcesController : IBaseController, IResourcesController
	{
		private Dictionary<string, Asset>					_resourcesValues;
		private bool 										_initialized;
	
		private readonly string[]							RESOURCES_PATHS 				= { "Core" };
		private readonly string[] 							RESOURCES_PATHS_NOT_PRELOADED	= { "NonPreload" };
	
	    public ResourcesController() {
	        // nothing to do here
	    }

		public void Initialize() {
			Debug.LogInfo(this, "Initializing (Note: should be invoked from main thread)");

			_initialized = false;
			_resourcesValues = new Dictionary<string, MisaTro.Model.Asset>();
			_Initialize();
		}

		private void _Initialize() {
			foreach (string path in RESOURCES_PATHS) {
				_resourcesValues = DictionaryUtils.MergeDictionaries<string, Asset>(_resourcesValues, LoadAllResources(path));
			}
			_initialized = true;
		}

		public Asset GetResourceAsset(string key, bool tryLoadFromNonPreLoad = true) {
			if (!_initialized) {
				Debug.LogWarning("Cannot get resources yet, they are not finished loading.", Debug.LogTag.Untagged);
				return null;
			}

			Asset obj = null;

			// preloaded & regularly held in memory, which is OK b/c they are not that many and relatively small (~5MB)
			// EX:	1	general sound piece played somewhere in the app
			//			2	the obligatory 100s of png for cocktail & camera UI
			//			3 	a png here & there not important for us
			if (_resourcesValues.TryGetValue(key, out obj)) {
				Debug.LogInfo("Asset with key [" + key + "] was fetched from the asset dictionary.", Debug.LogTag.Untagged);
				return obj;
			}
			
			//	these are loaded here & there and only placed in memory as needed by *primarily* 
			//	EX: 1	sound files rendering in the camera results page (~1.5MB msk, so even over time, this shouldn't crash the app)
			//			it also makes sense to release them from memory when they are not needed
			//	EX: 2	songs are often played during the required section only like a search song
			//	EX: 3	unity prefab scene is loaded in at startup, but then every sound detection result is its own thing, which 
			//  		could comprise a bunch of unique images & sounds as needed
			if (!tryLoadFromNonPreLoad) {
				return null;
			}
			
			// else try to load on the fly. unity's standard load resource pattern stores it in memory, though.
			obj = LoadSingleResource(key);
			if (obj != null && obj.HasData()) {
				Debug.LogInfo("Asset with key [" + key + "] was loaded on-demand.", Debug.LogTag.Untagged);
				if (_resourcesValues != null) {
					_resourcesValues.Add(key, obj);
				}
				return obj;
			}
			
			Debug.LogError(this, "Asset with key [" + key + "] could not be loaded. Please re-download application.");
			return null;
		}

		// removes preceding '/' if necessary, and removes the file extension
		public string ConvertUriStringToResourceName(string uriString) {
			if (string.IsNullOrEmpty(uriString)) {
				return uriString;
			}
			
			// remove preceeding '/' if present
			if (uriString.StartsWith("/")) {
				uriString = uriString.Substring(1);
			}
			
			// remove file extension
			int indexOfLastDot = uriString.LastIndexOf(".");
			if (indexOfLastDot > -1) {
				uriString = uriString.Substring(0, indexOfLastDot);
			}
			
			return uriString;
		}
		

		// unity handles loading assets in subfolders of resources from its central 
		// resources.load(), and it stores them in memory using a logical path. 
		// however, this breaks complete app modularity since we 
		// MUST match the asset storage files & directories in the same way as the asset
		// loading function request.
		private Asset LoadSingleResource(string key) {
			object result = ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillReturn(new MarshallableFunc("LoadSingleResource", 
				() => {
					Asset obj = null;
					foreach (string p in RESOURCES_PATHS_NOT_PRELOADED) {
						obj = _LoadSingleResource(p + "/" + key);
						if (obj != null) {
							return obj;
						}
					}
					return null;
				}
			), false);

			return (result == null) ? null : (Asset) result;
		}

		private Asset _LoadSingleResource(string path) {
			Debug.LogInfo(this, "Loading single resource from Unity Package [" + path + "]");

			Asset obj = null;
			UnityEngine.Object unityObj = Resources.Load(path);
			if (unityObj == null) {
				return null;
			}

			Texture2D image;
			TextAsset textasset;
			string key = null;
			// load a textassset
			if (unityObj is UnityEngine.TextAsset) {
				textasset 	= (UnityEngine.TextAsset) unityObj;
				key 		= textasset.name;
				obj 		= new Asset(key, AssetType.TEXT, textasset.bytes);
			}
			// load a texture asset
			else if (unityObj is Texture2D) {
				image 		= (Texture2D) unityObj;
				key 		= image.name;
				obj 		= new Asset(key, AssetType.IMAGE, image.EncodeToPNG());
			}

			return obj;
		}

		private Dictionary<string, Asset> LoadAllResources(string resourcesPath) {
			Debug.LogInfo(this, "Loading resources from Unity Package [" + resourcesPath + "]");

			var objects 							= Resources.LoadAll(resourcesPath);
			Dictionary<string, Asset> resources 	= null;

			if (objects.Length > 0) {
				resources 							= new Dictionary<string, Asset>();

				Texture2D image;
				TextAsset textasset;
				object current;
				Asset obj 						= null;
				string key 						= null;
				for (int i=0; i<objects.Length; i++) {
					current = objects[i];
					obj = null;
					key = null;

					// load a textassset
					if (current is UnityEngine.TextAsset) {
						textasset 	= (UnityEngine.TextAsset) current;
						key 		= textasset.name;
						obj 		= new Asset(key, AssetType.TEXT, textasset.bytes);
					}
					// load a texture asset
					else if (current is Texture2D) {
						image 		= (Texture2D) current;
						key 		= image.name;
						obj 		= new Asset(key, AssetType.IMAGE, image.EncodeToPNG());
					}

					if (obj != null && !string.IsNullOrEmpty(key)) {
						Debug.LogInfo(this, "Loaded [" + obj + "]");
						resources.Add(key, obj);
					}
				}
			}

			return resources;
		}
	}
}
