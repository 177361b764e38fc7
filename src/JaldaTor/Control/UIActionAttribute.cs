/*
 * Marks a method as a named UIAction target; the parameterless constructor gives an empty name.
 */
using System;
using UnityEngine;

namespace JaldaTor.Control
{
	[AttributeUsage(AttributeTargets.Method)]
	public class UIActionAttribute : Attribute
	{
		String name;
		public UIActionAttribute ()
		{
			name = String.Empty;
		}

		public UIActionAttribute(String name)
		{
			this.name = name;
		}

		public String GetName()
		{
			return name;
		}

	}
}
