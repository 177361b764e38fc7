using UnityEngine;
using MisaTro.Services;
using Debug = MisaTro.Services.Debug;

namespace JaldaTor.Control
{
    /// <summary>
    /// Abstract class that represents a controller for a single cell in <see cref="UIListViewController"/>.
    /// Extends <see cref="UIViewControllerDynamic"/>.
    /// 
    /// Contains listing data and performs operations on its cell view for displaying/refreshing/disposing model data.
    /// 
    /// </summary>
    public abstract class UIListCellViewController : UIViewControllerDynamic
    {
        /// <summary>
        /// Whether or not this cell is currently required by its list.
        /// </summary>
        private bool _isRequired = false;

        /// <summary>
        /// The index.
        /// </summary>
        private int _index = -1;

        protected UIListCellViewController() {}

        /// <summary>
        /// Gets or sets the parent list.
        /// </summary>
        /// <value>The parent.</value>
        public UIListViewController Parent { get; set; }


        /// <summary>
        /// Gets the data for this cell. Only exists while data is loaded.
        /// </summary>
        /// <value>The data.</value>
        public UIListCellData Data { get; private set; }

        /// <summary>
        /// Index of this cell in list.
        /// </summary>
        /// <value>The index.</value>
        public int Index
        {
            get { return _index; }
            set
            {
                if (_index == value)
                {
                    return;
                }
                
                _index = value;

                if (_isRequired)
                {
                    MoveView();
                }
            }
        }

        #region UIViewControllerDynamic Methods Override

        protected override void OnDestroy()
        {
            Debug.LogInfo("OnDestroy");
            ReleaseViewSafe();
            UnloadData();
            base.OnDestroy();
        }

        protected override void OnScreenResize()
        {
            if (ViewInstafab == null || ViewInstafab.View == null)
            {
                return;
            }
            
            ViewInstafab.View.transform.localPosition = GetCalculatedViewPosition();
            base.OnScreenResize();
        }

        #endregion

        #region Public Methods

        public void OnParentViewDidShow()
        {
            if (!IsViewLoaded)
            {
                return;
            }

            OnScreenResize();
        }

		/// <summary>
		/// Call to require this cell.
		/// </summary>
		public void OnRequire()
        {
            Debug.LogInfo("OnRequire: " + Index);
            _isRequired = true;
            LoadData();
            FetchView();
        }

        /// <summary>
        /// Call to unrequire this cell.
        /// </summary>
        public void OnUnrequire()
        {
            Debug.LogInfo("OnUnrequire: " + Index);
            _isRequired = false;
            ReleaseView();
            if (UnloadDataOnUnrequire)
            {
                UnloadData();
            }
        }

        /// <summary>
        /// Call when the data connected to this cell has been changed.
        /// </summary>
		public void OnDataChanged()
        {
            Debug.LogInfo("OnDataChanged for cell index = " + Index);
            if (IsViewLoaded)
            {
                RefreshView();
            }
        }

        /// <summary>
        /// Call when the owner of this cell swaps some data in / out of the cell. There could be a variety of data present.
        /// Both "new" data and "old" depending on whether the cell overwrites whatever data is in the slot already.
        /// </summary>
        /// <param name="isCellNew">If set to <c>true</c> is cell new.</param>
        public void OnDataSwapped(bool isCellNew)
        {
            Debug.LogInfo("OnDataSwapped for cell index = " + Index + ", isCellNew = " + isCellNew);
            bool isCellRequired;
            if (isCellNew)
            {
                isCellRequired = Parent.IsCellRequired(Index);
            }
            else
            {
                isCellRequired = _isRequired;
            }

            if (isCellRequired)
            {
                if (!LoadData())
                {
                    OnDataChanged();
                }
            }
            else if (UnloadDataOnUnrequire)
            {
                if(!UnloadData()) {
                    OnDataChanged();
                }
            }
            else
            {
                OnDataChanged();
            }
        }

        /// <summary>
        /// Swaps in data object.
        /// </summary>
        /// <param name="data">Data.</param>
        public void SwapDataIn(UIListCellData data)
        {
            if(Data != null)
            {
                throw new System.InvalidOperationException("Trying to set data, but some already exists for this cell. Please swap-out or unload it explicitly first.\n Cell index = " + Index);
            }

            Debug.LogInfo("SwapDataIn for cell index = " + Index);
            Data = data;
            if (data != null)
            {
                Data.Controller = this;
            }
        }

        /// <summary>
        /// Swaps out current data object.
        /// </summary>
        /// <returns>The data out.</returns>
        public UIListCellData SwapDataOut()
        {
            Debug.LogInfo("SwapDataOut for cell index = " + Index);
            UIListCellData data = Data;
            Data = null;
            if (data != null)
            {
                data.Controller = null;
            }
            return data;
        }

