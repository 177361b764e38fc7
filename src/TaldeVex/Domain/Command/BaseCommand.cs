/*
 * Abstract, empty common base for the command types; only subclasses can construct it.
 */
namespace TaldeVex.Domain.Command
{
    public abstract class BaseCommand
    {
        protected BaseCommand ()
        {
        }
    }
}
