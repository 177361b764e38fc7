using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace JaldaTor.Control {
	public class UIOutlet : MonoBehaviour {
		public UIViewController		controller;
		public Component	target;
		public string 				PropertyName = string.Empty;
		
		/// <summary>
		/// Looks up all properties labeled with "UIOutletAttribute" and compiles a list.
		/// </summary>
		/// <returns>
		/// The outlets for controller type.
		/// </returns>
		/// <param name='controllerType'>
		/// The type of the controller.
		/// </param>
		public static List<PropertyInfo> GetOutletsForControllerType(Type controllerType) {
			if ( !typeof(UIViewController).IsAssignableFrom(controllerType) ) {
				throw new InvalidOperationException("Specified type is not a subclass of UIViewController. This is not supported.");
			}
			
			PropertyInfo[]			properties;
			List<PropertyInfo>		outlets;
			
			properties = controllerType.GetProperties();
			outlets = new List<PropertyInfo>();
			
			foreach ( PropertyInfo property in properties ) {
				object[] attrs = property.GetCustomAttributes(true);
				
				foreach ( object attribute in attrs ) {
					if ( attribute is UIOutletAttribute ) {
						outlets.Add(property);
						break;
					}
				}
			}
			
			return outlets;
		}
		
		/// <summary>
		/// Looks up all properties with UIOutletAttribute, adding them to a dictionary
		/// with attribute key names (should match UIOutlet keys and thus be customizeable
		/// via the editor without needing recompilation).
		/// </summary>
		/// <returns>
		/// The outlet for controller type.
		/// </returns>
		/// <param name='controllerType'>
		/// The controller type.
		/// </param>
		public static Dictionary<string, PropertyInfo> GetOutletForControllerType(Type controllerType) {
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
					if ( attribute is UIOutletAttribute ) {
						UIOutletAttribute outletAttr = (UIOutletAttribute) attribute;
						
						string outletName = outletAttr.GetName();
						if ( string.IsNullOrEmpty(outletName) && outletProperties.ContainsKey(outletName) ) {
							outletName = property.Name;
						}
						outletProperties.Add(outletName, property);
						break;
					}
				}
			}

			return outletProperties;
		}
	}
	
	[AttributeUsage(AttributeTargets.Property)]
	public class UIOutletAttribute : Attribute  {
		//////////////////////////////////////////////////
		// private member variables
		//////////////////////////////////////////////////
		private string name;

		//////////////////////////////////////////////////
		// constructors
		//////////////////////////////////////////////////
		public UIOutletAttribute() {
			name = string.Empty;
		}

		public UIOutletAttribute(string name) {
			this.name = name;
		}

		//////////////////////////////////////////////////
		// public methods
		//////////////////////////////////////////////////
		/// <summary>
		/// Gets the name of the property associated with this attribute
		/// </summary>
		/// <returns>
		/// The name.
		/// </returns>
		public string GetName() {
			return name;
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class UIOutletValueAttribute : Attribute {
		//////////////////////////////////////////////////
		// private member variables
		//////////////////////////////////////////////////
		private string name;
		
		//////////////////////////////////////////////////
		// constructors
		//////////////////////////////////////////////////
		public UIOutletValueAttribute(string name) {
			this.name = name;
		}
		
		//////////////////////////////////////////////////
		// public methods
		//////////////////////////////////////////////////
		/// <summary>
		/// Gets the name of the property associated with this attribute
		/// </summary>
		/// <returns>
		/// The name.
		/// </returns>
		public string GetName() {
			return name;
		}
	}
}
