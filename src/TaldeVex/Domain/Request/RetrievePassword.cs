/*
 * Asks the data controller to retrieve a password for an application id and an email, and maps the
 * LoginActionResult it returns onto Status.
 */
using System;

using MisaTro.Services;

using TaldeVex.Core.Controller;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Request
{
	public class RetrievePassword: BaseRequest
	{
		public class ReturnCodes : BaseRequest.ReturnCodes {}

		/// <summary>
		/// Hides the base RequestStatus name with the server statuses plus INVALID_LOGIN_DETAILS.
		/// </summary>
		public new class RequestStatus : BaseRequest.ServerRequestStatus
		{
			public const string INVALID_LOGIN_DETAILS = "INVALID_LOGIN_DETAILS";
		}

		private DataController _dataController;

		private string _applicationId;
		private string _email;

		public RetrievePassword(string applicationId, string email){
			// The data controller is resolved when the request is built, not when it runs.
			this._dataController = (DataController) ControllerRepository.GetDataControllerInstance();
			this._applicationId = applicationId;
			this._email = email;
		}
		protected override void ExecuteAsync ()
		{
			// WAITING_FOR_SERVER is visible while the blocking call runs; an exception from that
			// call is logged and reported as CONNECTION_FAILURE.
			this.Status = RequestStatus.WAITING_FOR_SERVER;
			
			DataController.LoginActionResult result;
			try {
				result = this._dataController.RetrievePassword (_applicationId, _email);
			} catch (System.Exception e) {
				MisaTro.Services.Debug.LogError (string.Empty + e);
				this.Status = RequestStatus.CONNECTION_FAILURE;
				return;
			}
			switch (result) {
			case DataController.LoginActionResult.SUCCESS:
				this.Status = RequestStatus.SUCCESS;
				break;
			case DataController.LoginActionResult.INVALID_LOGIN_DETAILS:
				this.Status = RequestStatus.INVALID_LOGIN_DETAILS;
				break;
			// FAILED from the controller is reported as a connection problem; any result outside
			// the three known values becomes LOGIC_FAILURE.
			case DataController.LoginActionResult.FAILED:
				this.Status = RequestStatus.CONNECTION_FAILURE;
				break;
			default:
				this.Status = RequestStatus.LOGIC_FAILURE;
				return;
			}
		}
	
	}
}
