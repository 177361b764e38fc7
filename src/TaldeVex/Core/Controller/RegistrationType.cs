/*
 * Account registration methods: several social network logins or plain email.
 */
namespace TaldeVex.Core.Controller {
	public enum RegistrationType {
		FACEBOOK,
		EMAIL,
		TWITTER,
		INSTAGRAM,
		WEIBO
	}
}
