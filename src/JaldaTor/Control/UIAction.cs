/*
 * Calls a method on a UIViewController chosen by its action name. GetActionsForControllerType uses
 * reflection to map each UIActionAttribute name to its public method. Execute passes either
 * nothing or actionData, and ExecuteWithArgs passes an array from the caller. The map is rebuilt
 * on every call and nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using JaldaTor.Helpers;

namespace JaldaTor.Control
{
	public class UIAction : MonoBehaviour
	{
		// The controller to apply actions on.
		public UIViewController controller;
		
		/// <summary>
		/// This is the key looked up in the action map, so it must match a UIActionAttribute name,
		/// which need not be the method's own name.
		/// </summary>
		public string PropertyName = string.Empty;

		/// <summary>
		/// Passed as the only argument when the target method takes a single MapStringString
		/// parameter.
		/// </summary>
		[HideInInspector] public MapStringString actionData = new MapStringString();

		public void Execute()
		{
			if (controller == null)
			{
				throw new InvalidOperationException("Execute: failed, Controller is null.");
			}

			Dictionary<string, MethodInfo> methodsMap = GetActionsForControllerType(controller.GetType());

			var methodCount = methodsMap.Count;
			if (methodCount <= 0)
			{
				throw new InvalidOperationException("Execute: failed, no methods available to execute.");
			}

			// An unknown non-empty name gets past this check, and then the dictionary indexer
			// below throws KeyNotFoundException.
			if (PropertyName == string.Empty)
			{
				throw new InvalidOperationException("Execute: failed, Method Prarameter has not been set.");
			}

			var methodInfo = methodsMap[PropertyName];
			var parameterInfos = methodInfo.GetParameters();

			if (parameterInfos.Length > 1)
			{
				throw new InvalidOperationException("Execute: failed, controller method has more than one argument. This is not supported.");
			}
			else if (parameterInfos.Length == 0)
			{
				methodInfo.Invoke(controller, null);
			}
			else
			{
				// The type comparison is exact, so a parameter declared as a base type or an
				// interface is rejected.
				if (parameterInfos[0].ParameterType != typeof (MapStringString))
				{
					throw new InvalidOperationException("Execute: failed, controller method argument is not a MapStringString. This is not supported.");
				}

				methodInfo.Invoke(controller, new object[] { actionData} );
			}
		}

		public void ExecuteWithArgs(object[] args)
		{
			if (args == null)
				throw new ArgumentNullException("args");

			if (controller == null)
			{
				throw new InvalidOperationException("Execute: failed, Controller is null.");
			}

			Dictionary<string, MethodInfo> methodsMap = GetActionsForControllerType(controller.GetType());
			
			var methodCount = methodsMap.Count;
			if (methodCount <= 0)
			{
				throw new InvalidOperationException("Execute: failed, no methods available to execute.");
			}
			
			// Unlike Execute, there is no empty-name check here, so an empty PropertyName matches
			// a method whose attribute was built with the parameterless constructor.
			var methodInfo = methodsMap[PropertyName];
			var parameterInfos = methodInfo.GetParameters();
			
			// Any method with one or more parameters is accepted; Invoke itself throws if the
			// count or types of args do not fit.
			if (parameterInfos.Length == 0)
			{
				throw new InvalidOperationException("Execute: failed, controller method has less than one argument. This is not supported for ExecuteWithArgs.");
			}
			else
			{
				methodInfo.Invoke(controller, args );
			}
		}

		public static Dictionary<string, MethodInfo> GetActionsForControllerType(Type controllerType)
		{
			if (!typeof (UIViewController).IsAssignableFrom(controllerType))
			{
				throw new InvalidOperationException("Specified type is not a subclass of UIViewController. This is not supported.");
			}

			// GetMethods without binding flags returns public instance and static methods,
			// including inherited ones.
			var methods = controllerType.GetMethods();
			var methodsMap = new Dictionary<string, MethodInfo>();

			foreach (var method in methods)
			{
				foreach (var attribute in method.GetCustomAttributes(true))
				{
					if (attribute is UIActionAttribute)
					{
						var actionAttribute = (UIActionAttribute)attribute;
						// The first method found for a name wins, and later methods with the same
						// name are dropped.
						if (!methodsMap.ContainsKey(actionAttribute.GetName()))
							methodsMap.Add( actionAttribute.GetName() , method );
						// Only the first UIActionAttribute on a method is used.
						break;
					}
				}
			}

			return methodsMap;
		}
		
		public static List<string> GetOrderedNameListActionForControllerType(Type controllerType)
		{
			if (!typeof (UIViewController).IsAssignableFrom(controllerType))
			{
				throw new InvalidOperationException("Specified type is not a subclass of UIViewController. This is not supported.");
			}
			
			var methods = controllerType.GetMethods();
			var nameList = new List<string>();
			
			foreach (var method in methods)
			{
				foreach (var attribute in method.GetCustomAttributes(true))
				{
					if (attribute is UIActionAttribute)
					{
						var actionAttribute = (UIActionAttribute)attribute;
						// Unlike the map, this list keeps duplicate names, so it can hold more
						// entries than the map has keys.
						nameList.Add( actionAttribute.GetName()  );
						break;
					}
				}
			}
			
			return nameList;
		}
	}
}
