/*
 * Forwards the app's analytics calls to the analytics controller, but only while an enabled flag
 * that Initialize copies from that controller is set. Initialize must run before any Send method,
 * because it fetches the analytics, campaign and basket controllers and reads the flag. Until then
 * those fields are null and the flag is false. Initialize also subscribes to analytics-event
 * notifications: view events are translated through the controller's mapping table, and action
 * events pass their identifier straight through as a breadcrumb. Methods taking a
 * BasketItemCacheId look up the basket item's content and then its campaign. When a campaign is
 * found they pass its id, title, article id and version; when none is found they pass zero and
 * empty strings in those slots.
 */
using System;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Controller;
using MisaTro.Services;

namespace TaldeVex.Backend.Com
{
	/**
	 * Platform specific implementations
	 * Used to access backend methods on app platforms
	 */
    public class AnalyticsCom : BaseCom
    {
		/// <summary>
		/// Read once from the controller in Initialize. A later change to the controller's
		/// AnalyticsEnabled does not reach this copy, and every Send method checks only this copy.
		/// </summary>
		private bool analyticsEnabled;
		/// <summary>
		/// Target of every forwarded event. It also supplies the mapping table used by
		/// OnAnalyticsEventsOccured.
		/// </summary>
		private AnalyticsController analyticsController;
		/// <summary>
		/// Used only by GetCampaign and GetContent to resolve a BasketItemCacheId into its basket
		/// item's content.
		/// </summary>
		private BasketController basketController;
		/// <summary>
		/// Resolves campaign ids into campaigns, both for basket lookups and for the id-based
		/// overloads.
		/// </summary>
		private CampaignsController campaignController;
		
		public AnalyticsCom () {
		}
		/**
		 * Register analytics event Observer Protocols.
		 */
		public override void Initialize() {
            Debug.LogDebug(this, "Initializing Analytics COM");
			    // The analytics controller is fetched first because the enabled flag on the next
			    // line is read from it.
			    analyticsController = ControllerRepository.GetAnalyticsControllerInstance();
				analyticsEnabled = analyticsController.AnalyticsEnabled;
				campaignController = ControllerRepository.GetCampaignsControllerInstance();
				basketController = ControllerRepository.GetBasketControllerInstance();
			//register to analytics notifications
				NotificationCenter.AddObserver(OnAnalyticsEventsOccured, typeof(JalnomexNotification.AnalyticsEventOccured));
        }
		
		/// <summary>
		/// Turns a notification into a page-open breadcrumb. It drops the event when the source
		/// identifier is null or empty, or when the controller has no mapping table. Event types
		/// other than VIEW and ACTION are ignored. Both handled branches go through
		/// SendDefaultOpenPage, so nothing is sent while analytics is disabled.
		/// </summary>
		public void OnAnalyticsEventsOccured(Notification notification) {
			// This is a direct cast, so a notification of any other type throws
			// InvalidCastException instead of being skipped.
			JalnomexNotification.AnalyticsEventOccured analyticsEvent = (JalnomexNotification.AnalyticsEventOccured) notification;
			if (string.IsNullOrEmpty(analyticsEvent.sourceIdentifier) || analyticsController.mappingValues == null) {
				return;
			}
			switch (analyticsEvent.eventType) {
				case JalnomexNotification.EventType.VIEW:
					string mappedVal;
					// Only mapped sources are reported. If the table maps "home" to "Main/Home", a
					// VIEW from "home" sends "Main/Home". A VIEW from a source that is not in the
					// table sends nothing.
					if (analyticsController.mappingValues.TryGetValue(analyticsEvent.sourceIdentifier, out mappedVal)) {
						SendDefaultOpenPage (mappedVal);
					}
					break;
				case JalnomexNotification.EventType.ACTION:
					// Action events skip the mapping table and use the raw source identifier as
					// the breadcrumb.
					SendDefaultOpenPage (analyticsEvent.sourceIdentifier);
					break;
				default:
					break;
			}
		}
		/**
		 * Analytics method for default page open event.
		 */
		public void SendDefaultPageOpenEvent(String buttonLabel)
        {
			// The same pattern repeats in the plain forwarding methods below: check the cached
			// flag, then pass the arguments through unchanged.
			if(analyticsEnabled){
				analyticsController.SendDefaultPageOpenEvent(buttonLabel);
			}
        }
        
