/*
 * Keeps one player's Facebook, Twitter and Weibo profile details and link state in memory, mirrors
 * them into the persistence controller under fixed keys, and asks the data controller to link or
 * unlink a network account on the backend. Initialize must run first: it fetches the other
 * controllers, builds and initializes the three network managers, then reloads details and bound
 * flags from storage. A flow first stores the details from a network's login response, which sets
 * that network's details flag. Bind and unbind need that flag, send the network user id and a
 * token to the backend, and on success record the new bound state both in memory and in storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Elvator.Business.Control.Interface;

using TaldeVex.Core.Controller;

using MisaTro.Services;

namespace Elvator.Business.Control.Controller
{
	public class SocialController : IBaseController
	{
		/// <summary>
		/// Config keys read through the config controller; their values are passed to Twitter.Init
		/// as the Twitter key and secret.
		/// </summary>
		public const string TWITTER_KEY_KEY = "SocialController.TwitterKey";
		public const string TWITTER_SECRET_KEY = "SocialController.TwitterSecret";

		#region private consts
		/// <summary>
		/// Persistence keys. Each network's details are saved as a set of four values, and the
		/// CheckStorage methods accept the set only when all four come back non-null.
		/// </summary>
		private const string TWITTER_SCREEN_NAME_KEY = "SocialController.TwitterScreenName";
		private const string TWITTER_NAME_KEY = "SocialController.TwitterName";
		private const string TWITTER_PROFILE_IMAGE_URL_KEY = "SocialController.TwitterProfileImageUrl";
		private const string TWITTER_USER_ID_KEY = "SocialController.TwitterUserId";

		private const string FACEBOOK_USER_ID_KEY = "SocialController.FacebookUserId";
		private const string FACEBOOK_USER_NAME_KEY = "SocialController.FacebookUserName";
		private const string FACEBOOK_NAME_KEY = "SocialController.FacebookName";
		private const string FACEBOOK_EMAIL_KEY = "SocialController.FacebookEmail";

		/// <summary>
		/// Bound flags are stored as booleans and read back with a cast to bool. An absent key
		/// reads as not bound.
		/// </summary>
		private const string IS_TWITTER_BOUND_KEY = "SocialController.IsTwitterBound";
		private const string IS_FACEBOOK_BOUND_KEY = "SocialController.IsFacebookBound";

		private const string IS_WEIBO_BOUND_KEY = "SocialController.IsWeiboBound";
		private const string WEIBO_UID_KEY = "SocialController.WeiboUID";
		private const string WEIBO_REMIND_IN_KEY = "SocialController.WeiboRemindIn";
		private const string WEIBO_EXPIRES_IN_KEY = "SocialController.WeiboExpiresIn";
		private const string WEIBO_AUTH_TOKEN_KEY = "SocialController.WeiboAuthToken";
		#endregion

		#region private backing fields
		/// <summary>
		/// False until Initialize has finished every step. InitCheck gates the store, bind and
		/// unbind methods on it.
		/// </summary>
		private bool _isInited;

		private DataController _dataCtr;
		private PlayerController _playerCtr;
		private PersistanceController _persist;
		private ConfigController _config;
		#endregion

		#region properties and get/set methods
		public bool IsInited 
		{
			get
			{
				return _isInited;
			}
		}

		/// <summary>
		/// Built by the core controller's frontend factory in Initialize and null until then. The
		/// flows read the Facebook manager directly through this property.
		/// </summary>
		public IFacebookManager Facebook
		{
			get;
			private set;
		}
		public ITwitterManager Twitter
		{
			get;
			private set;
		}
		public IWechatManager Wechat
		{
			get;
			private set;
		}

		/// <summary>
		/// True only when every detail for that network is in memory, either stored from a login
		/// response in this session or reloaded from storage. Bind and unbind throw while it is
		/// false.
		/// </summary>
		public bool HasTwitterDetails
		{
			get;
			private set;
		}
		public bool HasFacebookDetails
		{
			get;
			private set;
		}

		public bool HasWeiboDetails
		{
			get;
			private set;
		}

		public string TwitterScreenName
		{
			get;
			private set;
		}
		public string TwitterName
		{
			get;
			private set;
		}
		public string TwitterProfileImageUrl
		{
			get;
			private set;
		}
		public string TwitterUserId
		{
			get;
			private set;
		}

		public string FacebookUserId
		{
			get;
			private set;
		}
		public string FacebookUserName
		{
			get;
			private set;
		}
		public string FacebookName
		{
			get;
			private set;
		}
		public string FacebookEmail
		{
			get;
			private set;
		}


		public string WeiboUID
		{
			get;
			private set;
		}
		public string WeiboAuthToken
		{
			get;
			private set;
		}
		/// <summary>
		/// Absolute local times computed from the relative second counts in the Weibo response, so
		/// they keep their meaning when reloaded in a later session.
		/// </summary>
		public DateTime WeiboRemindIn
		{
			get;
			private set;
		}
		public DateTime WeiboExpiresIn
		{
			get;
			private set;
		}

		/// <summary>
		/// Mirrors the last successful bind or unbind result, so callers can read it without a
		/// server call. It is reloaded from storage during Initialize.
		/// </summary>
		public bool IsWeiboBound
		{
			get;
			private set;
		}

		public bool IsTwitterBound
		{
			get;
			private set;
		}

		public bool IsFacebookBound
		{
			get;
			private set;
		}
		#endregion

		#region ctor
		public SocialController()
		{
		}
		#endregion
		
		#region methods

		#region init
		/// <summary>
		/// Resets all Twitter and Facebook values and flags before reloading them, so a repeated
		/// Initialize starts from storage rather than from earlier in-memory state.
		/// </summary>
		public void Initialize()
		{
			this._isInited = false;

			// Dependencies are fetched before the managers are initialized because GetTwitterKey
			// and GetTwitterSecret, called for Twitter.Init below, read through _config.
			this._dataCtr = ControllerRepository.GetDataControllerInstance();
			this._playerCtr = ControllerRepository.GetPlayerControllerInstance();
			this._persist = ControllerRepository.GetPersistanceControllerInstance();
			_config = ControllerRepository.GetConfigControllerInstance();

			this.HasTwitterDetails = false;
			this.TwitterScreenName = string.Empty;
			this.TwitterName = string.Empty;
			this.TwitterProfileImageUrl = string.Empty;
			this.TwitterUserId = string.Empty;

			this.HasFacebookDetails = false;
			this.FacebookUserId = string.Empty;
			this.FacebookUserName = string.Empty;
			this.FacebookName = string.Empty;
			this.FacebookEmail = string.Empty;

			this.IsTwitterBound = false;
			this.IsFacebookBound = false;

			this.Facebook = ControllerRepository.GetCoreControllerInstance().FrontendFactory.ConstructFacebookManager();
			this.Twitter = ControllerRepository.GetCoreControllerInstance().FrontendFactory.ConstructTwitterManager();
			this.Wechat = ControllerRepository.GetCoreControllerInstance().FrontendFactory.ConstructWechatManager();

			this.Facebook.Init();
			this.Twitter.Init
			(
				GetTwitterKey(),
				GetTwitterSecret()
			);
			this.Wechat.Init();

			//check storage for the following values:
			//do we have twitter/facebook details?
			//are we bound to twitter/facebook?

			this.CheckStorageForTwitterDetails();
			this.CheckStorageForFacebookDetails();
			this.CheckStorageForTwitterBindStatus();
			this.CheckStorageForFacebookBindStatus();

			this.CheckStorageForWeiboDetails();
			this.CheckStorageForWeiboBindStatus();

			// Set last, so InitCheck fails for any store, bind or unbind call made before
			// initialization completes or after one of the steps above has thrown.
			this._isInited = true;
		}
		/// <summary>
		/// Logs and returns false rather than throwing, and each caller chooses the outcome. The
		/// Twitter and Facebook store methods return quietly, while the Weibo store method and
		/// every bind and unbind method throw InvalidOperationException.
		/// </summary>
		private bool InitCheck()
		{
			if(!this._isInited)
			{
				Debug.LogError("May not use SocialController before it is initialized.");
				return false;
			}
			return true;
		}
		#endregion

		public string GetTwitterKey()
		{
			return this._config.GetConfigValueText(TWITTER_KEY_KEY);
		}
		public string GetTwitterSecret()
		{
			return this._config.GetConfigValueText(TWITTER_SECRET_KEY);
		}

		#region details
		/// <summary>
		/// All four keys are required. A missing key throws InvalidOperationException out of
		/// ParseDetail partway through: properties assigned before it keep their new values, while
		/// storage and HasTwitterDetails stay as they were.
		/// </summary>
		public void StoreTwitterDetails(IDictionary<string, object> details)
		{
			if(!this.InitCheck())
			{
				return;
			}
			if(details == null)
			{
				Debug.LogWarning("DETAILS IS NULL");
				return;
			}

			// Logs every received entry at debug level before parsing, which shows the actual keys
			// and value types when a parse then fails.
			this.LogDictionaryContents(details);

			this.TwitterScreenName =
				ParseDetail(details, "screen_name", true);

			this.TwitterName =
				ParseDetail(details, "name", true);

			this.TwitterProfileImageUrl =
				ParseDetail(details, "profile_image_url", true);

			this.TwitterUserId =
				ParseDetail(details, "id_str", true);

			//go ahead and save it to persistance:
			this._persist.SetValue(TWITTER_SCREEN_NAME_KEY, this.TwitterScreenName);
			this._persist.SetValue(TWITTER_NAME_KEY, this.TwitterName);
			this._persist.SetValue(TWITTER_PROFILE_IMAGE_URL_KEY, this.TwitterProfileImageUrl);
			this._persist.SetValue(TWITTER_USER_ID_KEY, this.TwitterUserId);

			// Set only after all four values are persisted, matching the all-or-nothing check that
			// CheckStorageForTwitterDetails makes on the next launch.
			this.HasTwitterDetails = true;
		}

		/// <summary>
		/// Only id is required. A missing username, name or email becomes an empty string, which is
		/// still persisted as a non-null value, so CheckStorageForFacebookDetails accepts the set
		/// on the next launch.
		/// </summary>
		public void StoreFacebookDetails(IDictionary<string, object> details)
		{
			if(!this.InitCheck())
			{
				return;
			}
			if(details == null)
			{
				Debug.LogWarning("DETAILS IS NULL");
				return;
			}

			this.LogDictionaryContents(details);

			this.FacebookUserId =
				ParseDetail(details, "id", true);

			this.FacebookUserName =
				ParseDetail(details, "username", false);

			this.FacebookName =
				ParseDetail(details, "name", false);

			this.FacebookEmail =
				ParseDetail(details, "email", false);
			
			//go ahead and save it to persistance:
			this._persist.SetValue(FACEBOOK_USER_ID_KEY, this.FacebookUserId);
			this._persist.SetValue(FACEBOOK_USER_NAME_KEY, this.FacebookUserName);
			this._persist.SetValue(FACEBOOK_NAME_KEY, this.FacebookName);
			this._persist.SetValue(FACEBOOK_EMAIL_KEY, this.FacebookEmail);

			this.HasFacebookDetails = true;
		}
		/// <summary>
		/// Unlike the other store methods, this one throws when the controller is not initialized
		/// or the dictionary is null. Keys are read with the indexer, so a missing key throws
		/// KeyNotFoundException, possibly after earlier properties were assigned, and then nothing
		/// is persisted and the flag is unchanged.
		/// </summary>
		public void StoreWeiboDetails(IDictionary<string, object> details)
		{
			if(!this.InitCheck())
			{
				throw new InvalidOperationException("Social controller not initialized");
			}
			if(details == null)
			{
				throw new ArgumentNullException("Detail is null");
			}

			this.WeiboAuthToken = details["access_token"].ToString();
			this.WeiboExpiresIn = DateTime.Now.AddSeconds(System.Convert.ToDouble(details["expires_in"]));
			this.WeiboUID = details["uid"].ToString();
			this.WeiboRemindIn = DateTime.Now.AddSeconds(System.Convert.ToDouble(details["remind_in"]));

			//save it all persistently
			this._persist.SetValue(WEIBO_AUTH_TOKEN_KEY, this.WeiboAuthToken);
			this._persist.SetValue(WEIBO_EXPIRES_IN_KEY, this.WeiboExpiresIn);
			this._persist.SetValue(WEIBO_REMIND_IN_KEY, this.WeiboRemindIn);
			this._persist.SetValue(WEIBO_UID_KEY, this.WeiboUID);

			this.HasWeiboDetails = true;
		}

		/// <summary>
		/// Returns the value cast to string: a present key with a null value gives null, and a
		/// non-string value throws InvalidCastException. A missing key throws when isRequired;
		/// otherwise it logs a warning and returns an empty string.
		/// </summary>
		private string ParseDetail(IDictionary<string, object> details, string key, bool isRequired)
		{
			object val;

			if(!details.TryGetValue(key, out val))
			{
				if(isRequired)
				{
					//if its required, break everything:
					throw new InvalidOperationException("Key = " + key + " not returned in details, but it is required.");
				}
				else
				{
					//its a warning, but we don't break anything:
					Debug.LogWarning("Key = " + key + " not returned in details. Facebook may not have this data for this user.");
					return string.Empty;
				}
			}

			return (string)val;
		}

		/// <summary>
		/// Clears the in-memory flag and removes the persisted set, so later CheckStorage calls and
		/// launches also report no details. The property values keep their old contents, and the
		/// bound flags are left untouched.
		/// </summary>
		public void SetWeiboDetailsStale()
		{
			this.HasWeiboDetails = false;

			this._persist.RemoveValue(WEIBO_AUTH_TOKEN_KEY);
			this._persist.RemoveValue(WEIBO_EXPIRES_IN_KEY);
			this._persist.RemoveValue(WEIBO_REMIND_IN_KEY);
			this._persist.RemoveValue(WEIBO_UID_KEY);
		}
		public void SetTwitterDetailsStale()
		{
			this.HasTwitterDetails = false;

			//go ahead and delete them from persistance
			this._persist.RemoveValue(TWITTER_SCREEN_NAME_KEY);
			this._persist.RemoveValue(TWITTER_NAME_KEY);
			this._persist.RemoveValue(TWITTER_PROFILE_IMAGE_URL_KEY);
			this._persist.RemoveValue(TWITTER_USER_ID_KEY);
		}
		public void SetFacebookDetailsStale()
		{
			this.HasFacebookDetails = false;

			//go ahead and delete them from persistance
			this._persist.RemoveValue(FACEBOOK_USER_ID_KEY);
			this._persist.RemoveValue(FACEBOOK_USER_NAME_KEY);
			this._persist.RemoveValue(FACEBOOK_NAME_KEY);
			this._persist.RemoveValue(FACEBOOK_EMAIL_KEY);
		}

		/// <summary>
		/// Null values get their own message because calling GetType on them would throw.
		/// </summary>
		private void LogDictionaryContents(IDictionary<string, object> dict)
		{
			foreach(var keyValue in dict)
			{
				if(keyValue.Value == null)
				{
					Debug.LogDebug("DETAILS DICT OBJ: object is null for key = " + keyValue.Key);
				}
				else
				{
					Debug.LogDebug
					(
						"DETAILS DICT OBJ: key = " + keyValue.Key +
						", type = " + keyValue.Value.GetType().Name +
						", obj = " + keyValue.Value.ToString()
					);
				}
			}
		}

		/// <summary>
		/// Restores all four values only when every one is stored. If any is missing, the flag
		/// becomes false and the properties keep what they held, which right after Initialize is
		/// empty strings.
		/// </summary>
		public void CheckStorageForTwitterDetails()
		{
			var screenName = (string)this._persist.GetValue(TWITTER_SCREEN_NAME_KEY);
			var name = (string)this._persist.GetValue(TWITTER_NAME_KEY);
			var profileImageUrl = (string)this._persist.GetValue(TWITTER_PROFILE_IMAGE_URL_KEY);
			var userId = (string)this._persist.GetValue(TWITTER_USER_ID_KEY);

			if
			(
				screenName == null ||
				name == null ||
				profileImageUrl == null ||
				userId == null
			)
			{
				//its not all there.
				this.HasTwitterDetails = false;
				return;
			}

			//go ahead and store it all locally
			this.TwitterScreenName = screenName;
			this.TwitterName = name;
			this.TwitterProfileImageUrl = profileImageUrl;
			this.TwitterUserId = userId;

			this.HasTwitterDetails = true;
		}

		/// <summary>
		/// The token and uid are cast to string and the two times to DateTime, so this relies on
		/// StoreWeiboDetails having persisted them as DateTime values. Any absent value leaves
		/// HasWeiboDetails false without touching the properties.
		/// </summary>
		public void CheckStorageForWeiboDetails()
		{
			var token = (string)this._persist.GetValue(WEIBO_AUTH_TOKEN_KEY);
			var expires = this._persist.GetValue(WEIBO_EXPIRES_IN_KEY);
			var remind = this._persist.GetValue(WEIBO_REMIND_IN_KEY);
			var uid = (string)this._persist.GetValue(WEIBO_UID_KEY);

			if
			(
				token == null ||
				expires == null||
				remind == null ||
				uid == null
			)
			{
				//its not all there.
				this.HasWeiboDetails = false;
				return;
			}

			//go ahead and store it all locally
			this.WeiboAuthToken = token;
			this.WeiboUID = uid;
			this.WeiboExpiresIn = (DateTime)expires;
			this.WeiboRemindIn = (DateTime)remind;

			this.HasWeiboDetails = true;
		}


		public void CheckStorageForFacebookDetails()
		{
			var userId = (string)this._persist.GetValue(FACEBOOK_USER_ID_KEY);
			var userName = (string)this._persist.GetValue(FACEBOOK_USER_NAME_KEY);
			var name = (string)this._persist.GetValue(FACEBOOK_NAME_KEY);
			var email = (string)this._persist.GetValue(FACEBOOK_EMAIL_KEY);

			if
			(
				userId == null ||
				userName == null ||
				name == null ||
				email == null
			)
			{
				//its not all there.
				this.HasFacebookDetails = false;
				return;
			}

			//go ahead and store it all locally
			this.FacebookUserId = userId;
			this.FacebookUserName = userName;
			this.FacebookName = name;
			this.FacebookEmail = email;

			this.HasFacebookDetails = true;
		}
		#endregion

		#region binding state
		/// <summary>
		/// An absent key, meaning no bind result was ever stored, reads as not bound. Otherwise the
		/// stored boolean is used as it is.
		/// </summary>
		public void CheckStorageForTwitterBindStatus()
		{
			var status = this._persist.GetValue(IS_TWITTER_BOUND_KEY);
			if(status == null)
			{
				this.IsTwitterBound = false;
				return;
			}

			this.IsTwitterBound = (bool)status;
		}
		public void CheckStorageForWeiboBindStatus()
		{
			var status = this._persist.GetValue(IS_WEIBO_BOUND_KEY);
			if(status == null)
			{
				this.IsWeiboBound = false;
				return;
			}

			this.IsWeiboBound = (bool)status;
		}

		public void CheckStorageForFacebookBindStatus()
		{
			var status = this._persist.GetValue(IS_FACEBOOK_BOUND_KEY);
			if(status == null)
			{
				this.IsFacebookBound = false;
				return;
			}

			this.IsFacebookBound = (bool)status;
		}
		#endregion

		#region bind

		public bool BindTwitter()
		{
			bool succeeded = this._BindTwitter();
			return succeeded;
		}
		/// <summary>
		/// Throws when the controller is not initialized or holds no Twitter details, because the
		/// backend call needs TwitterUserId. Returns the data controller's result, and a false
		/// result leaves the bound state unchanged in memory and in storage.
		/// </summary>
		private bool _BindTwitter()
		{
			if(!this.InitCheck())
			{
				throw new InvalidOperationException("Cannot bind to twitter: backend is not initialized.");
			}
			if(!this.HasTwitterDetails)
			{
				throw new InvalidOperationException("Cannot bind to twitter: client does not yet have user details.");
			}

			// An empty access token is replaced by a fixed non-empty string, so the backend call
			// always receives some token value.
			var token = this.Twitter.GetAccessToken();
			if(string.IsNullOrEmpty(token))
			{
				token = "Null or empty token.";
			}
			// Sends the application id, the network user id, the token and the network type. The
			// last argument selects bind (true) or unbind (false).
			var succeeded = this._dataCtr.BindOrUnbindSocialNetwork
			(
				this._playerCtr.GetApplicationId(),
				this.TwitterUserId,
				token,
				RegistrationType.TWITTER,
				true						//binding
			);

			if(succeeded)
			{
				//so we don't have to check the server everytime we need this info:
				this.IsTwitterBound = true;
				this._persist.SetValue(IS_TWITTER_BOUND_KEY, true);
			}

			return succeeded;
		}

		public bool BindWeibo()
		{
			return this._BindWeibo();
		}
		/// <summary>
		/// Unlike the Twitter and Facebook paths, an empty Weibo token is not replaced here; it
		/// makes the call throw before reaching the backend.
		/// </summary>
		private bool _BindWeibo()
		{
			if(!this.InitCheck())
			{
				throw new InvalidOperationException("Cannot bind to weibo: backend is not initialized.");
			}
			if(!this.HasWeiboDetails)
			{
				throw new InvalidOperationException("Cannot bind to weibo: client does not yet have user details.");
			}
			if(string.IsNullOrEmpty(this.WeiboAuthToken))
			{
				throw new NullReferenceException("Auth token is empty");
			}

			var succeeded = this._dataCtr.BindOrUnbindSocialNetwork
			(
				this._playerCtr.GetApplicationId(),
				this.WeiboUID,
				this.WeiboAuthToken,
				RegistrationType.WEIBO,
				true						//binding
			);

			if(succeeded)
			{
				//so we don't have to check the server everytime we need this info:
				this.IsWeiboBound = true;
				this._persist.SetValue(IS_WEIBO_BOUND_KEY, true);
			}
			return succeeded;
		}

		public bool BindFacebook()
		{
			bool succeeded = this._BindFacebook();
			return succeeded;
		}
		private bool _BindFacebook()
		{
			if(!this.InitCheck())
			{
				throw new InvalidOperationException("Cannot bind to facebook: backend is not initialized.");
			}
			if(!this.HasFacebookDetails)
			{
				throw new InvalidOperationException("Cannot bind to facebook: client does not yet have user details.");
			}

			//the backend may not accept a null or empty token, so substitute a placeholder string
			var token = this.Facebook.AccessToken;
			if(string.IsNullOrEmpty(token))
			{
				token = "Null or empty token.";
			}
			var succeeded = this._dataCtr.BindOrUnbindSocialNetwork
			(
				this._playerCtr.GetApplicationId(),
				this.FacebookUserId,
				token,
				RegistrationType.FACEBOOK,
				true						//binding
			);

			if(succeeded)
			{
				//so we don't have to check the server everytime we need this info:
				this.IsFacebookBound = true;
				this._persist.SetValue(IS_FACEBOOK_BOUND_KEY, true);
			}

			return succeeded;
		}
		#endregion bind

		#region unbind
		public bool UnbindTwitter()
		{
			bool succeeded = this._UnbindTwitter();
			return succeeded;
		}
		/// <summary>
		/// On success this also clears HasTwitterDetails in memory, so binding again throws until
		/// new details are stored. The persisted details are not removed here, so
		/// CheckStorageForTwitterDetails sets the flag again at the next Initialize.
		/// </summary>
		private bool _UnbindTwitter()
		{
			if(!this.InitCheck())
			{
				throw new InvalidOperationException("Cannot unbind from twitter: backend is not initialized.");
			}
			if(!this.HasTwitterDetails)
			{
				throw new InvalidOperationException("Cannot unbind from twitter: client does not yet have user details.");
			}

			//the backend may not accept a null or empty token, so substitute a placeholder string
			var token = this.Twitter.GetAccessToken();
			if(string.IsNullOrEmpty(token))
			{
				token = "Null or empty token.";
			}
			var succeeded = this._dataCtr.BindOrUnbindSocialNetwork
			(
				this._playerCtr.GetApplicationId(),
				this.TwitterUserId,
				token,
				RegistrationType.TWITTER,
				false						//unbinding
			);

			if(succeeded)
			{
				//so we don't have to check the server everytime we need this info:
				this.IsTwitterBound = false;
				this.HasTwitterDetails = false;
				this._persist.SetValue(IS_TWITTER_BOUND_KEY, false);
			}

			return succeeded;
		}
		public bool UnbindFacebook()
		{
			bool succeeded = this._UnbindFacebook();
			return succeeded;
		}
		/// <summary>
		/// Follows the Twitter unbind: on success the bound flag becomes false in memory and
		/// storage, and HasFacebookDetails is cleared in memory only.
		/// </summary>
		private bool _UnbindFacebook()
		{
			if(!this.InitCheck())
			{
				throw new InvalidOperationException("Cannot unbind from facebook: backend is not initialized.");
			}
			if(!this.HasFacebookDetails)
			{
				throw new InvalidOperationException("Cannot unbind from facebook: client does not yet have user details.");
			}

			//the backend may not accept a null or empty token, so substitute a placeholder string
			var token = this.Facebook.AccessToken;
			if(string.IsNullOrEmpty(token))
			{
				token = "Null or empty token.";
			}
			var succeeded = this._dataCtr.BindOrUnbindSocialNetwork
			(
				this._playerCtr.GetApplicationId(),
				this.FacebookUserId,
				token,
				RegistrationType.FACEBOOK,
				false						//unbinding
			);

			if(succeeded)
			{
				//so we don't have to check the server everytime we need this info:
				this.IsFacebookBound = false;
				this.HasFacebookDetails = false;
				this._persist.SetValue(IS_FACEBOOK_BOUND_KEY, false);
			}

			return succeeded;
		}

		public bool UnbindWeibo()
		{
			return this._UnbindWeibo();
		}
		/// <summary>
		/// On success the bound flag becomes false in memory and storage, and HasWeiboDetails is
		/// cleared in memory only.
		/// </summary>
		private bool _UnbindWeibo()
		{
			if(!this.InitCheck())
			{
				throw new InvalidOperationException("Cannot unbind from weibo: backend is not initialized.");
			}
			if(!this.HasWeiboDetails)
			{
				throw new InvalidOperationException("Cannot unbind from weibo: client does not yet have user details.");
			}

			var succeeded = this._dataCtr.BindOrUnbindSocialNetwork
			(
				this._playerCtr.GetApplicationId(),
				this.WeiboUID,
				this.WeiboAuthToken,
				RegistrationType.WEIBO,
				false    //unbinding
			);

			if (succeeded)
			{
				//so we don't have to check the server everytime we need this info:
				this.IsWeiboBound = false;
				this.HasWeiboDetails = false;
				this._persist.SetValue(IS_WEIBO_BOUND_KEY, false);
			}
			return succeeded;
		}
		#endregion unbind

		/// <summary>
		/// Classifies a failure reason. Empty text, text shorter than 13 characters, and text
		/// containing "cancel" or "Cancel" all count as a cancellation. The Contains checks are
		/// case-sensitive, so "CANCEL" alone does not match. For example, "user_cancelled" returns
		/// true through the substring check, while a reason of 13 or more characters with neither
		/// substring returns false.
		/// </summary>
		public static bool IsP31ReasonACancellation(string reason)
		{
			if(string.IsNullOrEmpty(reason))
			{
				//default to cancel
				return true;
			}
			if(reason.Length < 13)
			{
				//not 'user_cancelled', for sure
				return true;
			}
			if(reason.Contains("cancel"))
			{
				return true;
			}
			if(reason.Contains("Cancel"))
			{
				return true;
			}

			//the only way to fail, is to provide one of the specific, non-cancelling error codes.
			return false;
		}
		#endregion methods
	}
}
