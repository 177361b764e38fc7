/*
 * Holds the five strings of a Facebook share post, which ShareToFacebook fills and passes to the
 * Facebook manager's Share.
 */
namespace Elvator.Business.Control.Interface
{
	public class FacebookShareParameters
	{
		/// <summary>
		/// Defaults every field to an empty string, so an object built with only some initializers
		/// never holds null.
		/// </summary>
		public FacebookShareParameters()
		{
			this.Link = string.Empty;
			this.Name = string.Empty;
			this.Caption = string.Empty;
			this.Description = string.Empty;
			this.Picture = string.Empty;
		}

		public string Link
		{
			get;
			set;
		}
		public string Name
		{
			get;
			set;
		}
		public string Caption
		{
			get;
			set;
		}
		public string Description
		{
			get;
			set;
		}
		public string Picture
		{
			get;
			set;
		}

		/// <summary>
		/// Returns a fixed sample post with every field filled.
		/// </summary>
		public static FacebookShareParameters TestParams()
		{
			var obj = new FacebookShareParameters()
			{
				Link = "http://www.google.com",
				Name = "Test Name",
				Caption = "Test Caption",
				Description = "Test description...",
				Picture = "https://www.google.com/homepage/images/google_favicon_64.png"
			};

			return obj;
		}

		/// <summary>
		/// One field per line, in the order Link, Name, Caption, Description, Picture.
		/// </summary>
		public override string ToString()
		{
			return
			(
				"Link = " + this.Link + "\n" +
				"Name = " + this.Name + "\n" +
				"Caption = " + this.Caption + "\n" +
				"Description = " + this.Description + "\n" +
				"Picture = " + this.Picture
			);
		}
	}
}