		/**
		 * Analytics method for default open page event with BreadCrumb.
		 */
        public void SendDefaultOpenPage(String breadCrumb)
        {
			if(analyticsEnabled){
				analyticsController.SendDefaultOpenPage(breadCrumb);
			}
        }

		/**
		 * Analytics method for popup events.
		 */
        public void SendPopUpEvent(String title, String message, Boolean error)
        {
			if(analyticsEnabled){
				analyticsController.SendPopUpEvent(title, message, error);
			}
        }

		/**
		 * Analytics method for activation form submit button event.
		 */
        public void SendActivationEvent(String buttonLabel, int age)
        {
			if(analyticsEnabled){
				analyticsController.SendActivationEvent(buttonLabel, age);
			}
        }

		/**
		 * Analytics method for preferences page Notifications and GPS button events.
		 */
        public void SendSettingsEvent(String buttonLabel, Boolean on)
        {
			if(analyticsEnabled){
				analyticsController.SendSettingsEvent(buttonLabel, on);
			}
        }

		/**
		 * Analytics method for register form button event.
		 */
        public void SendRegistrationEvent(String buttonLabel, String emailAddress)
        {
			if(analyticsEnabled){
				analyticsController.SendRegistrationEvent(buttonLabel, emailAddress);
			}
        }

		/**
		 * Analytics method for sign in form button event.
		 */
        public void SendSignInEvent(String buttonLabel, String emailAddress)
        {
			if(analyticsEnabled){
				analyticsController.SendSignInEvent(buttonLabel, emailAddress);
			}
        }

