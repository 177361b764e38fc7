/*
 * Server reply codes: success, not-found cases, invalid input, a consumed basket item, and error
 * states.
 */
namespace TaldeVex.Core.Controller {
	public enum ServerResponse {
		SUCCESS,
		PLAYER_NOT_FOUND,
		CAMPAIGN_NOT_FOUND,
		CANTENT_NOT_FOUND,
		INVALID_EMAIL_ADDRESS,
		INVALID_LOGIN_DETAILS,
		INVALID_REQUEST_PARAMETERS,
		BASKET_ITEM_NOT_FOUND,
		BASKET_ITEM_CONSUMED,
		REQUEST_ERROR,
		SERVER_ERROR,
		FAILED
	}
}
