using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using JaldaTor.Helpers;

namespace JaldaTor.Control
{
    /// <summary>
    /// Abstract base class that inherits from <see cref="UIController"/>.
    /// <para>
    /// Acts as a base class for general-in-function UI controllers
    /// that have a function of hosting and managing multiple UI controllers.
    /// </para>
    /// <para>
    /// Can be used for aggregating presentation controllers for logically
    /// connected pieces of the UI to form higher-order ones.
    /// </para>
    /// <para>
    /// Example: LobbyController is subclass of UIControllerLibraryBase
    /// and acts as a high-order controller that hosts controllers for ticker,
    /// carousel, filters, etc.
    /// </para>
    /// </summary>
    public abstract class UIControllerLibraryBase : UIController
    {
        #region Protected Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JaldaTor.Control.UIControllerLibraryBase"/> class.
        /// </summary>
        protected UIControllerLibraryBase() { }

        #endregion

        #region Public Methods

        public override void Init()
        {
            FieldInfo[] fields = GetType().GetFields();
            List<UIController> libControllers = new List<UIController>();
            foreach (var field in fields)
            {
                var value = field.GetValue(this);
                if (!(value is ControllerInstafab)) continue;

                var fab = (ControllerInstafab)value;
                if (fab == null)
                {
                    throw new InvalidOperationException("Instafab is null. Cannot create instance.");
                }

                fab.CreateInstance();
                fab.Instance.transform.parent = this.transform;
                var controllers = fab.Instance.GetComponents<UIController>();

                if (controllers.Length < 1)
                {
                    Debug.LogWarning("InstantiateAll: no UIController found on object named "
                                      + fab.Instance.name
                                      + ", skipping this controller slot.");
                    continue;
                }

                if (controllers.Length > 1)
                {
                    Debug.LogWarning("InstantiateAll: continuing, more than one UIController found on object named "
                                      + fab.Instance.name
                                      + ", will slot first controller found.");
                }

                fab.Controller = controllers[0];

                var childControllers = fab.Instance.GetComponentsInChildren<UIController>();

                foreach (var item in childControllers)
                {
                    libControllers.Add(item);
                }
            }

            foreach (var item in libControllers)
            {
                item.Init();
            }
        }

        #endregion

        #region Protected Methods

        protected override void OnDestroy()
        {
            // pass
        }


        #endregion
    }
}
