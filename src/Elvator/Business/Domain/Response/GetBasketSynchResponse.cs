/*
 * Response carrying a list of basket items and the synch details.
 */
using System.Collections.Generic;
using Elvator.Business.Domain.Response.Integration;
using System.Text;

namespace Elvator.Business.Domain.Response
{
	public class GetBasketSynchResponse : BaseResponse
	{
		public GetBasketSynchResponse ()
		{
		}
		
		public List<BasketItemDef> BasketItems {
			set;
			get;
		}
	
		public SynchDetails SynchDetails {
			set;
			get;
		}
		
		/// <summary>
		/// Appends each item's text with no separator and leaves out Status and SynchDetails; a
		/// null list gives an empty string.
		/// </summary>
		public override string ToString()
		{
			var builder = new StringBuilder();
			if(BasketItems != null)
			{
				foreach(var item in BasketItems)
				{
					builder.Append(item);
				}
			}
			return builder.ToString();
		}
	}
}
