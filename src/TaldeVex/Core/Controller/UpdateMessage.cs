using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// A pending update of the app client: its state, the message to show and where to get it.
    /// </summary>
    public class UpdateMessage
    {
        public UpdateMessage(ClientUpdateState state, string message, string url)
        {
            State = state;
            Message = message;
            Url = url;
        }

        public ClientUpdateState State { get; private set; }
        public string Message { get; private set; }
        public string Url { get; private set; }
    }
}
