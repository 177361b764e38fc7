/*
 * Wraps CoreController.Initialize as a request. Status becomes SUCCESS only if Initialize returns
 * normally; any exception it throws is logged and turned into LOGIC_FAILURE instead of
 * propagating.
 */
using System;

using MisaTro.Model;
using MisaTro.Services;

using TaldeVex.Domain.Model;
using TaldeVex.Core.Controller;


namespace TaldeVex.Domain.Request
{
	public class InitializeControllers: BaseRequest
	{
		public class ReturnCodes : BaseRequest.ReturnCodes
		{
		}

		public class RequestStatus: BaseRequest.RequestStatus {}

		private CoreController _coreController;

		/// <summary>
		/// A null controller is rejected at construction, so ExecuteAsync can call it without
		/// checking.
		/// </summary>
		public InitializeControllers (CoreController cc)
		{

			if (cc == null) {
				throw new ArgumentNullException("cc");
			}
			_coreController = cc;
		}

		protected override void ExecuteAsync ()
		{
			try {
				_coreController.Initialize();
			} catch(System.Exception e) {
				MisaTro.Services.Debug.LogError("Core Exception: "+e);
				this.Status = RequestStatus.LOGIC_FAILURE;
				return;
			}
			this.Status = RequestStatus.SUCCESS;
		}
	}
}
