/*
 * Logging backend: log at a StandardLogLevel, or report a message.
 */
namespace MisaTro.Services
{
    public interface IDebugAdapter
    {
        void Log(string message, Debug.StandardLogLevel level);
        void Report(string message);
    }
}
