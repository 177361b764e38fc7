/*
 * One basket entry combining its id parts, its content and its details; ToString prints all three,
 * with nulls as empty.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class BasketItemDef
	{
		public BasketItemDef (){
		}

		public BasketItemIdDef BasketId {
			set;
			get;
		}

		public ContentDef Content {
			set;
			get;
		}
		
		public BasketItemDetailsDef Details {
			set;
			get;
		}
		
		public override string ToString (){
			return string.Format("[BasketItem: basketId={0}, content={1}, details={2}]", BasketId, Content, Details); 
		}
	}
}
