using System;
using MisaTro.Services;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// Small flag store (strings, bools, dates) kept through the StorageController.
    /// </summary>
    public class PersistanceController : IBaseController
    {
        private const string KEY_PREFIX = "PersistanceController.";

        private StorageController storageController;

        public void Initialize()
        {
            storageController = ControllerRepository.GetStorageControllerInstance();
        }

        /// <summary>
        /// The stored value, or null when the key is not set (or can't be read).
        /// </summary>
        public object GetValue(string key)
        {
            try
            {
                return storageController.GetValue(KEY_PREFIX + key);
            }
            catch (ApplicationException)
            {
                storageController.RemoveValue(KEY_PREFIX + key);
                return null;
            }
        }

        public void SetValue(string key, object value)
        {
            storageController.SetValue(KEY_PREFIX + key, value);
        }

        public void RemoveValue(string key)
        {
            storageController.RemoveValue(KEY_PREFIX + key);
        }
    }
}
