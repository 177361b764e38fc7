/*
 * Serializable holders that create GameObject instances from either a Resources path or a direct
 * prefab reference; the subclasses also carry a controller or a view. A non-empty Path always wins
 * over Prefab, and with neither set both creation methods throw InvalidOperationException.
 * CreateInstance stores the new object in Instance and replaces any earlier reference without
 * destroying it. ReturnDetatchedInstance returns the new object without storing it.
 */
using UnityEngine;
using System;
using JaldaTor.View;
using JaldaTor.Control;

namespace JaldaTor.Helpers {
	// You can instantiate these from a Prefab or http://en.wikipedia.org/wiki/Instance_pooling#Instance_Pooling atm you can only use prefabs
	
	[Serializable()] 
	public class Instafab {
		public string Path;
		public GameObject Prefab;
		public GameObject Instance;
		
		public void CreateInstance() {
			
			if( !String.IsNullOrEmpty(Path) ) {
				// Resources.Load returns null when the path is not under a Resources folder, and
				// that null becomes an exception naming the path.
				GameObject _resourceObject = UnityEngine.Resources.Load<GameObject>(Path);
				
				if( _resourceObject == null ) {
					throw new System.InvalidOperationException("Your resource failed to load. Bad path or you forgot to put it in Resources folder. Path was: " + Path);
				}
				
				Instance = (GameObject)UnityEngine.Object.Instantiate(_resourceObject);
			
			} else if( (Prefab != null) ) {
				
				Instance = (GameObject)UnityEngine.Object.Instantiate(Prefab);
				
			} else {
				
				throw new System.InvalidOperationException("Cannot load instafab, no prefab or path.");
				
			}
		}
		
		public GameObject ReturnDetatchedInstance() {
			
			if( !String.IsNullOrEmpty(Path) ) {
				GameObject _resourceObject = UnityEngine.Resources.Load<GameObject>(Path);
				
				if( _resourceObject == null ) {
					throw new System.InvalidOperationException("Your resource failed to load. Bad path or you forgot to put it in Resources folder. Path was: " + Path);
				}
				
				return (GameObject)UnityEngine.Object.Instantiate(_resourceObject);
			
			} else if( (this.Prefab != null) ) {
				
				return (GameObject)UnityEngine.Object.Instantiate(this.Prefab);
				
			} else {
				
				throw new System.InvalidOperationException("Cannot load instafab, no prefab or path.");
				
			}
		}
    }
	
	[Serializable()] 
	public class ControllerInstafab : Instafab {
		public UIController Controller;

    }
	
	[Serializable()] 
	public class ViewInstafab : Instafab {
		public UIView View;

    }
	
}
