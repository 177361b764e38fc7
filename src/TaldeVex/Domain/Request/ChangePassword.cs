/*
 * Sends a password change through the DataController on the worker thread and maps the
 * LoginActionResult to a status string, adding INVALID_LOGIN_DETAILS to the server request
 * statuses.
 */
using System;

using TaldeVex.Core.Controller;

namespace TaldeVex.Domain.Request
{
	public class ChangePassword : BaseRequest
	{
        DataController _dataController;
		string _applicationId;
		string _email;
		string _oldPassword;
		string _newPassword;
		
		public ChangePassword(string applicationId, string email, string oldPassword, string newPassword)
        {
            // The data controller is fetched when the request is built, not when it runs.
            _dataController = ControllerRepository.GetDataControllerInstance();
			_applicationId = applicationId;
			_email = email;
			_oldPassword = oldPassword;
			_newPassword = newPassword;           
        }
		
        protected override void ExecuteAsync()
        {
                Status = RequestStatus.WAITING_FOR_SERVER;
                TaldeVex.Core.Controller.DataController.LoginActionResult resultForPresentation;
                try
                {
                    resultForPresentation = _dataController.ChangePassword(_applicationId, _email, _oldPassword, _newPassword); 
                }
                catch(System.Exception e)
                {
                    // Any exception from the call, whatever its cause, is reported as
                    // CONNECTION_FAILURE rather than reaching Execute's LOGIC_FAILURE handler.
                    MisaTro.Services.Debug.LogError(string.Empty + e);
                    Status = RequestStatus.CONNECTION_FAILURE;
                    return;
                }
                
                switch(resultForPresentation)
                {
                case TaldeVex.Core.Controller.DataController.LoginActionResult.SUCCESS:
                    Status = RequestStatus.SUCCESS;
                    break;
                case TaldeVex.Core.Controller.DataController.LoginActionResult.INVALID_LOGIN_DETAILS:
                    Status = RequestStatus.INVALID_LOGIN_DETAILS;
                    break;
                case TaldeVex.Core.Controller.DataController.LoginActionResult.FAILED:                 
                    Status = RequestStatus.CONNECTION_FAILURE;
                    break;
                // Any LoginActionResult value not listed above becomes LOGIC_FAILURE.
                default:
                    Status = RequestStatus.LOGIC_FAILURE;
                    break;
                }  
        }
		
    	public class ReturnCodes : BaseRequest.ReturnCodes
		{
		}
		
		/// <summary>
		/// Hides BaseRequest.RequestStatus. WAITING_FOR_SERVER, CONNECTION_FAILURE and SUCCESS
		/// still resolve through inheritance from ServerRequestStatus.
		/// </summary>
		public new class RequestStatus : ServerRequestStatus
		{		
			public const string INVALID_LOGIN_DETAILS = "INVALID_LOGIN_DETAILS";
		}
	}
}
