/*
 * Edits the player's date of birth, gender and activation flag, and submits them through the
 * player controller.
 */
using System;


using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Request
{
	public class UpdatePersonalInformation : BaseRequest
	{
		private PlayerController _playerController;

		public new class RequestStatus : BaseRequest.RequestStatus
		{
			public const string UNCOMMITTED = "UNCOMMITTED";
			public const string INVALID_DATA = "INVALID_DATA";
		}

		/// <summary>
		/// Seeds the backing fields directly, so construction does not write back to the player
		/// controller; the caller picks the starting status.
		/// </summary>
		public UpdatePersonalInformation(string status)
		{
			Status = status;
			this._playerController = ControllerRepository.GetPlayerControllerInstance ();
			this.dob = _playerController.PlayerDOB;
			this.gender = _playerController.PlayerGender;
			this.IsActivated = _playerController.IsActivatedOnClient();
		}

		public bool IsActivated {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[UpdatePersonalInformation: IsActivated={0}, Dob={1}, Gender={2}]", IsActivated, Dob, Gender);
		}

		protected override void ExecuteAsync ()
		{
			// Submits the current values; a false result from UpdatePersonalData is reported as
			// INVALID_DATA.
			if (!_playerController.UpdatePersonalData (this.Dob, this.Gender, this.IsActivated)) {
				MisaTro.Services.Debug.LogInfo("InvalidData");
				this.Status = RequestStatus.INVALID_DATA;
				return;
			}
			MisaTro.Services.Debug.LogInfo("Success");
			this.Status = RequestStatus.SUCCESS;
		}

		private DateTime dob;

		/// <summary>
		/// Setting Dob or Gender writes through to the player controller at once, before
		/// ExecuteAsync runs; IsActivated is only sent on execute.
		/// </summary>
		public DateTime Dob {
			get {
				return this.dob;
			}
			set {
				dob = value;
				this._playerController.PlayerDOB = value;
			}
		}

		private Player.GenderChoice gender;

		public Player.GenderChoice Gender {
			get {
				return this.gender;
			}
			set {
				gender = value;
				this._playerController.PlayerGender = value;
			}
		}
	}
}
