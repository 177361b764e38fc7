/*
 * Stores an integer rectangle as four readonly fields, x, y, w and h, and serializes them under
 * those names. RectConverter lets a string such as "10,20,30,40" be turned into a Rect through
 * Parse.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;

namespace Elvator.Business.Domain.Model
{
	[Serializable]
	[TypeConverter(typeof(RectConverter))]
	public struct Rect : ISerializable
	{
		#region implementation of ISerializable
		/// <summary>
		/// Reads the four keys that GetObjectData writes; there is no version fallback, so any
		/// missing key throws.
		/// </summary>
		public Rect(SerializationInfo info, StreamingContext context)
		{
			this.x = (int)info.GetValue("x", typeof(int));
			this.y = (int)info.GetValue("y", typeof(int));
			this.w = (int)info.GetValue("w", typeof(int));
			this.h = (int)info.GetValue("h", typeof(int));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("x", this.x);
			info.AddValue("y", this.y);
			info.AddValue("w", this.w);
			info.AddValue("h", this.h);
		}
		#endregion

		public readonly int x;
		public readonly int y;

		public readonly int w;
		public readonly int h;

		public Rect(int x, int y, int w, int h)
		{
			this.x = x;
			this.y = y;
			this.w = w;
			this.h = h;
		}

		/// <summary>
		/// Splits on commas and parses the first four fields in the order x, y, w, h. "10, 20, 30,
		/// 40" gives Rect(10, 20, 30, 40), since int.Parse accepts surrounding spaces, and null or
		/// empty input gives default(Rect), all zeros. Fields after the fourth are ignored, while
		/// fewer than four fields, or a field that is not an integer, throws.
		/// </summary>
		public static Rect Parse(string rect)
		{
			if (string.IsNullOrEmpty(rect))
			{
				return default(Rect);
			}
			string[] data = rect.Split(new char[1] { ',' });
			return new Rect(int.Parse(data[0]), int.Parse(data[1]), int.Parse(data[2]), int.Parse(data[3]));
		}

		/// <summary>
		/// Lets TypeDescriptor-based code turn strings into a Rect by handing them to Parse; other
		/// source types go to the base converter.
		/// </summary>
		public class RectConverter : TypeConverter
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
					return Rect.Parse((string)value);
				}

				return base.ConvertFrom(context, culture, value);
			}
		}

		public override string ToString ()
		{
			return string.Format ("[Rect: x={0}, y={1}, w={2}, h={3}]", x, y, w, h);
		}
	}
}