		/**
		 * Analytics method for competition entry form button event.
		 */
        public void SendCompetitionEntryEvent(String buttonLabel, BasketItemCacheId basketItemCacheId, String emailAddress)
        {
			if (analyticsEnabled) {
				// GetCampaign and each GetContent call below perform their own basket lookup for
				// the same id.
				Campaign campaign = GetCampaign (basketItemCacheId);
				if(campaign!=null) {
					// With a campaign, the label is extended to label/title/clientId. For example,
					// "Enter" with title "Summer Quiz" and client id "abc" becomes "Enter/Summer
					// Quiz/abc". Without a campaign, the bare label is sent.
					analyticsController.SendCompetitionEntryEvent(buttonLabel+"/"+GetContent(basketItemCacheId).Title+"/"+basketItemCacheId.ClientId, basketItemCacheId.ClientId, basketItemCacheId.ContentId, emailAddress, GetContent(basketItemCacheId).Title, campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				} else {
					analyticsController.SendCompetitionEntryEvent(buttonLabel, basketItemCacheId.ClientId, basketItemCacheId.ContentId, emailAddress, GetContent(basketItemCacheId).Title, 0, string.Empty, 0, string.Empty);
				}
			}
        }

		/**
		 * Analytics method for redeem coupon button event.
		 */
        public void SendCouponEvent(String buttonLabel, BasketItemCacheId basketItemCacheId, String couponCode, Boolean success)
        {
			if (analyticsEnabled) {
				Campaign campaign = GetCampaign (basketItemCacheId);
				if(campaign!=null) {
					// The label is not extended here, unlike the competition and basket-button
					// events.
					analyticsController.SendCouponEvent(buttonLabel, basketItemCacheId.ClientId, basketItemCacheId.ContentId, couponCode, success, GetContent(basketItemCacheId).Title, campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				} else {
					analyticsController.SendCouponEvent(buttonLabel, basketItemCacheId.ClientId, basketItemCacheId.ContentId, couponCode, success, GetContent(basketItemCacheId).Title, 0, string.Empty, 0, string.Empty);
				}
			}
        }
	
		/**
		 * Analytics method for coupon page open event.
		 */
        public void SendOpenCouponPage(String breadCrumb, BasketItemCacheId basketItemCacheId, String couponCode)
        {
			if (analyticsEnabled) {
				Campaign campaign = GetCampaign (basketItemCacheId);
				if(campaign != null){
					analyticsController.SendOpenCouponPage(breadCrumb, basketItemCacheId.ClientId, basketItemCacheId.ContentId, couponCode, GetContent(basketItemCacheId).Title, campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				} else {
					analyticsController.SendOpenCouponPage(breadCrumb, basketItemCacheId.ClientId, basketItemCacheId.ContentId, couponCode, GetContent(basketItemCacheId).Title, 0, string.Empty, 0, string.Empty);
				}
			}
        }

		/**
		 * Analytics method for video player play video event.
		 */
        public void SendPlayVideoEvent(String buttonLabel, BasketItemCacheId basketItemCacheId, String url)
        {
			if (analyticsEnabled) {
				Campaign campaign = GetCampaign (basketItemCacheId);
				if(campaign!=null) {
					analyticsController.SendPlayVideoEvent(buttonLabel, basketItemCacheId.ClientId, basketItemCacheId.ContentId, url, GetContent(basketItemCacheId).Title, campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				} else {
					analyticsController.SendPlayVideoEvent(buttonLabel, basketItemCacheId.ClientId, basketItemCacheId.ContentId, url, GetContent(basketItemCacheId).Title, 0, string.Empty, 0, string.Empty);
				}
			}
        }
		
		/**
		 * Analytics method for video player play video event.
		 */
        public void SendPlayVideoEvent(String buttonLabel, long campaignId, long contentId, String url)
        {
			if (analyticsEnabled)
			{
				// This overload has ids rather than a basket key, so the client id is sent as an
				// empty string. The content title comes from the campaign's own Contents
				// dictionary instead of the basket.
				Campaign campaign = campaignController.GetCampaignById(campaignId);
				Content content = null;
				if (campaign != null) {
					// If contentId is not in the campaign's Contents, content stays null and the
					// title sent is empty. The campaign fields are still filled.
					campaign.Contents.TryGetValue(contentId, out content);
					// The campaign id sent is the caller's campaignId parameter. The id-based
					// SendOpenLinkEvent sends campaign.CampaignId instead.
					analyticsController.SendPlayVideoEvent(buttonLabel, string.Empty, contentId, url, content != null ? content.Title : string.Empty, campaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				} else {
					// With no campaign, contentId and url are still sent, but the title and all
					// campaign fields are zero or empty.
					analyticsController.SendPlayVideoEvent(buttonLabel, string.Empty, contentId, url, string.Empty, 0, string.Empty, 0, string.Empty);
				}
			}
        }

		/**
		 * Analytics method for link types on content actions, content, basket item page and questions.
		 */
        public void SendOpenLinkEvent(String buttonLabel, BasketItemCacheId basketItemCacheId, String url)
        {
			if(analyticsEnabled){
				Campaign campaign = GetCampaign (basketItemCacheId);
				if(campaign != null){
					analyticsController.SendOpenLinkEvent(buttonLabel, basketItemCacheId.ClientId, basketItemCacheId.ContentId, url, GetContent(basketItemCacheId).Title, campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				} else {
					analyticsController.SendOpenLinkEvent(buttonLabel, basketItemCacheId.ClientId, basketItemCacheId.ContentId, url, GetContent(basketItemCacheId).Title, 0, string.Empty, 0, string.Empty);
				}
			}
        }
		
		/**
		 * Analytics method for link types on content actions
		 */
		public void SendOpenLinkEvent(String buttonLabel, String url)
		{
			// This two-argument overload carries no campaign or content data and returns before
			// anything else when analytics is disabled.
			if(!analyticsEnabled){
				return;
			}
			// A null or empty url stops the event here: only a warning is logged and nothing is
			// sent.
			if (string.IsNullOrEmpty (url)) 
			{
				Debug.LogWarning ("Url is null!");
				return;
			}
			analyticsController.SendOpenLinkEvent(buttonLabel, url);
		}
		/**
		 * Analytics method for link types on content actions
		 */
		public void SendOpenLinkEvent(String buttonLabel, long campaignId, long contentId, String url)
		{
			if(analyticsEnabled){
				// Unlike the two-argument overload, a null or empty url only logs a warning here,
				// and the event is still sent with that url.
				if(string.IsNullOrEmpty(url))
				{
					Debug.LogWarning ("Url is null!");
				}
				Campaign campaign = campaignController.GetCampaignById(campaignId);
				Content content = null;
				if(campaign != null){
					campaign.Contents.TryGetValue(contentId, out content);
					analyticsController.SendOpenLinkEvent(buttonLabel, string.Empty, contentId, url, content != null ? content.Title : string.Empty, campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				} else {
					analyticsController.SendOpenLinkEvent(buttonLabel, string.Empty, contentId, url, string.Empty, 0, string.Empty, 0, string.Empty); 
				}
			}
		}
		
		/**
		 * Analytics method for basket item page open event.
		 */
        public void SendBasketItemPageOpenEvent(String buttonLabel, BasketItemCacheId basketItemCacheId, Boolean expired)
        {
			if (analyticsEnabled) {
				Campaign campaign = GetCampaign (basketItemCacheId);
				// The content title is read from the basket item in both branches, so only the
				// campaign fields depend on whether a campaign was found.
				if(campaign != null){
					analyticsController.SendBasketItemPageOpenEvent(buttonLabel, basketItemCacheId.ClientId, basketItemCacheId.ContentId, expired, GetContent(basketItemCacheId).Title, campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				} else {
					analyticsController.SendBasketItemPageOpenEvent(buttonLabel, basketItemCacheId.ClientId, basketItemCacheId.ContentId, expired, GetContent(basketItemCacheId).Title, 0, string.Empty, 0, string.Empty);
				}
			}
        }
		
		/**
		 * Analytics method for basket item page open event.
		 */
        public void SendOpenBasketItemPage(String breadCrumb, BasketItemCacheId basketItemCacheId)
        {
			if (analyticsEnabled) {
				Campaign campaign = GetCampaign (basketItemCacheId);
				Content content = GetContent(basketItemCacheId);
				// Both campaign and content must be found to build the long breadcrumb
				// breadCrumb/title/articleId/contentId. For example, "Basket", "Summer Quiz",
				// article 42 and content 7 give "Basket/Summer Quiz/42/7".
				if(campaign != null && content != null) 
				{
					analyticsController.SendOpenBasketItemPage (breadCrumb + "/" + content.Title + "/" + campaign.ArticleId + "/" + basketItemCacheId.ContentId, basketItemCacheId.ClientId, basketItemCacheId.ContentId, content.Title, campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				} 
				else 
				{
					// In the fallback, the title is sent empty even if content was found, because
					// either lookup failing selects this branch.
					analyticsController.SendOpenBasketItemPage (breadCrumb, basketItemCacheId.ClientId, basketItemCacheId.ContentId, string.Empty, 0, string.Empty, 0, string.Empty);
				}
			}
        }
		
		/**
		* Analytics method for content actions page open event.
		*/
        public void SendContentActionsPage(String breadCrumb, BasketItemCacheId basketItemCacheId)
        {
			// Only this page method checks breadCrumb and basketItemCacheId for null. Either being
			// null skips the event silently instead of reaching the lookups.
			if (breadCrumb != null && basketItemCacheId != null && analyticsEnabled) {
				Campaign campaign = GetCampaign (basketItemCacheId);
				Content content = GetContent(basketItemCacheId);
				if(campaign != null && content != null) 
				{
					analyticsController.SendConentActionsPage (breadCrumb + "/" + content.Title + "/" + campaign.ArticleId + "/" + basketItemCacheId.ContentId, basketItemCacheId.ClientId, basketItemCacheId.ContentId, content.Title, campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				} 
				else 
				{
					analyticsController.SendConentActionsPage (breadCrumb, basketItemCacheId.ClientId, basketItemCacheId.ContentId, string.Empty, 0, string.Empty, 0, string.Empty);
				}
			}
        }

		/**
		* Analytics method for action response page open event.
		*/
        public void SendActionResponsePage(String breadCrumb, BasketItemCacheId basketItemCacheId)
        {
			if (analyticsEnabled) {
				Campaign campaign = GetCampaign (basketItemCacheId);
				Content content = GetContent(basketItemCacheId);
				if(campaign != null && content != null) 
				{
					// The action response page is reported through SendConentActionsPage, the same
					// controller call used by SendContentActionsPage. The two pages therefore
					// arrive as the same event kind and differ only in breadcrumb.
					analyticsController.SendConentActionsPage (breadCrumb + "/" + content.Title + "/" + campaign.ArticleId + "/" + basketItemCacheId.ContentId, basketItemCacheId.ClientId, basketItemCacheId.ContentId, content.Title, campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				} 
				else 
				{
					analyticsController.SendConentActionsPage (breadCrumb, basketItemCacheId.ClientId, basketItemCacheId.ContentId, string.Empty, 0, string.Empty, 0, string.Empty);
				}
			}
        }
		
		/**
		 * Analytics method for sub basket item page open event.
		 */
        public void SendDefaultSubBaskeItemPageOpenEvent(String buttonLabel, BasketItemCacheId basketItemCacheId)
        {
			if (analyticsEnabled) {
				Campaign campaign = GetCampaign (basketItemCacheId);
				if(campaign != null){
					// The content title comes from the basket item in both branches, as in
					// SendBasketItemPageOpenEvent, with no combined breadcrumb.
					analyticsController.SendDefaultSubBaskeItemPageOpenEvent(buttonLabel, basketItemCacheId.ClientId, basketItemCacheId.ContentId, GetContent(basketItemCacheId).Title, campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				} else {
					analyticsController.SendDefaultSubBaskeItemPageOpenEvent(buttonLabel, basketItemCacheId.ClientId, basketItemCacheId.ContentId, GetContent(basketItemCacheId).Title, 0, string.Empty, 0, string.Empty);
				}
			}
        }

		/**
		 * Analytics method for sub basket item page open event.
		 */
        public void SendDefaultOpenSubBaskeItemPage(String breadCrumb, BasketItemCacheId basketItemCacheId)
        {
			if (analyticsEnabled) {
				Campaign campaign = GetCampaign (basketItemCacheId);
				Content content = GetContent(basketItemCacheId);
				if(campaign != null && content != null) 
				{
					// This uses the same four-part breadcrumb as SendOpenBasketItemPage:
					// breadCrumb/title/articleId/contentId.
					analyticsController.SendDefaultOpenSubBaskeItemPage (breadCrumb + "/" + content.Title + "/" + campaign.ArticleId + "/" + basketItemCacheId.ContentId, basketItemCacheId.ClientId, basketItemCacheId.ContentId, content.Title, campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				} 
				else 
				{
					analyticsController.SendDefaultOpenSubBaskeItemPage (breadCrumb, basketItemCacheId.ClientId, basketItemCacheId.ContentId, string.Empty, 0, string.Empty, 0, string.Empty);
				}
			}
        }

		/**
		 * Analytics method for basket page open event.
		 */
        public void SendOpenBasketPage(String buttonLabel, int itemsCount, int expiredItemsCount)
        {
			if(analyticsEnabled){
				analyticsController.SendOpenBasketPage(buttonLabel, itemsCount, expiredItemsCount);
			}
        }

		/**
		 * Analytics method for basket item page button event.
		 */
        public void SendBasketItemButtonEvent(String buttonLabel, BasketItemCacheId basketItemCacheId)
        {
			if (analyticsEnabled) {
				Campaign campaign = GetCampaign (basketItemCacheId);
				if (campaign != null) {
					// With a campaign, the label becomes label/title/clientId, the same shape as
					// the competition entry event.
					analyticsController.SendBasketItemButtonEvent (buttonLabel + "/" + GetContent(basketItemCacheId).Title + "/" + basketItemCacheId.ClientId, basketItemCacheId.ClientId, basketItemCacheId.ContentId, GetContent(basketItemCacheId).Title, campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				} else {
					analyticsController.SendBasketItemButtonEvent (buttonLabel, basketItemCacheId.ClientId, basketItemCacheId.ContentId, GetContent(basketItemCacheId).Title, 0, string.Empty, 0, string.Empty);
				}
			}
        }

		/**
		 * Analytics method for game start event.
		 */
        public void SendGameStartEvent(GameInstanceId gameInstanceId)
        {
            // The null check comes before the enabled check, so a null id throws even when
            // analytics is disabled. The other game methods dereference gameInstanceId only while
            // enabled.
            if (gameInstanceId == null) {
                throw new ArgumentNullException("gameInstanceId");
            }
			if(analyticsEnabled){
				analyticsController.SendGameStartEvent(gameInstanceId.GameId);
			}
        }
		
		/**
		 * Analytics method for game start event.
		 */
        public void SendHTMLGameStartEvent(int campaignId)
        {
			if(analyticsEnabled){
				// The HTML variant passes a campaign id into the same controller call that
				// SendGameStartEvent feeds with a game id.
				analyticsController.SendGameStartEvent(campaignId);
			}
        }
		
		/**
		 * Analytics method for question start view.
		 */
        public void SendQuestionStartView(String breadCrumb, GameInstanceId gameInstanceId, int questionSequenceNo)
        {
			if(analyticsEnabled){
				// A null gameInstanceId throws NullReferenceException here, but only while
				// analytics is enabled.
				analyticsController.SendQuestionStartView(breadCrumb, gameInstanceId.GameId, questionSequenceNo);
			}
        }

		/**
		 * Analytics method for question answer event.
		 */
        public void SendAnswerEvent(String buttonLabel, GameInstanceId gameInstanceId, int questionSequenceNo, int selectionIndex)
        {
			if(analyticsEnabled){
				analyticsController.SendAnswerEvent(buttonLabel, gameInstanceId.GameId, questionSequenceNo, selectionIndex);
			}
        }

		/**
		 * Analytics method for choice success event.
		 */
        public void SendCheckSuccessEvent(GameInstanceId gameInstanceId, int questionSequenceNo, String answerSelections, Boolean correct)
        {
			if(analyticsEnabled){
				analyticsController.SendCheckSuccessEvent(gameInstanceId.GameId, questionSequenceNo, answerSelections, correct);
			}
        }

		/**
		 * Analytics method for game end event.
		 */
        public void SendGameEndEvent(GameInstanceId gameInstanceId, int numberOfCorrectAnswers)
        {
			if(analyticsEnabled){
				analyticsController.SendGameEndEvent(gameInstanceId.GameId, numberOfCorrectAnswers);
			}
        }
		
		/**
		 * Analytics method for game end event.
		 */
        public void SendHTMLGameEndEvent(int campaignId, String score)
        {
			if(analyticsEnabled){
				// Unlike the start event, the HTML end event has its own controller call, which
				// takes the score as a string.
				analyticsController.SendHTMLGameEndEvent(campaignId, score);
			}
        }

		/**
		 * Analytics method for button with text event.
		 */
        public void SendDefaultButtonWithTextEvent(String buttonLabel, String text)
        {
			if(analyticsEnabled){
				analyticsController.SendDefaultButtonWithTextEvent(buttonLabel, text);
			}
        }

		/**
		 * Analytics method for button press event.
		 */
        public void SendDefaultButtonPressEvent(String breadCrumb)
        {
			if(analyticsEnabled){
				analyticsController.SendDefaultButtonPressEvent(breadCrumb);
			}
        }
		/**
		 * Get campaign from basketItemCacheId, containing both clientId and contentId
		 */
		private Campaign GetCampaign(BasketItemCacheId basketItemCacheId) {
			// The campaign is found through the basket: basket item, then its content's
			// CampaignId, then the campaign controller. The result is null when the controller has
			// no campaign with that id, and callers use that to choose their zero-filled branch.
			long campaignId = basketController.GetBasketItemById(basketItemCacheId).Content.CampaignId;
            Campaign campaign = campaignController.GetCampaignById(campaignId);	
			return campaign;
		}
		/**
		 * Get content from basketItemCacheId
		 */	
		private Content GetContent(BasketItemCacheId basketItemCacheId) {
			// This makes a fresh basket lookup on each call, and it returns the content object
			// held by the basket item.
			Content content = basketController.GetBasketItemById(basketItemCacheId).Content;
			return content;
		}		
    }
}
