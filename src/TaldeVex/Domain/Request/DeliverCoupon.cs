/*
 * Delivers a basket item's coupon without a redemption key. It checks the cached redeem status,
 * syncs once if this item is not synced and checks again. Then, under a lock on the request, it
 * calls RedeemCoupon with a null key, accepts only a SUCCESS return code, parses the returned
 * basket item and writes it back through the basket controller. A coupon already DELIVERED ends as
 * ALREADY_DELIVERED without contacting the server.
 */
using System;

using Elvator.Business.Convert;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Model;
using MisaTro.Services;

namespace TaldeVex.Domain.Request
{
    public class DeliverCoupon : BaseRequest
    {   
        /// <summary>
        /// The caller supplies the starting Status. No handler can be attached yet, so this
        /// assignment raises no event.
        /// </summary>
        public DeliverCoupon(BasketItemCacheId basketItemId, string status)
        {
            Status = status;
            this.BasketItemId = basketItemId;
        }

        public BasketItemCacheId BasketItemId
        {
            get;
            private set;
        }

        /// <summary>
        /// Any exception while reading the cached coupon is swallowed without logging and becomes
        /// LOGIC_FAILURE.
        /// </summary>
        private bool PreExecutionChecks()
        {   
            // Locks on the request instance, the same monitor ExecuteAsync takes. For one request
            // object, these checks and the server call therefore never run at the same time on
            // different threads.
            lock(this)
            {
                RedeemStatus redeemStatus;
                try {
                    redeemStatus = ControllerRepository.GetBasketControllerInstance().GetBasketItemCoupon(BasketItemId).RedeemStatus;
                }
                catch {
                    Status = DeliverCoupon.RequestStatus.LOGIC_FAILURE;
                    return false;
                }
                if(redeemStatus == RedeemStatus.DELIVERED) {
                    Status = DeliverCoupon.RequestStatus.ALREADY_DELIVERED;
                    return false;
                }
                if(redeemStatus == RedeemStatus.ERROR) {
                    Debug.LogError(this, "Redeem Status is Error. Error Redeeming coupon");
                    Status = DeliverCoupon.RequestStatus.LOGIC_FAILURE;
                    return false;      
                }
                return true;
            }
        }