        /// <summary>
        /// Loads data with a controller-specific data object.
        /// </summary>
        public bool LoadData()
        {
            if (Data != null)
            {
                return false;
            }

            Debug.LogInfo("LoadData for cell index = " + Index);
            Data = CreateCellData();
            Data.Controller = this;
            OnDataChanged();
			return true;
        }

        /// <summary>
        /// Unloads data and disposes it.
        /// </summary>
        public bool UnloadData()
        {
            if (Data == null)
            {
                return false;
            }
            
            Debug.LogInfo("UnloadData for cell index = " + Index);
            Data.Controller = null;
            Data.Dispose();
            Data = null;
            OnDataChanged();

		    return true;
        }

        public abstract bool UnloadDataOnUnrequire { get; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fetches a cell from the pool that <see cref="UIListViewController"/> has created for us
        /// and places it appropriately in the list.
        /// </summary>
        private void FetchView()
        {
			if (ViewInstafab.View != null)
            {
                // already exists in register.
                return;
            }

			var FetchResult = Parent.ViewPool.Grab();
			ViewInstafab.View = FetchResult.Key;
			ViewInstafab.Instance = ViewInstafab.View.gameObject;
            
            RegisterActionsAndOutlets();
            if (FetchResult.Value)
            {
                ViewDidLoad();
            }
            PlaceView();
            RefreshView();
            DelayedAction.PerformAfterFrames(1, () =>
            {
                // THis is to make sure that we dont end up showing the views in case the
                // content has been already hidden, before we get the chance to show it.
                if (!IsViewLoaded)
                {
                    return;
                }
                ShowView();
            });
        }

        /// <summary>
        /// Releases the cell view back to the list's view pool.
        /// </summary>
        private void ReleaseView()
        {
            Debug.LogInfo("ReleaseView: cell index = " + Index);
            if (ViewInstafab.View == null)
            {
                Debug.LogDebug("ReleaseView: early out, view is null");
                return;
            }

            HideView();
            ClearView();
            Parent.ViewPool.Free(ViewInstafab.View);
            ViewInstafab.View = null;
            ViewInstafab.Instance = null;
            ClearOutlets();
        }

        private void ReleaseViewSafe()
        {
            Debug.LogInfo("ReleaseViewSafe: cell index = " + Index);
            if (ViewInstafab.View == null)
            {
                Debug.LogDebug("ReleaseViewSafe: early out, view is null");
                return;
            }

            Parent.ViewPool.Free(ViewInstafab.View);
            ViewInstafab.View = null;
            ViewInstafab.Instance = null;
            ClearOutlets();
        }

        /// <summary>
        /// Moves the view within the parent list based on the cell index and its parent list.
        /// </summary>
        protected void PlaceView()
        {
            if (!IsViewLoaded)
            {
                return;
            }

            ViewInstafab.View.Add(Parent.ListRoot);
            ViewInstafab.View.transform.localPosition = GetCalculatedViewPosition();
            DelayedAction.PerformAfterFrames(1, () =>
            {
                if (!IsViewLoaded)
                {
                    return;
                }
                OnScreenResize();
            });
        }

        protected Vector3 GetCalculatedViewPosition()
        {
            var diameter = this.Index * Parent.CellDiameter;
            switch (Parent.Direction)
            {
                case UIListViewController.ListDirection.HORIZONTAL:
                    return new Vector3(diameter, 0, 0);
                case UIListViewController.ListDirection.VERTICAL:
                    return new Vector3(0, -diameter, 0);
                default:
                    throw new System.NotImplementedException();
            }
        }

        #endregion

        #region Abstract methods

        /// <summary>
        /// Creates the cell model data that is required for this cell.
        /// </summary>
        /// <returns>The cell data.</returns>
        protected abstract UIListCellData CreateCellData();

        /// <summary>
        /// Sets the view properties that are bound to the model data. Provided through <see cref="Data"/>.
        /// </summary>
        protected abstract void RefreshView();

        /// <summary>
        /// Removes view data and resets it to a state where next refresh won't look wrong.
        /// </summary>
        protected abstract void ClearView();

        /// <summary>
        /// Moves target view to new pixel position according to <see cref="Index"/>.
        /// </summary>
        protected abstract void MoveView();

        /// <summary>
        /// Requests the list to center on its assigned cell (<see cref="Index"/>).
        /// </summary>
        /// <param name="animated">If set to <c>true</c> animate.</param>
        public abstract void CenterOn(bool animated);

        #endregion
    }
}
