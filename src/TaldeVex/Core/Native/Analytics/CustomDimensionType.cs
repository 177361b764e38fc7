/*
 * Custom analytics dimensions, each with an explicit, non-contiguous integer value.
 */
namespace TaldeVex.Core.Native.Analytics
{
	public enum CustomDimensionType{
		APPLICATION_ID = 1,AGE = 4, UDID = 5, COUPON_ID = 11, ADDRESS = 12, 
		CAMPAIGN_TITLE = 15, CONTENT_TITLE = 16, ARTICLE_ID = 17, CAMPAIGN_VERSION = 18, GENDER = 19
	}
}
