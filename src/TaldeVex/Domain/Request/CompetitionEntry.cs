/*
 * Enters a basket item into a competition with an email address. It first checks locally that the
 * item and a player application id exist, then calls the basket controller's EnterCompetition on
 * the worker thread and maps each ServerResponse to a status string. A failed local check ends the
 * request without ever reaching WAITING_FOR_SERVER.
 */
using MisaTro.Services;
using System;

using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
namespace TaldeVex.Domain.Request
{
	public class CompetitionEntry : BaseRequest
	{
		BasketItemCacheId _basketItemId;
		string _email;
		
		public CompetitionEntry(BasketItemCacheId basketItemId, string email)
		{
			_basketItemId = basketItemId;
			_email = email;
		}
		
		protected override void ExecuteAsync()
		{
			// A null id and an id with no cached basket item both end as BASKETITEM_NOT_FOUND, the
			// same status the server's BASKET_ITEM_NOT_FOUND response maps to below.
			if(_basketItemId == null) {
				Status = RequestStatus.BASKETITEM_NOT_FOUND;
				return;				
			}
            BasketController bController = ControllerRepository.GetBasketControllerInstance();
            var basketItem = bController.GetBasketItemById(_basketItemId);
            
            if(basketItem == null) {
				Status = RequestStatus.BASKETITEM_NOT_FOUND;
				return;				                
            }
            
            // The application id is only tested for null here. EnterCompetition is called with
            // just the basket item id and the email.
            string playerApplicationId = ControllerRepository.GetPlayerControllerInstance().GetApplicationId();
            if(playerApplicationId == null) {
				Status = RequestStatus.PLAYER_NOT_FOUND;
				return;				                
            }
            
                Status = RequestStatus.WAITING_FOR_SERVER;
                ServerResponse result;
                try
                {
                     result =  ControllerRepository.GetBasketControllerInstance().EnterCompetition(_basketItemId, _email);
                }
                catch(System.Exception e)
                {
                    // Any exception from EnterCompetition is reported as CONNECTION_FAILURE.
                    MisaTro.Services.Debug.LogError(string.Empty + e);
                    Status = RequestStatus.CONNECTION_FAILURE;
                    return;
                }

            // There is no default branch, so a ServerResponse value not listed here leaves Status
            // at WAITING_FOR_SERVER and raises no further event.
            switch(result)
            {
            case ServerResponse.SUCCESS:
                Status = RequestStatus.SUCCESS;
                break;
            case ServerResponse.INVALID_EMAIL_ADDRESS:
                Status = RequestStatus.INVALID_EMAIL_ADDRESS;
                break;
            case ServerResponse.BASKET_ITEM_NOT_FOUND:
                Status = RequestStatus.BASKETITEM_NOT_FOUND;
                break;
            case ServerResponse.BASKET_ITEM_CONSUMED:
                Status = RequestStatus.BASKET_ITEM_CONSUMED;
                break;
            case ServerResponse.CAMPAIGN_NOT_FOUND:
                Status = RequestStatus.CAMPAIGN_NOT_FOUND;
                break;
            case ServerResponse.PLAYER_NOT_FOUND:
                Status = RequestStatus.PLAYER_NOT_FOUND;
                break;
            case ServerResponse.REQUEST_ERROR:
                Status = RequestStatus.REQUEST_ERROR;
                break;
            case ServerResponse.SERVER_ERROR:
                Status = RequestStatus.SERVER_ERROR;
                break;                
            }
		}
		
		public class ReturnCodes : BaseRequest.ReturnCodes
		{
		}
		
		/// <summary>
		/// Extends ServerRequestStatus, so WAITING_FOR_SERVER, CONNECTION_FAILURE and SUCCESS are
		/// reachable through this nested name alongside the constants below.
		/// </summary>
		public new class RequestStatus : ServerRequestStatus
		{
			public const string INVALID_EMAIL_ADDRESS = "INVALID_EMAIL_ADDRESS";
			public const string BASKETITEM_NOT_FOUND = "BASKETITEM_NOT_FOUND";
			public const string PLAYER_NOT_FOUND = "PLAYER_NOT_FOUND";
			public const string CAMPAIGN_NOT_FOUND = "CAMPAIGN_NOT_FOUND";			
			public const string CANTENT_NOT_FOUND = "CANTENT_NOT_FOUND";			
			public const string BASKET_ITEM_NOT_FOUND = "BASKET_ITEM_NOT_FOUND";
			public const string BASKET_ITEM_CONSUMED = "BASKET_ITEM_CONSUMED";
			public const string REQUEST_ERROR = "REQUEST_ERROR";
			public const string SERVER_ERROR = "SERVER_ERROR";
			public const string FAILED = "FAILED";
		}	
	}
}
