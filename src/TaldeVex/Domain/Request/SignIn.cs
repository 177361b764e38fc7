/*
 * Registers or signs in a player by email through the player controller, and maps the
 * ServerResponse it returns onto the status of the same name.
 */
using System;

using TaldeVex.Core.Controller;
using TaldeVex.Domain.Exception;


namespace TaldeVex.Domain.Request
{
	public class SignIn : BaseRequest
	{
		public class ReturnCodes : BaseRequest.ReturnCodes {}

		/// <summary>
		/// Hides the base RequestStatus with the server statuses plus one constant for each
		/// ServerResponse failure this request reports.
		/// </summary>
		public new class RequestStatus : BaseRequest.ServerRequestStatus
		{
			public const string INVALID_EMAIL_ADDRESS = "INVALID_EMAIL_ADDRESS";
			public const string PLAYER_NOT_FOUND = "PLAYER_NOT_FOUND";
			public const string INVALID_LOGIN_DETAILS = "INVALID_LOGIN_DETAILS";
			public const string REQUEST_ERROR = "REQUEST_ERROR";
			public const string SERVER_ERROR = "SERVER_ERROR";
		}

		private string _email;
		private string _password;
		private bool _optin;
		private bool _signIn;

		/// <summary>
		/// The optin choice and the signIn flag are passed to RegisterWithEmail unchanged; this
		/// class does not interpret them.
		/// </summary>
		public SignIn(string email, string password, bool optin, bool signIn){
			_email = email;
			_password = password;
			_optin = optin;
			_signIn = signIn;
		}
		protected override void ExecuteAsync ()
		{
			// WAITING_FOR_SERVER is set before the blocking call; any exception from that call is
			// logged and reported as CONNECTION_FAILURE.
			this.Status = RequestStatus.WAITING_FOR_SERVER;
			
			ServerResponse responseType;
			try {
				responseType = ControllerRepository.GetPlayerControllerInstance().RegisterWithEmail (_email, _password, _optin, _signIn);
			} catch (System.Exception e) {
				MisaTro.Services.Debug.LogError (string.Empty + e);
				this.Status = RequestStatus.CONNECTION_FAILURE;
				return;
			}
			// A ServerResponse value not listed here matches no case, so Status stays
			// WAITING_FOR_SERVER.
			switch (responseType) {
			case ServerResponse.SUCCESS:
				this.Status = RequestStatus.SUCCESS;
				break;
			case ServerResponse.INVALID_EMAIL_ADDRESS:
				this.Status = RequestStatus.INVALID_EMAIL_ADDRESS;
				break;
			case ServerResponse.INVALID_LOGIN_DETAILS:
				this.Status = RequestStatus.INVALID_LOGIN_DETAILS;
				break;
			case ServerResponse.PLAYER_NOT_FOUND:
				this.Status = RequestStatus.PLAYER_NOT_FOUND;
				break;
			case ServerResponse.REQUEST_ERROR:
				this.Status = RequestStatus.REQUEST_ERROR;
				break;
			case ServerResponse.SERVER_ERROR:
				this.Status = RequestStatus.SERVER_ERROR;
				break;
			}
		}
	}
}
