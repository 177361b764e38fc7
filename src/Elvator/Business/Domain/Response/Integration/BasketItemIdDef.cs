/*
 * The three parts that identify one basket item: a numeric serial id, a string basket id and a
 * numeric content id; ToString prints all three.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class BasketItemIdDef
	{
		public BasketItemIdDef ()
		{
		}
		
		public long SerialId {
			set;
			get;
		}
		
		public string BasketId {
			set;
			get;
		}
		
		public long ContentId {
			set;
			get;
		}

		public override string ToString (){
			return string.Format("[BasketItemIdDef: serialId={0}, basketId={1}, contentId={2}]", SerialId, BasketId, ContentId); 
	   }
	}
}
