using UnityEngine;

namespace JaldaTor.Control
{
    /// <summary>
    /// Abstract base class that inherits <see cref="MonoBehaviour"/>
    /// and implements <see cref="IUIController"/>.
    /// </summary>
    public abstract class UIController : MonoBehaviour, IUIController
    {
        public abstract void Init();
        protected abstract void OnDestroy();

        public override string ToString()
        {
            return string.Format("[UIController: name=" + gameObject.name + "]");
        }
    }
}
