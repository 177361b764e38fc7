/*
 * Stores an integer pair as readonly x and y and serializes them under those names.
 * Vector2DConverter lets strings such as "3,4" be turned into a Vector2D through Parse. Unlike
 * Rect.Parse, this Parse checks how many fields it got, and logs an error rather than throwing
 * when the count is wrong.
 */
using System;
using MisaTro.Services;
using MisaTro;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;

namespace Elvator.Business.Domain.Model
{
	[Serializable]
	[TypeConverter(typeof(Vector2DConverter))]
	public struct Vector2D : ISerializable
	{
		#region implementation of ISerializable
		public Vector2D(SerializationInfo info, StreamingContext context)
		{
			this.x = (int)info.GetValue("x", typeof(int));
			this.y = (int)info.GetValue("y", typeof(int));
		}

		#endregion

		public readonly int x;
		public readonly int y;

		public Vector2D(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// "3,4" gives (3, 4), and null or empty input gives default(Vector2D), (0, 0). "3,4,5"
		/// splits into three parts, so an error is logged and (0, 0) is returned. A part that is
		/// not an integer still makes int.Parse throw.
		/// </summary>
		public static Vector2D Parse(string commaSeparatedValues)
		{
			if (string.IsNullOrEmpty(commaSeparatedValues))
			{
				return default(Vector2D);
			}
			string[] data = commaSeparatedValues.Split(new char[1] { ',' });
			if (data.Length != 2)
			{
				Debug.LogError("Vector2D.Parse: failed, expected two comma-separated values, got " + data.Length, Debug.LogTag.Untagged);
				return default(Vector2D);
			}
			return new Vector2D(int.Parse(data[0]), int.Parse(data[1]));
		}

		#region implementation of ISerializable
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("x", this.x);
			info.AddValue("y", this.y);
		}

		#endregion

		/// <summary>
		/// Works like RectConverter: strings go to Parse and other types go to the base converter.
		/// </summary>
		public class Vector2DConverter : TypeConverter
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
					return Vector2D.Parse((string)value);
				}
				return base.ConvertFrom(context, culture, value);
			}
		}

		public override string ToString ()
		{
			return string.Format ("[Size: x={0}, y={1}]", x, y);
		}
	}
}
