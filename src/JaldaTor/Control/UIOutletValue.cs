using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace JaldaTor.Control {
	public class UIOutletValue : MonoBehaviour {
        public UIViewController	controller;

        public string PropertyName = string.Empty;

        [HideInInspector]
        public string value = string.Empty;

		/// <summary>
		/// Looks up all properties with UIOutletValueAttribute, adding them to a dictionary
		/// with attribute key names (should match UIOutletValue keys and thus be customizeable
		/// via the editor without needing recompilation).
		/// </summary>
		/// <returns>
		/// The outlet values for controller type.
		/// </returns>
		/// <param name='controllerType'>
		/// The controller type.
		/// </param>
		public static Dictionary<string, PropertyInfo> GetOutletValuesForControllerType(Type controllerType) {
			if ( !typeof(UIViewController).IsAssignableFrom(controllerType) ) {
				throw new InvalidOperationException("Specified type is not a subclass of UIViewController. This is not supported.");
			}
			
			PropertyInfo[]					properties;
			Dictionary<string, PropertyInfo> outletProperties;

			
			properties = controllerType.GetProperties();
			outletProperties = new Dictionary<string, PropertyInfo>();
			
			foreach ( PropertyInfo property in properties ) {
				object[] attrs = property.GetCustomAttributes(true);
				
				foreach ( object attribute in attrs ) {
					if ( attribute is UIOutletValueAttribute ) {
						UIOutletValueAttribute outletAttr = (UIOutletValueAttribute) attribute;
						
						outletProperties.Add(outletAttr.GetName(), property);
						break;
					}
				}
			}
			
			return outletProperties;
		}
	}
}
