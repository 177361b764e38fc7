/*
 * Holds one campaign's data and moves it through binary serialization by hand. That data covers
 * triggers, content keyed by long id, dates, promo and feature settings, game links, cities and
 * key/value configuration. GetObjectData writes the current version number and then every field
 * under a fixed string key. The deserializing constructor reads that number back and loads only
 * the keys that version had, so older streams still load and newer fields keep their defaults.
 * Equality and hashing go by campaignId alone, and SortCampaigns supplies a comparer that orders
 * promo and non-promo campaigns by different dates.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MisaTro.Model;
using MisaTro.Tools;
using Elvator.Business.Domain.Model.Game;
using Elvator.Business.Domain.Model.PathFollowingGame;

namespace TaldeVex.Domain.Model
{
	[Serializable]
	public class Campaign : ISerializable
	{
		/// <summary>
		/// Written first by GetObjectData, and the constructor compares the stored number against
		/// thresholds 2 through 8. Adding a field therefore needs this raised, a new key in
		/// GetObjectData and a matching version block in the constructor.
		/// </summary>
		public const int BINARY_SERIALIZATION_VERSION = 8;

		/// <summary>
		/// Read from every stream, since it belongs to the version 1 block of the constructor.
		/// </summary>
		private SerializableList<CampaignTrigger> triggers;

		/// <summary>
		/// Only the dictionary reference is stored and handed out through Contents; this class adds
		/// no locking of its own around it.
		/// </summary>
		private ConcurrentDictionary<long, Content> contents;

		private long campaignId;

		private string version;

		private string title;

		private string description;

		private Asset logo;

		private DateTime startDate;

		private DateTime endDate;

		private CampaignType campaignType;

		private bool hasPromo;

		/// <summary>
		/// The "ALL" initializer also runs before the deserializing constructor's body. A stream
		/// older than version 2, which has no brand key, therefore leaves Brand as "ALL" rather
		/// than null.
		/// </summary>
		[OptionalField(VersionAdded = 2)]
		private string brand = "ALL";

		/// <summary>
		/// Read back only from version 4 streams onward, under the key headerImage_1; older streams
		/// leave it null.
		/// </summary>
		private Asset headerImage;

		private string promoTitle;

		private string promoBodyText;

		private DateTime promoStartDate;

		private DateTime promoEndDate;

		private long gameId;

		/// <summary>
		/// Like headerImage, read only from version 4 onward, under the key gameBackground_1; older
		/// streams leave it null.
		/// </summary>
		private Asset gameBackground;

		private long articleId;

		/// <summary>
		/// The constructor's version checks decide whether this is read. A stream below version 3
		/// leaves it at the enum's zero value.
		/// </summary>
		[OptionalField(VersionAdded=3)]
		private ScoreFormat scoringFormat;

		[OptionalField(VersionAdded=4)]
		private CallToActionType featureCallToAction;

		[OptionalField(VersionAdded=4)]
		private int featureOrdering;

		[OptionalField(VersionAdded=4)]
		private string featureCalendarTitle;

		[OptionalField(VersionAdded=4)]
		private string featureCalendarText;

		[OptionalField(VersionAdded=4)]
		private DateTime featureSetReminderOn;

		[OptionalField(VersionAdded=4)]
		private string _calendarReminderId;

		[OptionalField(VersionAdded=5)]
		private bool flexibleLayout;

		[OptionalField(VersionAdded=5)]
		private GameFormatting gameFormatting;

		[OptionalField(VersionAdded=6)]
		private PathFollowingGameDef pathFollowingGameDef;

		[OptionalField(VersionAdded=7)]
		private SerializableList<City> cities;

		[OptionalField(VersionAdded=8)]
		private SerializableList<CampaignConfiguration> campaignConfigurations;

        public Campaign()
        {
        }

        /// <summary>
        /// Called by the formatter when a Campaign is read back. Each version block adds the keys
        /// introduced at that version. For example, a version 5 stream fills everything up to
        /// flexibleLayout and gameFormatting, and leaves pathFollowingGameDef, cities and
        /// campaignConfigurations null.
        /// </summary>
        public Campaign(SerializationInfo info, StreamingContext context)
        {
            int version;
            // GetValue throws when a key is absent, and the catch turns a stream with no
            // binarySerializationVersion entry into version 1.
            try
            {
                version = (int)info.GetValue("binarySerializationVersion", typeof(int));

            }
            catch
            {
                version = 1;
            }

            // Every path reaches here with a version of at least 1, so these base fields are
            // always read and must all be present in the stream.
            if (version >= 1)
            {
                triggers = (SerializableList<CampaignTrigger>)info.GetValue("triggers", typeof(SerializableList<CampaignTrigger>));
                contents = (ConcurrentDictionary<long, Content>)info.GetValue("contents", typeof(ConcurrentDictionary<long, Content>));
                campaignId = (long)info.GetValue("campaignId", typeof(long));
                this.version = (string)info.GetValue("version", typeof(string));
                title = (string)info.GetValue("title", typeof(string));
                description = (string)info.GetValue("description", typeof(string));
                logo = (Asset)info.GetValue("logo", typeof(Asset));
                startDate = (DateTime)info.GetValue("startDate", typeof(DateTime));
                endDate = (DateTime)info.GetValue("endDate", typeof(DateTime));
                // Enums travel as int and are cast back, so renumbering CampaignType members would
                // change the meaning of stored values.
                campaignType = (CampaignType)(int)info.GetValue("campaignType", typeof(int));
                hasPromo = (bool)info.GetValue("hasPromo", typeof(bool));
                promoTitle = (string)info.GetValue("promoTitle", typeof(string));
                promoBodyText = (string)info.GetValue("promoBodyText", typeof(string));
                promoStartDate = (DateTime)info.GetValue("promoStartDate", typeof(DateTime));
                promoEndDate = (DateTime)info.GetValue("promoEndDate", typeof(DateTime));
                gameId = (long)info.GetValue("gameId", typeof(long));
                articleId = (long)info.GetValue("articleId", typeof(long));
            }

            if (version >= 2)
            {
                brand = (string)info.GetValue("brand", typeof(string));
            }

            if (version >= 3)
            {
                scoringFormat = (ScoreFormat)(int)info.GetValue("scoringFormat", typeof(int));
            }

            if (version >= 4)
            {
                featureCallToAction = (CallToActionType)(int)info.GetValue("featureCallToAction", typeof(int));
                featureOrdering = (int)info.GetValue("featureOrdering", typeof(int));
                featureCalendarTitle = (string)info.GetValue("featureCalendarTitle", typeof(string));
                featureCalendarText = (string)info.GetValue("featureCalendarText", typeof(string));
                featureSetReminderOn = (DateTime)info.GetValue("featureSetReminderOn", typeof(DateTime));
                _calendarReminderId = (string)info.GetValue("calendarReminderId", typeof(string));
                // These two assets are read under the _1 keys that GetObjectData writes; the names
                // on both sides must stay in step.
                headerImage = (Asset)info.GetValue("headerImage_1", typeof(Asset));
                gameBackground = (Asset)info.GetValue("gameBackground_1", typeof(Asset));
            }

            if (version >= 5)
            {
                flexibleLayout = (bool)info.GetValue("flexibleLayout", typeof(bool));
                gameFormatting = (GameFormatting)info.GetValue("gameFormatting", typeof(GameFormatting));
            }

            if (version >= 6)
            {
                pathFollowingGameDef = (PathFollowingGameDef)info.GetValue("pathFollowingGameDef", typeof(PathFollowingGameDef));
            }

            if (version >= 7)
            {
                cities = (SerializableList<City>)info.GetValue("cities", typeof(SerializableList<City>));
            }

            if (version >= 8)
            {
                // The key is all lower case both here and in GetObjectData; the two spellings must
                // match exactly or reading throws.
                campaignConfigurations = (SerializableList<CampaignConfiguration>)info.GetValue("campaignconfigurations", typeof(SerializableList<CampaignConfiguration>));
            }

        }


		/// <summary>
		/// Returns a new stateless comparer for List.Sort and similar calls, giving the ordering
		/// described on SortCampaignHelper.
		/// </summary>
		public static IComparer<Campaign> SortCampaigns()
		{
			return new SortCampaignHelper();
		}

		/// <summary>
		/// Non-promo campaigns sort before promo ones. Promo campaigns go by ascending
		/// FeatureOrdering, then latest promoStartDate first, then higher campaignId first.
		/// Non-promo campaigns go by latest startDate first, then higher campaignId first.
		/// </summary>
		private class SortCampaignHelper : IComparer<Campaign>
		{
			/// <summary>
			/// Helper method to sort list of Campaigns
			/// </summary>
			/// <param name="c1">C1.</param>
			/// <param name="c2">C2.</param>
			public int Compare(Campaign c1, Campaign c2)
			{
				// Returning 1 places c1 after c2, so a campaign with a promo sorts after one
				// without.
				if (c1.HasPromo && !c2.HasPromo)
				{
					return 1;
				}
				else if (!c1.HasPromo && c2.HasPromo)
				{
					return -1;
				}
				else if (c1.HasPromo && c2.HasPromo)
				{
					if (c1.FeatureOrdering != c2.featureOrdering)
					{
						// Lower FeatureOrdering comes first: values 2 and 5 give 2 - 5 = -3, so c1
						// precedes c2.
						return c1.FeatureOrdering - c2.featureOrdering;
					}

					if (c1.promoStartDate.CompareTo(c2.promoStartDate) == 0)
					{
						// Equal dates fall back to the id in reverse: ids 10 and 12 give 12 - 10 =
						// 2, so the campaign with id 12 comes first.
						return (int)(c2.campaignId - c1.campaignId);
					}
					else
					{
						// The operands are swapped, so the later promoStartDate sorts first.
						return c2.promoStartDate.CompareTo(c1.promoStartDate);
					}
				}
				else
				{
					// Campaigns without a promo ignore FeatureOrdering and promo dates and compare
					// by startDate, later first, with the same reversed id tiebreak.
					if (c1.startDate.CompareTo(c2.startDate) == 0)
					{
						return (int)(c2.campaignId - c1.campaignId);
					}
					else
					{
						return c2.startDate.CompareTo(c1.startDate);
					}
				}
			}
		}


		/// <summary>
		/// Two campaigns are equal when their campaignId matches, whatever their other fields hold.
		/// Null and other types fail the is check and give false. GetHashCode hashes the same id,
		/// so hashed collections agree with this.
		/// </summary>
		public override bool Equals (object obj)
		{

			if (!(obj is Campaign)) {
				return false;
			}

			Campaign tempC = (Campaign)obj;

			return campaignId == tempC.campaignId;
		}

		public override int GetHashCode ()
		{
			return campaignId.GetHashCode();
		}

		public SerializableList<CampaignTrigger> Triggers
		{
			get
			{
				return this.triggers;
			}
			set
			{
				this.triggers = value;
			}
		}

		public ConcurrentDictionary<long, Content> Contents
		{
			get
			{
				return this.contents;
			}
			set
			{
				this.contents = value;
			}
		}

		public long CampaignId
		{
			get
			{
				return this.campaignId;
			}
			set
			{
				this.campaignId = value;
			}
		}

		public string Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}

		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		public Asset Logo
		{
			get
			{
				return this.logo;
			}
			set
			{
				this.logo = value;
			}
		}

		public DateTime StartDate
		{
			get
			{
				return this.startDate;
			}
			set
			{
				this.startDate = value;
			}
		}

		public DateTime EndDate
		{
			get
			{
				return this.endDate;
			}
			set
			{
				this.endDate = value;
			}
		}

		public CampaignType CampaignType
		{
			get
			{
				return this.campaignType;
			}
			set
			{
				this.campaignType = value;
			}
		}

		public bool HasPromo
		{
			get
			{
				return this.hasPromo;
			}
			set
			{
				this.hasPromo = value;
			}
		}

		public Asset HeaderImage
		{
			get
			{
				return this.headerImage;
			}
			set
			{
				this.headerImage = value;
			}
		}

		public string PromoTitle
		{
			get
			{
				return this.promoTitle;
			}
			set
			{
				this.promoTitle = value;
			}
		}

		public string PromoBodyText
		{
			get
			{
				return this.promoBodyText;
			}
			set
			{
				this.promoBodyText = value;
			}
		}

		public DateTime PromoStartDate
		{
			get
			{
				return this.promoStartDate;
			}
			set
			{
				this.promoStartDate = value;
			}
		}

		public DateTime PromoEndDate
		{
			get
			{
				return this.promoEndDate;
			}
			set
			{
				this.promoEndDate = value;
			}
		}

		public long GameId
		{
			get
			{
				return this.gameId;
			}
			set
			{
				this.gameId = value;
			}
		}

		public Asset GameBackground
		{
			get
			{
				return this.gameBackground;
			}
			set
			{
				this.gameBackground = value;
			}
		}

		public long ArticleId
		{
			get
			{
				return this.articleId;
			}
			set
			{
				this.articleId = value;
			}
		}

		public string Brand
		{
			get
			{
				return brand;
			}
			set
			{
				brand = value;
			}
		}

		public ScoreFormat ScoringFormat
		{
			get
			{
				return scoringFormat;
			}
			set
			{
				scoringFormat = value;
			}
		}

		public CallToActionType FeatureCallToAction
		{
			get
			{
				return this.featureCallToAction;
			}

			set
			{
				this.featureCallToAction = value;
			}
		}

		public int FeatureOrdering
		{
			get
			{
				return this.featureOrdering;
			}

			set
			{
				this.featureOrdering = value;
			}
		}

		public string FeatureCalendarTitle
		{
			get
			{
				return this.featureCalendarTitle;
			}
			set
			{
				this.featureCalendarTitle = value;
			}
		}

		public string FeatureCalendarText
		{
			get
			{
				return this.featureCalendarText;
			}
			set
			{
				this.featureCalendarText = value;
			}
		}

		public DateTime FeatureSetReminderOn
		{
			get
			{
				return this.featureSetReminderOn;
			}
			set
			{
				this.featureSetReminderOn = value;
			}
		}

		public string CalendarReminderId
		{
			get
			{
				return _calendarReminderId;
			}
			set
			{
				_calendarReminderId = value;
			}
		}

		public bool FlexibleLayout
		{
			get
			{
				return flexibleLayout;
			}
			set
			{
				flexibleLayout = value;
			}
		}

		public GameFormatting GameFormatting
		{
			get
			{
				return gameFormatting;
			}

			set
			{
				gameFormatting = value;
			}
		}

		public PathFollowingGameDef PathFollowingGameDef
		{
			get
			{
				return pathFollowingGameDef;
			}
			set
			{
				pathFollowingGameDef = value;
			}
		}

		public SerializableList<City> Cities
		{
			get
			{
				return cities;
			}
			set
			{
				cities = value;
			}
		}

		public SerializableList<CampaignConfiguration> CampaignConfigurations
		{
			get
			{
				return campaignConfigurations;
			}
			set
			{
				campaignConfigurations = value;
			}
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{

			// The version goes first so the constructor can choose which keys to read. Every field
			// is then written on each call, whatever the version.
			info.AddValue("binarySerializationVersion", BINARY_SERIALIZATION_VERSION, typeof(int));
			info.AddValue("triggers", triggers, typeof(SerializableList<CampaignTrigger>));
			info.AddValue("contents", contents, typeof(ConcurrentDictionary<long, Content>));
			info.AddValue("campaignId", campaignId, typeof(long));
			info.AddValue("version", version, typeof(string));
			info.AddValue("title", title, typeof(string));
			info.AddValue("description", description, typeof(string));
			info.AddValue("logo", logo, typeof(Asset));
			info.AddValue("startDate", startDate, typeof(DateTime));
			info.AddValue("endDate", endDate, typeof(DateTime));
			// Enums are stored as int to match the int reads in the constructor.
			info.AddValue("campaignType", (int)campaignType, typeof(int));
			info.AddValue("hasPromo", hasPromo, typeof(bool));
			info.AddValue("headerImage_1", headerImage, typeof(Asset));
			info.AddValue("promoTitle", promoTitle, typeof(string));
			info.AddValue("promoBodyText", promoBodyText, typeof(string));
			info.AddValue("promoStartDate", promoStartDate, typeof(DateTime));
			info.AddValue("promoEndDate", promoEndDate, typeof(DateTime));
			info.AddValue("gameId", gameId, typeof(long));
			info.AddValue("gameBackground_1", gameBackground, typeof(Asset));
			info.AddValue("articleId", articleId, typeof(long));
			info.AddValue("brand", brand, typeof(string));
			info.AddValue("scoringFormat", (int)scoringFormat, typeof(int));
			info.AddValue("featureCallToAction", (int)featureCallToAction, typeof(int));
			info.AddValue("featureOrdering", featureOrdering, typeof(int));
			info.AddValue("featureCalendarTitle", featureCalendarTitle, typeof(string));
			info.AddValue("featureCalendarText", featureCalendarText, typeof(string));
			info.AddValue("featureSetReminderOn", featureSetReminderOn, typeof(DateTime));
			info.AddValue("calendarReminderId", _calendarReminderId, typeof(string));
			info.AddValue("flexibleLayout", flexibleLayout, typeof(bool));
			info.AddValue("gameFormatting", gameFormatting, typeof(GameFormatting));
			info.AddValue("pathFollowingGameDef", pathFollowingGameDef, typeof(PathFollowingGameDef));
			info.AddValue("cities", cities, typeof(SerializableList<City>));
			info.AddValue("campaignconfigurations", campaignConfigurations, typeof(SerializableList<CampaignConfiguration>));
		}



		public override string ToString()
		{

			// Builds a multi-line debug string; gameBackground and gameFormatting print as the
			// text "null" when missing.
			return string.Format("[\nCampaign: campaignId={0}, version={1}, title={2},description={3}, logo={4}, startDate={5}, endDate={6}, campaignType={7},hasPromo={8}, headerImage={9}, promoTitle={10}, promoBodyText={11},promoStartDate={12}, promoEndDate={13}, gameId={14}, gameBackground={15}, articleId={16},brand={17}, , scoreFormat={18}, featureCallToAction={19}, featureOrdering={20}, featureCalendarTitle={21}, featureCalendarText={22}, featureSetReminderOn={23}, flexibleLayout={24}, gameFormatting={25}\n]",
				                     campaignId, version, title, description, logo, startDate, endDate, campaignType, hasPromo, headerImage, promoTitle,
				                     promoBodyText, promoStartDate, promoEndDate, gameId, gameBackground == null ? "null" : gameBackground.ToString(),articleId,brand,scoringFormat,featureCallToAction,featureOrdering,featureCalendarTitle,featureCalendarText,featureSetReminderOn,flexibleLayout,gameFormatting == null ? "null" : gameFormatting.ToString(),pathFollowingGameDef == null ? "null" : pathFollowingGameDef.ToString());
		}
	}
}
