/*
 * Analytics action kinds such as page opens, pop-ups, game start and end, sign-ins and server
 * traffic.
 */
namespace TaldeVex.Core.Native.Analytics
{
	public enum ActionType{
		PAGE_OPEN, POP_UP, INSTANTANEOUS, GAME_START, GAME_END, ACTIVATION,
		REGISTER, SIGN_IN, ENTER_COMPETITION, OPEN_URL, PLAY_VIDEO, ADJUST_BRIGHTNESS,
		DELETE_ITEM, SETTING, VIEW_COUPON, QUESTION_ANSWER, CHECK_SUCCESS, SERVER_REQUEST, SERVER_RESPONSE, UNLOCK
	}
}
