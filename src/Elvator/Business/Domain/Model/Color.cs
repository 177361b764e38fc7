/*
 * Stores each 0-255 component divided by 255 in an immutable struct. The struct round-trips
 * through ISerializable under the names r, g, b and a. Its nested ColorConverter lets string
 * values convert into it through Parse. ToUnityEngineColor hands the same four floats to Unity's
 * colour type.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;

namespace Elvator.Business.Domain.Model
{
	/// <summary>
	/// An RGBA colour of the game definitions, parsed from "#RRGGBB", "#RRGGBBAA" or "r,g,b[,a]" (0-255).
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ColorConverter))]
	public struct Color : ISerializable
	{
		public readonly float r;
		public readonly float g;
		public readonly float b;
		public readonly float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		#region implementation of ISerializable
		/// <summary>
		/// Reads back the four names that GetObjectData writes; renaming one on either side breaks
		/// stored colours.
		/// </summary>
		public Color(SerializationInfo info, StreamingContext context)
		{
			this.r = (float)info.GetValue("r", typeof(float));
			this.g = (float)info.GetValue("g", typeof(float));
			this.b = (float)info.GetValue("b", typeof(float));
			this.a = (float)info.GetValue("a", typeof(float));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("r", this.r);
			info.AddValue("g", this.g);
			info.AddValue("b", this.b);
			info.AddValue("a", this.a);
		}
		#endregion

		public static Color Parse(string color)
		{
			if (string.IsNullOrEmpty(color))
			{
				// Null or empty text gives default(Color), which is transparent black with all
				// four components at 0.
				return default(Color);
			}
			color = color.Trim();
			if (color.StartsWith("#"))
			{
				string hex = color.Substring(1);
				uint v = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				if (hex.Length == 6)
				{
					// Six hex digits get an opaque alpha byte appended: "#FF8000" becomes
					// 0xFF8000FF, so r = 1, g = 128/255 ≈ 0.502, b = 0 and a = 1. Eight digits are
					// read directly as RRGGBBAA.
					v = (v << 8) | 0xFF;
				}
				return new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
			}
			string[] data = color.Split(',');
			// In the comma form, "0,128,255" gives a = 1 because there is no fourth part. A part
			// that is not an integer makes int.Parse throw.
			return new Color(int.Parse(data[0]) / 255f, int.Parse(data[1]) / 255f, int.Parse(data[2]) / 255f, data.Length > 3 ? int.Parse(data[3]) / 255f : 1f);
		}

		public UnityEngine.Color ToUnityEngineColor()
		{
			return new UnityEngine.Color(r, g, b, a);
		}

		public class ColorConverter : TypeConverter
		{
			public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
			{
				if (sourceType == typeof(string))
				{
					return true;
				}

				return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value is string)
				{
					return Color.Parse((string)value);
				}

				return base.ConvertFrom(context, culture, value);
			}
		}

		public override string ToString()
		{
			return string.Format("[Color: r={0}, g={1}, b={2}, a={3}]", r, g, b, a);
		}
	}
}
