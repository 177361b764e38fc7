using MisaTro.Services;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// What happens to a content once unlocked: a new content with a notification message
    /// schedules its local notification after the content's delay (minutes).
    /// </summary>
    public class ContentsController : IBaseController
    {
        public ContentsController()
        {
        }

        public void Initialize()
        {
            Debug.LogInfo(this, "Initializing");
        }

        public void RegisterNotification(Content content)
        {
            if (content == null || string.IsNullOrEmpty(content.NotificationMessage))
                return;
            Debug.LogInfo(this, "Scheduling the notification of content " + content.Id + " in " + content.NotificationDelay + " min");
            ControllerRepository.GetUtilityControllerInstance().ScheduleNotification(content.NotificationDelay * 60L, content.Title, content.NotificationMessage, string.Empty);
        }
    }
}