        protected override void ExecuteAsync()
        {
            if(!PreExecutionChecks()) {
                return;
            }
            var basketController = ControllerRepository.GetBasketControllerInstance();
            var playerController = ControllerRepository.GetPlayerControllerInstance();
            var configController = ControllerRepository.GetConfigControllerInstance();

            // The sync runs at most once. The checks are repeated because the sync may change the
            // cached redeem status, and an item still unsynced afterwards ends as
            // CONNECTION_FAILURE.
            if(basketController.GetSyncStatus(BasketItemId) != SynchStatus.SYNCHED) {
                basketController.SynchBasket();
                if(!PreExecutionChecks()) {
                    return;
                }
                if(basketController.GetSyncStatus(BasketItemId) != SynchStatus.SYNCHED) {
                    Status = RequestStatus.CONNECTION_FAILURE;
                    return;
                }
            }   

            lock(this)
            {
                try
                {
					var data = string.Empty;		
                    var basketItem = basketController.GetBasketItemById(BasketItemId);
                    if(basketItem == null) {
                        Debug.LogError(this, "Could not redeem the coupon: basketItem is null;");
                        Status = RequestStatus.LOGIC_FAILURE;
                        return;
                    }

					// The null argument sits where DeliverAndRedeemCoupon passes its redemption
					// key. data starts empty and is passed by reference, and whatever RedeemCoupon
					// leaves in it is given to ParseBasketItem.
					var response = ControllerRepository.GetDataControllerInstance().RedeemCoupon(playerController.GetApplicationId(),
						basketItem.Content.CampaignId, basketItem.BasketItemId, null, ref data, basketItem.BasketItemId.ContentSetId);       
					// A missing response or status is thrown as ServerErrorException, so the catch
					// below turns it into CONNECTION_FAILURE instead of a null dereference.
					if(response == null || response.Status == null) {
						throw new ServerErrorException("Couldnot redeem the coupon");
                    }
					var returnCode = response.Status.ReturnCode;
                    Debug.LogDebug(this, "RETURN CODE = " + returnCode);                
                    // Only SUCCESS continues. COUPONS_EXHAUSTED and BASKET_ITEM_EXPIRED map to
                    // their own statuses, SERVER_ERROR, RETRY and UNKNOWN map to
                    // CONNECTION_FAILURE, and every other code, listed or not, becomes
                    // LOGIC_FAILURE without logging.
                    switch (returnCode) {
                        case ReturnCodes.Success:
                        break;
                        case ReturnCodes.CouponsExhausted:
                        Status = Request.DeliverCoupon.RequestStatus.COUPONS_EXHAUSTED;
                        return;
                        case ReturnCodes.BasketItemExpired:
                        Status = Request.DeliverCoupon.RequestStatus.BASKET_ITEM_EXPIRED;
                        return;
                        case ReturnCodes.ServerError:
                        case ReturnCodes.Retry:
                        case ReturnCodes.Unknown:
                        Status = RequestStatus.CONNECTION_FAILURE;
                        return;
                        case ReturnCodes.ApplicationIdNotFound:
                        case ReturnCodes.CampaignNotFound:
                        case ReturnCodes.BasketItemNotFound:
                        case ReturnCodes.ContentNotFound:
                        case ReturnCodes.InvalidRequestParameters:
                        case ReturnCodes.RequestError       :
                        case ReturnCodes.SystemError:
                        default:
                        Status = RequestStatus.LOGIC_FAILURE;
                        return;
                    }

                    // A success response without a basket item cannot update the cache, so it is
                    // treated as LOGIC_FAILURE.
                    if(response.BasketItem == null) {
                        Debug.LogError(this, "Could not redeem the coupon: basketItem is null for a positive returnCode = " + returnCode);
                        Status = RequestStatus.LOGIC_FAILURE;
                        return;
                    }                       
					var parsedBasketItem = CampaignDataConverter.ParseBasketItem(response.BasketItem, data, configController.GameEngineFullPath, configController.ClientType);
                    if(parsedBasketItem == null)
                    {
                        Status = RequestStatus.LOGIC_FAILURE;
                        // InvalidOperationException is not an ApplicationException, so it escapes
                        // both catches to Execute's handler, which logs it and sets LOGIC_FAILURE
                        // again.
                        throw new InvalidOperationException("DataController.RedeemCoupon returned null basketItem. Not handled, considered logic error.");
                    }
                    // The cache update runs before SUCCESS is assigned, so the SUCCESS event is
                    // queued only after UpdateBasketItem returns.
                    basketController.UpdateBasketItem(parsedBasketItem);
                    Status = RequestStatus.SUCCESS;
                }
                catch(ServerErrorException e) {
                    Debug.LogError(string.Empty + e);
                    Status = RequestStatus.CONNECTION_FAILURE;
                    return;
                }
                catch(ApplicationException e) {
                    Debug.LogError(this, "Error Redeeming coupon from server. Exception is [" + e + "]");
                    Status = RequestStatus.LOGIC_FAILURE;
                    throw;
                }
            }
        }   

		public class ReturnCodes : BaseRequest.ReturnCodes
        {
            public const string CampaignNotFound = "CAMPAIGN_NOT_FOUND";
            public const string ContentNotFound = "CONTENT_NOT_FOUND";
            public const string BasketItemNotFound = "BASKET_ITEM_NOT_FOUND";
            public const string CouponsExhausted = "COUPONS_EXHAUSTED";
            public const string BasketItemExpired = "BASKET_ITEM_EXPIRED";
            }

        public new class RequestStatus : ServerRequestStatus
        {
            public const string COUPONS_EXHAUSTED = "COUPONS_EXHAUSTED";
            public const string ALREADY_DELIVERED = "ALREADY_DELIVERED";
            public const string BASKET_ITEM_EXPIRED = "BASKET_ITEM_EXPIRED";
        }       
    }
}
