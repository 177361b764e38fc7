/*
 * Exposes social-network features to the app: link-status checks, link and unlink requests, share
 * requests for Twitter, Facebook and WeChat, and share prefill text taken from basket items.
 * Initialize must run first, because it fetches the social and basket controllers that the status,
 * profile and prefill methods read. Status questions are answered from the social controller's
 * bound, details and login flags. Link and share actions each build a request object and execute
 * it with the caller's status handler, so the caller learns the outcome through that handler and
 * not from a return value.
 */
using System;

using MisaTro.Services;

using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;
using TaldeVex.Backend.Com;

using Elvator.Core;
using Elvator.Business.Control.Controller;
using Elvator.Business.Control.Flow;

namespace Elvator.Business.Com
{
	public class SocialCom : BaseCom
	{
		/// <summary>
		/// Set only in Initialize; until then every status and profile getter throws
		/// NullReferenceException.
		/// </summary>
		private SocialController _socialController = null;
		
		// basket prefill
		private BasketController _basketController = null;
		
		public SocialCom()
		{
		
		}
		
		public override void Initialize() 
		{
			_socialController = ControllerRepository.GetSocialControllerInstance();
			// Unlike the line above, this lookup goes through the fully qualified TaldeVex
			// repository; the basket controller backs both prefill lookups.
			_basketController = TaldeVex.Core.Controller.ControllerRepository.GetBasketControllerInstance();
		}
		
		#region Twitter
		/// <summary>
		/// Only the negation of ShouldLinkTwitter, so it is true only when all three checks there
		/// pass.
		/// </summary>
		public bool IsTwitterLinked()
		{
			Debug.LogDebug("->");
			return !ShouldLinkTwitter();
		}
		
		public bool ShouldLinkTwitter()
		{
			Debug.LogDebug("->");
			
			// The checks run in order and stop at the first failure, so Twitter.IsLoggedIn is
			// queried only once the account is bound and details exist.
			if (_socialController.IsTwitterBound == false)
			{
				return true;
			}
			
			if (_socialController.HasTwitterDetails == false)
			{
				return true;
			}
			
			if (_socialController.Twitter.IsLoggedIn() == false)
			{
				return true;
			}
			
			// at this point, we know we have details and are supposedly logged in to twitter. so don't need to link, which is excellent
			return false;
		}

		/// <summary>
		/// A link value of true links and false unlinks; the matching analytics page name is sent
		/// before the request starts, so it is recorded however the request ends.
		/// </summary>
		public void RequestLinkToTwitter(TaldeVex.Domain.Request.BaseRequest.RequestStatusChangedEventHandler handler, bool link) 
		{
			Debug.LogDebug("->");

			// analytics
			if (link)
			{
				ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("LinkTwitter");
			}
			else
			{
				ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("UnLinkTwitter");
			}

			TwitterLinkOrUnlink request = new TwitterLinkOrUnlink(link);
			request.Execute(handler);
		}

		public string GetTwitterScreenName()
		{
			Debug.LogDebug("->");
			return _socialController.TwitterScreenName;
		}

		public string GetTwitterName()
		{
			Debug.LogDebug("->");
			return _socialController.TwitterName;
		}

		public string GetTwitterProfileImageUrl()
		{
			Debug.LogDebug("->");
			return _socialController.TwitterProfileImageUrl;
		}

		public string GetTwitterPrefillDataForBasketItem(BasketItemCacheId cacheId) {
			Debug.LogDebug("->");
			
			// A missing basket entry, or one without content, is reported as ArgumentNullException
			// naming item or item.Content, not as a null return.
			BasketItem item = _basketController.GetBasketItemById(cacheId);
			if (item == null) {
				throw new ArgumentNullException("item");
			}
			if (item.Content == null) {
				throw new ArgumentNullException("item.Content");
			}
			return item.Content.TwMessage;
		}
		
		public void RequestShareToTwitter(string tweetText, BaseRequest.RequestStatusChangedEventHandler handler) 
		{
			Debug.LogDebug("->");
			ShareToTwitter request = new ShareToTwitter(tweetText);
			request.Execute(handler);
		}
		#endregion
		
		#region Facebook
		public bool IsFacebookLinked()
		{
			Debug.LogDebug("->");
			return !ShouldLinkFacebook();
		}

