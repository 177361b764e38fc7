/*
 * Page groupings for analytics: default, game, main menu, basket and basket item.
 */
namespace TaldeVex.Core.Native.Analytics
{
	public enum PageCategory{
		DEFAULT, GAME, MAIN_MENU, BASKET, BASKET_ITEM
	}
}
