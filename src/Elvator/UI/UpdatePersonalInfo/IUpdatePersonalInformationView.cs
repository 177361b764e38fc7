/*
 * A view controller with a settable UpdatePersonalInformation request, matching the flow's
 * property.
 */
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;
using JaldaTor.Control;

namespace Elvator.UI.UpdatePersonalInfo
{
    public interface IUpdatePersonalInformationView : IUIViewController
    {
        UpdatePersonalInformation Request { get; set; }
    }
}