		public bool IsWeiboLinked()
		{
			Debug.LogDebug("->");
			return !ShouldLinkWeibo();
		}
		
		/// <summary>
		/// Same three-step order as ShouldLinkTwitter, except that login state here is a property
		/// and not a method call.
		/// </summary>
		public bool ShouldLinkFacebook()
		{
			Debug.LogDebug("->");
			
			if (_socialController.IsFacebookBound == false)
			{
				return true;
			}
			
			if (_socialController.HasFacebookDetails == false)
			{
				return true;
			}
			
			if (_socialController.Facebook.IsLoggedIn == false)
			{
				return true;
			}
			
			// at this point, we know we have details and are supposedly logged in to facebook. so don't need to link, which is excellent
			return false;
		}
		
		/// <summary>
		/// Weibo has only two checks and no login-state test, so being bound with stored details
		/// counts as linked.
		/// </summary>
		public bool ShouldLinkWeibo()
		{
			Debug.LogDebug("->");
			
			if (_socialController.IsWeiboBound == false)
			{
				return true;
			}
			
			if (_socialController.HasWeiboDetails == false)
			{
				return true;
			}
			
			return false;
		}
		
		public void RequestLinkToFacebook(TaldeVex.Domain.Request.BaseRequest.RequestStatusChangedEventHandler handler, bool link) 
		{
			Debug.LogDebug("->");
			
			// analytics
			if (link)
			{
				ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("LinkFacebook");
			}
			else
			{
				ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("UnLinkFacebook");
			}
			
			FacebookLinkOrUnlink request = new FacebookLinkOrUnlink(link);
			request.Execute(handler);
				
		}

		public string GetFacebookUserName()
		{
			Debug.LogDebug("->");
			return _socialController.FacebookUserName;
		}

		public string GetFacebookName()
		{
			Debug.LogDebug("->");
			return _socialController.FacebookName;
		}

		public string GetFacebookEmail()
		{
			Debug.LogDebug("->");
			return _socialController.FacebookEmail;
		}

		public FacebookPrefillData GetFacebookPrefillDataForBasketItem(BasketItemCacheId cacheId) {
			Debug.LogDebug("->");

			BasketItem item = _basketController.GetBasketItemById(cacheId);
			if (item == null) {
				throw new ArgumentNullException("item");
			}
			if (item.Content == null) {
				throw new ArgumentNullException("item.Content");
			}

			// Maps the five Fb fields of the basket content one to one into the struct; any of
			// them may be null and is copied as it is.
			return new FacebookPrefillData {
				Link 			= item.Content.FbLink,
				Name 			= item.Content.FbName,
				Caption 		= item.Content.FbCaption,
				Description 	= item.Content.FbDescription,
				Picture 		= item.Content.FbImage
			};
		}

		public void RequestShareToFacebook(FacebookPrefillData data, BaseRequest.RequestStatusChangedEventHandler handler) 
		{
			// data is a struct, so it cannot be null here, and its ToString override supplies the
			// log text.
			Debug.LogDebug("-> " + data);
			SocialController socialController = ControllerRepository.GetSocialControllerInstance();
			ShareToFacebook request = new ShareToFacebook(data.Link, data.Name, data.Caption, data.Description, data.Picture);
			request.Execute(handler);
		}		
		#endregion

		#region Wechat
		/// <summary>
		/// scene is forwarded to ShareToWechat without a check, and unlike the other share methods
		/// nothing is logged.
		/// </summary>
		public void RequestShareToWechat(string title, string description, string imageUrl, string linkUrl, int scene, BaseRequest.RequestStatusChangedEventHandler handler) 
		{
			ShareToWechat request = new ShareToWechat(title, description, imageUrl, linkUrl, scene);
			request.Execute(handler);
		}		
		#endregion

		/// <summary>
		/// A value type, so the caller and RequestShareToFacebook each work on their own copy;
		/// editing a returned instance does not change the basket item.
		/// </summary>
		public struct FacebookPrefillData
		{
			public string Link { get; set; }
			public string Name { get; set; }
			public string Caption { get; set; }
			public string Description { get; set; }
			public string Picture { get; set; }

			public override string ToString()
			{
				return string.Format("[FacebookPrefillData: Link={0}, Name={1}, Caption={2}, Description={3}, Picture={4}]", Link, Name, Caption, Description, Picture);
			}
		}
	}
}
