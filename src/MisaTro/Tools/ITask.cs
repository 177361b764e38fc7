/*
 * One unit of work whose Execute returns a bool result.
 */
namespace MisaTro.Tools
{
    public interface ITask
    {
        bool Execute();
    }
}
