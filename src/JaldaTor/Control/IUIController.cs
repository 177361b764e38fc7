/*
 * Minimal controller contract with a single Init step.
 */
namespace JaldaTor.Control
{
    public interface IUIController
    {
        void Init();
    }
}
