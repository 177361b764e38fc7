/*
 * A UI flow controller that also holds a settable UpdatePersonalInformation request.
 */
using TaldeVex.Backend.Com;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;
using JaldaTor.Control.Flow;

namespace Elvator.UI.UpdatePersonalInfo
{
    public interface IUpdatePersonalInformationFlow : IUIFlowController
    {
        UpdatePersonalInformation Request { get; set; }
    }
}
