/*
 * Holds a label's text, font size and color and serializes them by hand through ISerializable. A
 * version number is written beside the three fields, so the deserializing constructor can decide
 * which fields to read.
 */
using System;
using System.Runtime.Serialization;

namespace Elvator.Business.Domain.Model
{
	[Serializable]
	public class Label : ILabel, ISerializable
	{
		public const int BINARY_SERIALIZATION_VERSION = 1;

		public Label()
		{
		}

		public Label(string text, int fontSize, Color textColor)
		{
			this.Text = text;
			this.FontSize = fontSize;
			this.TextColor = textColor;
		}

		/// <summary>
		/// A stream with no version entry makes GetValue throw, and the catch then treats it as
		/// version 1, so the three fields are read. A stored version of 0 or below leaves all three
		/// at their defaults.
		/// </summary>
		public Label(SerializationInfo info, StreamingContext context)
		{
			int binarySerializationVersion;
			try
			{
				binarySerializationVersion = (int)info.GetValue("binarySerializationVersion", typeof(int));
			}
			catch
			{
				binarySerializationVersion = 1;
			}
			if (binarySerializationVersion >= 1)
			{
				Text = (string)info.GetValue("text", typeof(string));
				FontSize = (int)info.GetValue("fontSize", typeof(int));
				TextColor = (Color)info.GetValue("textColor", typeof(Color));
			}
		}

		#region ILabel implementation

		public string Text
		{
			get;
			set;
		}

		public int FontSize
		{
			get;
			set;
		}

		public Color TextColor
		{
			get;
			set;
		}

		#endregion

		#region ISerializable implementation

		/// <summary>
		/// The keys must match the ones the deserializing constructor reads, including the
		/// lowercase version key.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("binarySerializationVersion", Elvator.Business.Domain.Model.Label.BINARY_SERIALIZATION_VERSION);
			info.AddValue ("text", Text);
			info.AddValue ("fontSize", FontSize);
			info.AddValue ("textColor", TextColor);
		}

		#endregion

		public override string ToString ()
		{
			return string.Format ("[Label: Text={0}, FontSize={1}, TextColor={2}]", Text, FontSize, TextColor);
		}

	}
}
