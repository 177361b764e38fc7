/*
 * Analytics event categories for questions, buttons, coupons, server traffic and games.
 */
namespace TaldeVex.Core.Native.Analytics
{
	public enum EventCategory{
		QUESTION, ANSWER, CHECK_SUCCESS, BUTTON_PRESS, TRIGGER, COUPON, SERVER_REQUEST, SERVER_RESPONSE,
		GAME_START, GAME_END, POP_UP, UNLOCK
	}
}
