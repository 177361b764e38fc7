/*
 * Describes a prize by a string id and a description plus three asset URLs at low, mid and high
 * levels; QuestionDef holds one in Prize, and ToString prints all five.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class PrizeDef
	{
		public PrizeDef ()
		{
		}
		public string PrizeId {
			get;
			set;
		}

		public string PrizeDescription {
			get;
			set;
		}

		public string PrizeAssetLowUrl {
			get;
			set;
		}
		public string PrizeAssetMidUrl {
			get;
			set;
		}
		public string PrizeAssetHighUrl {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[XMLPrize: PrizeId={0}, PrizeDescription={1}, PrizeAssetLowUrl={2}, PrizeAssetMidUrl={3}, PrizeAssetHighUrl={4}]", PrizeId, PrizeDescription, PrizeAssetLowUrl, PrizeAssetMidUrl, PrizeAssetHighUrl);
		}
	}
}
