using System.Collections.Generic;

using JaldaTor.Control;
using JaldaTor.Control.Flow;
using MisaTro.Services;
using Elvator.UI.Master;
using TaldeVex.Backend.Com;
using TaldeVex.Domain.Request;

namespace Elvator.UI.UpdatePersonalInfo
{
    /// <summary>
    /// Runs its sub-flows (date of birth, gender) in turn on one UpdatePersonalInformation request,
    /// each starting from the view the previous one ended on (an under-age date of birth is refused),
    /// then sends the collected request through PlayerCom.
    /// </summary>
    public class UpdatePersonalInformationFlowController : FrameDelaySnapFlowController
    {
        readonly List<IUpdatePersonalInformationFlow> _subFlows = new List<IUpdatePersonalInformationFlow>();
        UpdatePersonalInformation _request;
        int _next;

        public override void Init()
        {
        }

        protected override void OnDestroy()
        {
        }

        public void ClearSubFlows()
        {
            _subFlows.Clear();
        }

        public void AddSubFlow(IUpdatePersonalInformationFlow flow)
        {
            _subFlows.Add(flow);
        }

        protected override void Run()
        {
            _request = ComRepository.GetPlayerComInstance().RequestUpdatePersonalData();
            _next = 0;
            RunNextSubFlow();
        }

        void RunNextSubFlow()
        {
            if (_next < _subFlows.Count)
            {
                IUpdatePersonalInformationFlow flow = _subFlows[_next++];
                flow.Request = _request;
                flow.OnFlowDone = OnSubFlowDone;
                flow.BeginFlow(_current);
                return;
            }

            _request.Execute(OnRequestStatusChanged);
            Transition(null);
        }

        // A date of birth the player may not give is refused where it was picked: the view stays, and
        // confirming again comes back here.
        void OnSubFlowDone(UIViewController last)
        {
            _current = last;
            if (!ComRepository.GetPlayerComInstance().ValidateDateOfBirth(_request.Dob))
            {
                UIMasterController.Instance.ShowPopup("#DateOfBirthPopupInvalidDateTitle", "#DateOfBirthPopupInvalidDateBody", null, "#PopupGenericOkButton");
                return;
            }
            RunNextSubFlow();
        }

        void OnRequestStatusChanged(object sender, BaseRequest.RequestStatusChangedEventArgs e)
        {
            Debug.LogInfo("UpdatePersonalInformation: " + e.NewStatus, Debug.LogTag.Untagged);
        }
    }
}
