/*
 * Holds one campaign's display, promo, game and feature settings as plain values; dates such as
 * startDate and promoEndDate stay as unparsed strings, and ToString is the only behavior.
 */
using System;

namespace Elvator.Business.Domain.Response.Integration
{
	public class CampaignDetails
	{
		public CampaignDetails()
		{
		}

		public string version {
			get;
			set;
		}

		public string title {
			get;
			set;
		}

		public string description {
			get;
			set;
		}

		public string promoIcon {
			get;
			set;
		}

		public string startDate {
			get;
			set;
		}

		public string endDate {
			get;
			set;
		}

		public string campaignType {
			get;
			set;
		}

		public bool hasPromo {
			get;
			set;
		}

		public string headerImage_1 {
			get;
			set;
		}

		public string promoTitle {
			get;
			set;
		}

		public string promoBodyText {
			get;
			set;
		}

		public string promoStartDate {
			get;
			set;
		}

		public string promoEndDate {
			get;
			set;
		}

		/// <summary>
		/// gameId and articleId are longs that read 0 until set.
		/// </summary>
		public long gameId {
			get;
			set;
		}

		public string gameBackground_1 {
			get;
			set;
		}

		public long articleId {
			get;
			set;
		}

		public string brand {
			get;
			set;
		}

		public string scoreFormat {
			get;
			set;
		}

		public string ftrCallToAction {
			get;
			set;
		}

		public int featureOrdering {
			get;
			set;
		}

		public string ftrCalendarTitle {
			get;
			set;
		}

		public string ftrCalendarText {
			get;
			set;
		}

		public string ftrSetReminderOn {
			get;
			set;
		}

		public bool flexibleLayout {
			get;
			set;
		}

		/// <summary>
		/// Some values print under other labels: promoIcon as LogoUri, headerImage_1 as
		/// HeaderImageUri, gameBackground_1 as GameBackground, and the ftr properties as Feature
		/// names, so search the output by label rather than by property name.
		/// </summary>
		public override string ToString ()
		{
			// Indexes {0} to {23} match the 24 arguments in order; adding a value needs a new
			// index and an argument in the same position, since an index with no argument throws
			// FormatException; null strings print empty.
			return string.Format ("[XMLCampaignDetails: Version={0}, Title={1}, Description={2}, LogoUri={3}," +
				"StartDate={4}, EndDate={5}, CampaignType={6}, HasPromo={7}, HeaderImageUri={8}, PromoTitle={9}," +
				"PromoBodyText={10}, PromoStartDate={11}, PromoEndDate={12}, GameId={13}, GameBackground={14}," +
				"ArticleId={15}, Brand={16}, ScoreFormat={17}, FeatureCallToAction={18}, FeatureOrdering={19}," +
				"FeatureCalendarTitle={20}, FeatureCalendarText={21}, FeatureSetReminderOn={22}, FlexibleLayout={23}]",
				version, title, description, promoIcon, startDate, endDate, campaignType, hasPromo,
				headerImage_1, promoTitle, promoBodyText, promoStartDate, promoEndDate, gameId, gameBackground_1,
				articleId, brand, scoreFormat, ftrCallToAction, featureOrdering, ftrCalendarTitle,
				ftrCalendarText, ftrSetReminderOn, flexibleLayout);

		}
	}
}
