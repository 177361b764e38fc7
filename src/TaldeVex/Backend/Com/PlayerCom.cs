/*
 * Gives callers a narrow view of the player: status checks, input validation, stored details and
 * account requests. Initialize fetches the shared player controller, and every other method reads
 * from it, so none of them works until the instance has been initialized. Sign-in, change-password
 * and retrieve-password requests are built here and executed at once with the caller's handler,
 * which receives their status changes. RequestUpdatePersonalData is the exception: it returns its
 * request without executing it.
 */
using System;

using MisaTro.Services;

using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;

namespace TaldeVex.Backend.Com
{
    public class PlayerCom : BaseCom
    {

        private PlayerController _playerController = null;

        public PlayerCom() : base()
        {
        }

        public override void Initialize()
        {
            _playerController = ControllerRepository.GetPlayerControllerInstance();
        }

        /// <summary>
        /// Returns true if the player has previously been activated on this device.
        /// </summary>
        public bool IsActivated() {
			return _playerController.IsActivatedOnClient();
		}

        public bool IsRegistered() {
            return _playerController.IsRegistered();
        }

        public bool ValidateDateOfBirth(DateTime dob)
        {
            // The controller first turns the date of birth into an age, and only that age is
            // validated. The rule therefore applies to the computed age, not to the date itself.
            return _playerController.ValidateAge(
                                      _playerController.CalculateAge(dob)
                                  );
        }

        public bool ValidateGender(Domain.Model.Player.GenderChoice gender)
        {
            return _playerController.ValidateGenderChoice(gender);
        }

        public UpdatePersonalInformation RequestUpdatePersonalData() {
            // The request is only constructed, with the "UNCOMMITTED" argument, and returned; the
            // caller must execute it.
            UpdatePersonalInformation m_request = new UpdatePersonalInformation("UNCOMMITTED");
            
            return m_request;
        }

        public void RequestSignIn(string email,
                                 string password,
                                 bool optin,
                                 bool signIn,
                                 BaseRequest.RequestStatusChangedEventHandler handler)
        {
            SignIn m_request = new SignIn(email, password, optin, signIn);
            m_request.Execute(handler);
        }

        public void RequestChangePassword(string oldPassword,
                                          string newPassword,
                                          BaseRequest.RequestStatusChangedEventHandler handler)
        {
            // The application id and email come from the controller, so the caller supplies only
            // the two passwords, and the request carries the stored player's email.
            string applicationId = _playerController.GetApplicationId();
            string email = _playerController.GetEmailAddress();

            ChangePassword m_request = new ChangePassword(applicationId,
                                                          email,
                                                          oldPassword,
                                                          newPassword);
            m_request.Execute(handler);
        }

        public void RequestRetrievePassword(string email,
                                            BaseRequest.RequestStatusChangedEventHandler handler)
        {
            // Unlike the password change, the email here comes from the caller; only the
            // application id is read from the controller.
            string applicationId = _playerController.GetApplicationId();

            RetrievePassword m_request = new RetrievePassword(applicationId, email);
            m_request.Execute(handler);
        }

        public string GetPlayerEmail() {
            return _playerController.GetEmailAddress();
        }        

        public Player.GenderChoice GetPlayerGender() {
            return _playerController.PlayerGender;
        }

        public string GetMovieContentUrl()
        {
            return _playerController.MovieUrl;
        }

    }
}
