/*
 * Fetches a location-based link for one basket item from the server and reports the outcome
 * through Status. ExecuteAsync first syncs the basket if that item is not yet synched. Then, under
 * a lock on the request, it loads the item and calls the data controller with the application id,
 * the item's campaign id, the item id and the optional coordinates. It maps the server return code
 * onto a status. Only SUCCESS and DEFAULT leave a URL in Link; the other paths set
 * CONNECTION_FAILURE or LOGIC_FAILURE, and an ApplicationException is rethrown after LOGIC_FAILURE
 * is set.
 */
using System;

using MisaTro.Model;
using MisaTro.Services;

using TaldeVex.Domain.Model;
using TaldeVex.Core.Controller;


namespace TaldeVex.Domain.Request
{
	public class GetGPSBasedLink: BaseRequest
	{
		/// <summary>
		/// Server return codes for this call; Success, ServerError, Retry and the other codes used
		/// in ExecuteAsync come from the base class. Codes such as LocationFound or
		/// PermissionDenied match no case in ExecuteAsync, so they reach the default branch and end
		/// as LOGIC_FAILURE.
		/// </summary>
		public class ReturnCodes: BaseRequest.ReturnCodes {
			public const string CampaignNotFound = "CAMPAIGN_NOT_FOUND";
			public const string ContentNotFound = "CONTENT_NOT_FOUND";
			public const string BasketItemNotFound = "BASKET_ITEM_NOT_FOUND";
			public const string LocationFound = "LOCATION_FOUND";
			public const string DefaultLink = "DEFAULT";
			public const string PermissionDenied = "PERMISSION_DENIED";
			public const string NotInitialized = "NOT_INITIALIZED";
			public const string ServiceFailed = "SERVICE_FAILED";
		}
	
		/// <summary>
		/// Adds DEFAULT, the status reported when the server answers with DefaultLink instead of
		/// Success.
		/// </summary>
		public class RequestStatus: BaseRequest.ServerRequestStatus {
			public const string DEFAULT = "DEFAULT";
		}

		/// <summary>
		/// The caller supplies the starting Status; coordinateInfo may be null and is passed to the
		/// server as is.
		/// </summary>
		public GetGPSBasedLink (BasketItemCacheId basketItemId,MisaTro.Services.LocationInfo coordinateInfo, string status)
		{
			this.Status = status;
			this.BasketItemId = basketItemId;
			this.Coordinates = coordinateInfo;
		}

		public string Link { get; set; }
		public BasketItemCacheId BasketItemId {get; private set;}
		public MisaTro.Services.LocationInfo Coordinates { get; private set;}


		protected override void ExecuteAsync ()
		{
			MisaTro.Services.Debug.LogDebug(this, "ExecuteAsync");
			var bc = (BasketController)ControllerRepository.GetBasketControllerInstance ();
			var pc = (PlayerController)ControllerRepository.GetPlayerControllerInstance ();
			
			var syncStatus = bc.GetSyncStatus(BasketItemId);
			// A failed sync ends the request before the lock is taken; an item that is already
			// synched skips the sync entirely.
			if(syncStatus == BasketController.BasketItemSynchStatus.NOT_SYNCHED && !bc.SynchBasket()){
				this.Status = RequestStatus.CONNECTION_FAILURE;
				return;
			}
			
			// Holds this object's monitor for the rest of the fetch, so two executions of the same
			// request run one after the other.
			lock(this){
				try{
					MisaTro.Services.Debug.LogDebug(this, "ExecuteAsync, within lock");
					var basketItem = bc.GetBasketItemById (BasketItemId);
					if (basketItem == null) {
						MisaTro.Services.Debug.LogError (this, "Could not get the link: basketItem is null;");
						this.Status = RequestStatus.LOGIC_FAILURE;
						return;
					}
					if(Coordinates == null){
						MisaTro.Services.Debug.LogInfo("Coordinates is null: default URL will be used.");
					}
					var response = ControllerRepository.GetDataControllerInstance().GetGPSBasedLink(pc.GetApplicationId(),basketItem.Content.CampaignId, basketItem.BasketItemId, Coordinates);
					if(response == null || response.Status == null){
						throw new Domain.Exception.ServerErrorException("Could not get the link: response or responseStatus is null.");
					}
					MisaTro.Services.Debug.LogDebug(this, "RETURN CODE = " + response.Status.ReturnCode);
					// This first pass only sorts codes into proceed, connection failure and logic
					// failure; Success and DefaultLink fall through to the URL check below.
					switch(response.Status.ReturnCode) {
						case GetGPSBasedLink.ReturnCodes.Success: //Fallthrough
						case GetGPSBasedLink.ReturnCodes.DefaultLink: 
						break;
						case GetGPSBasedLink.ReturnCodes.ServerError: //Fallthrough
						case GetGPSBasedLink.ReturnCodes.Retry: //Fallthrough
						case GetGPSBasedLink.ReturnCodes.Unknown:
						this.Status = RequestStatus.CONNECTION_FAILURE;
						return;
						case GetGPSBasedLink.ReturnCodes.ApplicationIdNotFound: 	 //Fallthrough
						case GetGPSBasedLink.ReturnCodes.CampaignNotFound: 			 //Fallthrough
						case GetGPSBasedLink.ReturnCodes.BasketItemNotFound: 		 //Fallthrough
						case GetGPSBasedLink.ReturnCodes.ContentNotFound: 			 //Fallthrough
						case GetGPSBasedLink.ReturnCodes.InvalidRequestParameters: 	 //Fallthrough
						case GetGPSBasedLink.ReturnCodes.RequestError:		 		 //Fallthrough
						case GetGPSBasedLink.ReturnCodes.SystemError:  				 //Fallthrough
						default:
						MisaTro.Services.Debug.LogError("Logic error due to unhandled return code = " + response.Status.ReturnCode);
						this.Status = RequestStatus.LOGIC_FAILURE;
						return;
					}
					
					if(response.LinkURL == null){
						MisaTro.Services.Debug.LogError(this, "Could not get the GPS based link: URL is null for a positive returnCode = " + response.Status.ReturnCode);
						this.Status = RequestStatus.LOGIC_FAILURE;
						return;
					} else {
						this.Link = response.LinkURL;
						
						// Only Success or DefaultLink get this far; for example, DefaultLink with
						// a non-null URL ends with Link set and Status DEFAULT.
						switch (response.Status.ReturnCode) {
							case GetGPSBasedLink.ReturnCodes.Success:
							this.Status = RequestStatus.SUCCESS;
							return;
							case GetGPSBasedLink.ReturnCodes.DefaultLink:
							this.Status = RequestStatus.DEFAULT;
							return;
							default:
							throw new InvalidOperationException("Switch statement logic failure.");
						}
					}
				} catch(Domain.Exception.ServerErrorException e) {
					MisaTro.Services.Debug.LogError(string.Empty+e);
					this.Status = RequestStatus.CONNECTION_FAILURE;
					return;
				} catch(ApplicationException e) {
					MisaTro.Services.Debug.LogError(this, "Error Getting GPS based link from server. Exception is ["+e+"]");
					this.Status = RequestStatus.LOGIC_FAILURE;
					throw;
				}
			}
		}
	}
}
