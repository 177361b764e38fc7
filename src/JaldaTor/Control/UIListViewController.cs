using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MisaTro.Services;
using Debug = MisaTro.Services.Debug;
using JaldaTor.Helpers;
using JaldaTor.View;
using Object = UnityEngine.Object;

namespace JaldaTor.Control
{
    /// <summary>
    /// Abstract class class that derives from <see cref="UIViewController"/>
    /// and acts as a base class for controllers requiring views that hold lists with
    /// arbitrarily long (but fully predefined) amount of cells.
    ///
	/// Supports dynamic cell memory management either horizontally or vertically by passing
	/// custom prefab to the list. See inspector for the reference. The prefab have to be tagged with the cell
	/// view controller, which holds an instance reference to its inner UIView (ideally, a subclass of <see cref="UIView"/>
	/// that has been added to the prefab.
    /// </summary>
    public abstract class UIListViewController : UIViewControllerDynamic, IObjectPoolHelper<UIView>
    {
        /// <summary>
        /// Defines the direction to list in.
        /// HORIZONTAL: Builds a horizontal line starting at the offset position towards the depth.
        /// VERTICAL: Builds a vertical line starting at the offset position towards the ground.
        /// </summary>
        public enum ListDirection
        {
            HORIZONTAL,
            VERTICAL,
        }

        /// <summary>
        /// Prefab holding the cell view controller that is instantiated for every cell.
        /// </summary>
        public GameObject cellViewControllerPrefab;

        private BitArray _requiredCells;

        #region Abstract Properties

        /// <summary>
        /// How far into the list should we start showing items (at what pixel position it it starts showing cells).
        /// </summary>
        /// <value>The scroll offset.</value>
        public abstract int ScrollOffset { get; }

        /// <summary>
        /// The diameter in pixels for each cell in this list.
        /// </summary>
        /// <value>The diameter of a cell.</value>
        public abstract int CellDiameter { get; }

        /// <summary>
        /// The diameter in pixels for the view in this list.
        /// </summary>
        /// <value>The diameter of the view.</value>
        public abstract int ViewDiameter { get; }

        /// <summary>
        /// Amount of view diameter to run update calculations, for the transition to be smooth between idle state and update state.
        /// </summary>
        /// <value>The load offset.</value>
        public abstract int LoadOffset { get; }

        /// <summary>
        /// How many pixels we need to scrol until the cells will be becoming ready to be destroyed. Should aways be bigger or equal than LoadOffset.
        /// </summary>
        /// <value>The unload offset.</value>
        public abstract int UnloadOffset { get; }

        /// <summary>
        /// Determines if the list is created on child's Init or later: On first ViewDidLoad.
        /// </summary>
        /// <value><c>true</c> if should the list to create on init; otherwise, <c>false</c>.</value>
        public abstract bool ShouldCreateListOnInit { get; }

        /// <summary>
        /// Determines if the list is destroyed or not when ViewDidUnload is called.
        /// </summary>
        /// <value><c>true</c> if should destroy list on view did unload; otherwise, <c>false</c>.</value>
        public abstract bool ShouldDestroyListOnViewDidUnload { get; }

        /// <summary>
        /// Amount of cells in the list. Does not usually get changed once created.
        /// </summary>
        /// <value>The length of the list.</value>
        public abstract int ListLength { get; }

        /// <summary>
        /// Specifies the direction the list is built in, in relation to offset 0 + <see cref="ScrollOffset"/>.
        /// </summary>
        /// <value>The direction.</value>
        public abstract ListDirection Direction { get; }

        /// <summary>
        /// When cells are being created as a hierarchy, this is the root of the hierarchy.
        /// In all other cases this root is a flat transform where all cells are placed under.
        /// </summary>
        /// <value>The list root.</value>
        public abstract Transform ListRoot { get; }

        #endregion

        #region Protected constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JaldaTor.Control.UIListViewController"/> class.
        /// </summary>
        protected UIListViewController() { }

        #endregion

        #region Properties

        /// <summary>
        /// The list of cells in the list.
        /// </summary>
        /// <value>The cell view controllers.</value>
        public List<UIListCellViewController> CellViewControllers { get; private set; }


        /// <summary>
        /// The index of the current center cell in the list.
        /// </summary>
        /// <value>The index of the current center cell.</value>
        public int CurrentCenterCellIndex { get; private set; }

        /// <summary>
        /// Gets the last known scroll offset since our last update.
        /// </summary>
        /// <value>The last scroll offset.</value>
        public int LastScrollOffset { get; private set; }

        /// <summary>
        /// Callback for when the center cell index has changed.
        /// </summary>
        /// <param name="oldIndex">Old index.</param>
        /// <param name="newIndex">New index.</param>
        protected virtual void OnCurrentCenterCellIndexChanged(int oldIndex, int newIndex) {}

        #endregion

        #region UIViewController Method Overrides

        public override void Init()
        {
            if (ShouldCreateListOnInit)
            {
                CreateList();
            }
            base.Init();
        }

        protected override void OnDestroy()
        {
            if (CellViewControllers != null)
            {
                DestroyList();
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Creates the list if needed, and calls base.ViewDidLoad()
        /// </summary>
        protected override void ViewDidLoad()
        {
            ViewPool = new ObjectPool<UIView>(this, 8);
            if (CellViewControllers == null)
            {
                CreateList();
            }
            base.ViewDidLoad();
        }

        /// <summary>
        /// Destroys the list if told so, and calls base.ViewDidUnload(). 
        /// </summary>
        protected override void ViewDidUnload()
        {
            if (ShouldDestroyListOnViewDidUnload)
            {
                DestroyList();
            }
            ViewPool.Dispose();
            ViewPool = null;
            base.ViewDidUnload();
        }

        protected override void ViewDidShow()
        {
            base.ViewDidShow();
            if (CellViewControllers == null)
            {
                return;
            }
            foreach (var item in CellViewControllers)
            {
                item.OnParentViewDidShow();
            }
        }

        protected override void OnScreenResize()
        {
            UpdateCellRequirements();
            base.OnScreenResize();
        }

        protected virtual void Update()
        {
            if (!IsViewLoaded)
            {
                return;
            }

            if (LastScrollOffset != ScrollOffset)
            {
                UpdateCellRequirements();
            }
        }

        #endregion

        #region UIListViewController Properties

        public ObjectPool<UIView> ViewPool { get; private set; }

        #endregion

        #region Object Pool Methods

        public UIView CreateNewObjectForPool()
        {
            Debug.LogInfo("CreateNewObjectForPool");
            UIListCellViewController cellViewController = cellViewControllerPrefab.GetComponent<UIListCellViewController>();
            cellViewController.ViewInstafab.CreateInstance();
            var gameObject = cellViewController.ViewInstafab.Instance;
            gameObject.name = gameObject.name.Replace("Clone", System.Guid.NewGuid().ToString());
            var view = gameObject.GetComponent<UIView>();
            if (view == null)
            {
                throw new InvalidOperationException("LoadView: failed, prefab did not have a UIView-subclass component on it.\nController = " + cellViewController.GetType().Name);
            }
            
            view.Hide();
            view.Add(ListRoot);
            return view;
        }

        public void DestroyObjectsFromPool(List<UIView> objectsToDestroy)
        {
            Debug.LogInfo("DestroyObjectsFromPool");
            StartCoroutine(ReleaseCellViewMemory(objectsToDestroy));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Destroys the given cell views on the next frame and unloads unused assets.
        /// </summary>
        private IEnumerator ReleaseCellViewMemory(List<UIView> objectsToDestroy)
        {
            yield return null;
            foreach (var obj in objectsToDestroy)
            {
                if (obj == null)
                {
                    continue;
                }

                Destroy(obj.gameObject);
            }
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Creates the list if it does not already exist.
        /// </summary>
        protected void CreateList()
        {
            Debug.LogInfo("CreateList");
            if (CellViewControllers != null)
            {
                return;
            }

            CellViewControllers = new List<UIListCellViewController>(ListLength);
            for (int i = 0; i < ListLength; ++i)
            {
                var controller = CreateUIListCellViewController();
                controller.Index = i;
                controller.Parent = this;
                CellViewControllers.Add(controller);
            }
            _requiredCells = new BitArray(CellViewControllers.Count, false);
            LastScrollOffset = 0;
            CurrentCenterCellIndex = 0;
            UpdateCellRequirements();
        }

        private UIListCellViewController CreateUIListCellViewController()
        {
            var controllableFab = Instantiate(cellViewControllerPrefab) as GameObject;
            controllableFab.transform.parent = this.transform;
            var controller = controllableFab.GetComponent<UIListCellViewController>();
            if (controller == null)
            {
                throw new InvalidOperationException(
                    "Could not find a UIListCellViewController on the instance" +
                    " of the slotted cell controller prefab.");
            }

            UIListCellViewController[] childControllers = controllableFab.GetComponentsInChildren<UIListCellViewController>(true);
            foreach (var item in childControllers)
            {
                item.Init();
            }
            return controller;
        }

        /// <summary>
        /// Destroys the list and any resources created to manage it at runtime if it had been created.
        /// </summary>
        protected void DestroyList()
        {
            Debug.LogInfo("DestroyList");
            if (CellViewControllers == null)
            {
                return;
            }

            foreach (var cell in CellViewControllers)
            {
                if(cell == null){
                    continue;
                }

                if(cell.gameObject != null){
                    Destroy(cell.gameObject);
                }else{
                    Destroy(cell);
                }
            }
            CellViewControllers.Clear();
            CellViewControllers = null;
            _requiredCells = null;
            Resources.UnloadUnusedAssets();
            UpdateCellRequirements();
        }

        /// <summary>
        /// Adds an item to the end of the list.
        /// </summary>
        private void AddToEndOfList()
        {
            Debug.LogInfo("AddToEndOfList");
            if (CellViewControllers == null)
            {
                return;
            }

            var controller = CreateUIListCellViewController();
            controller.Index = CellViewControllers.Count;
            controller.Parent = this;
            CellViewControllers.Add(controller);

            var requiredCells = new BitArray(_requiredCells.Length + 1, false);
            for (int i = 0; i < _requiredCells.Length; ++i)
            {
                requiredCells[i] = _requiredCells[i];
            }
            _requiredCells = requiredCells;
        }

        private bool RemoveFromEndOfList()
        {
            Debug.LogInfo("RemoveFromEndOfList");
            if (CellViewControllers == null)
            {
                return false;
            }

            var lastElementIndex = CellViewControllers.Count - 1;
            if (lastElementIndex < 0)
            {
                return false;
            }

            // Input
            var cellViewController = CellViewControllers[lastElementIndex];
            CellViewControllers.RemoveAt(lastElementIndex);

            // Process
            cellViewController.OnUnrequire();
            Destroy(cellViewController.gameObject);

            // Output
            var requiredCells = new BitArray(_requiredCells.Length - 1, false);
            for (int i = 0; i < lastElementIndex; ++i)
            {
                requiredCells[i] = _requiredCells[i];
            }
            _requiredCells = requiredCells;
            return true;
        }

        /// <summary>
        /// Centers the on cell at index cellIndex.
        /// </summary>
        /// <param name="cellIndex">Cell index.</param>
        /// <param name="animated">If set to <c>true</c> animated.</param>
        protected void CenterOnCell(int cellIndex, bool animated)
        {
            if (CellViewControllers == null)
            {
                return;
            }

            if (cellIndex >= CellViewControllers.Count)
            {
                return;
            }

            CellViewControllers[cellIndex].CenterOn(animated);
        }

		/// <summary>
		/// Checks whether the cellAt cellIndex is required.
		/// 
		/// If required it returns true, otherwise false.
		/// </summary>
		/// <returns><c>true</c>, if cell is required, <c>false</c> otherwise.</returns>
		/// <param name="cellIndex">Cell index.</param>
		public bool IsCellRequired(int cellIndex)
        {
            // ------------------------------------------|================[cell][cell][cell][cell]===============================|----------------------
            // ------------------------------------------^-----------------||-------------------------------------------------------^---------------------
            // ------------------------------------------scrolloffset-------loadoffset----------------------------------------------unloadoffset--------
            if (!IsViewLoaded)
            {
                return false;
            }
            // inside a scroll view,
            // ScrollOffset is negative at the beginning, 0 at the end.
            int firstIndex  = (ScrollOffset - LoadOffset) / CellDiameter;
            int lastIndex   = (ScrollOffset + ViewDiameter + LoadOffset) / CellDiameter;
            if (cellIndex < firstIndex || cellIndex > lastIndex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Updates the cell requirements.
        /// </summary>
        protected void UpdateCellRequirements()
        {
            Debug.LogInfo("UpdateCellRequirements for controller name = " + name);
            if (!IsViewLoaded)
            {
                return;
            }

            if (_requiredCells == null)
            {
                return;
            }

            // Keep tab's on the last known scroll offset position.
            LastScrollOffset = ScrollOffset;

            // Determine if center cell have changed so we can invoke the callback method if so.
            int newCurrentCenterCellIndex = (ScrollOffset + ViewDiameter / 2) / CellDiameter;
            if (newCurrentCenterCellIndex != CurrentCenterCellIndex)
            {
                OnCurrentCenterCellIndexChanged(CurrentCenterCellIndex, newCurrentCenterCellIndex);
                CurrentCenterCellIndex = newCurrentCenterCellIndex;
            }

            // ------------------------------------------|================[cell][cell][cell][cell]===============================|----------------------
            // ------------------------------------------^-----------------||-------------------------------------------------------^---------------------
            // ------------------------------------------scrolloffset-------loadoffset----------------------------------------------unloadoffset--------
            // inside a scroll view,
            // ScrollOffset is negative at the beginning, 0 at the end.
            var firstIndex      = (ScrollOffset - LoadOffset) / CellDiameter;
            var lastIndex       = (ScrollOffset + ViewDiameter + LoadOffset) / CellDiameter;
            var unloadFirstIndex= (ScrollOffset - UnloadOffset) / CellDiameter;
            var unloadLastIndex = (ScrollOffset + ViewDiameter + UnloadOffset) / CellDiameter;

            // Take account for bounce - if bounce occurs, then any items that our
            // calculations dictate will no longer be there when it bounces back, must
            // be retained to an immediate state instead, so we dont yoyo and load them, and their neighbours back
            // and instead prepare them for destroy until bounce have finished.
            var oldRequiredCells = _requiredCells;
            var newRequiredCells = new BitArray(CellViewControllers.Count, false);
            for (var i = unloadFirstIndex; i <= unloadLastIndex; ++i)
            {
                if (i < 0) {
                    continue;
                }
                if (i >= newRequiredCells.Length)
                {
                    continue;
                }
                if (i >= firstIndex && i <= lastIndex)
                {
                    newRequiredCells[i] = true;
                }
                else
                {
                    if (i >= oldRequiredCells.Length) {
                        continue;
                    }
                    newRequiredCells[i] = oldRequiredCells[i];
                }
            }

            StringBuilder oldData = new StringBuilder();
            oldData.Append("OldRequiredCells = ");
            foreach (var item in oldRequiredCells)
            {
                oldData.Append(item);
            }

            oldData.Append("\n NewRequiredCells = ");
            foreach (var item in newRequiredCells)
            {
                oldData.Append(item);
            }
            Debug.LogDebug(oldData.ToString());
            // Loop through every single cell in list and determine if they need
            // to update their view and load data, or free it.
            for (var i = 0; i < CellViewControllers.Count; ++i)
            {
                if (i >= oldRequiredCells.Length)
                {
                    if (newRequiredCells[i])
                    {
                        CellViewControllers[i].OnRequire();
                    }
                    else
                    {
                        CellViewControllers[i].OnUnrequire();
                    }
                }
                else if (oldRequiredCells[i] && !newRequiredCells[i])
                {
                    CellViewControllers[i].OnUnrequire();
                }
                else if (!oldRequiredCells[i] && newRequiredCells[i])
                {
                    CellViewControllers[i].OnRequire();
                }
            }
            _requiredCells = newRequiredCells;
        }

        /// <summary>
        /// Reorder data according to the supplied compare result.
        /// </summary>
        /// <param name="compareResult">Compare result.</param>
        protected void ReorderData(ObjectListComparerResult compareResult)
        {
            Debug.LogInfo("ReorderData for controller = " + GetType().Name);
            foreach (var index in compareResult.UnmatchedOlds)
            {
                CellViewControllers[index].UnloadData();
            }

            Dictionary<int, UIListCellData> newDataPerIndex = new Dictionary<int, UIListCellData>();

            foreach (var pair in compareResult.CrossMatches)
            {
                newDataPerIndex.Add(
                    pair.Value,
                    CellViewControllers[pair.Key].SwapDataOut()
                );
            }

            foreach (var index in compareResult.UnmatchedNews)
            {
                newDataPerIndex.Add(index, null);
            }

            int oldListCount = CellViewControllers.Count;
            foreach (var indexDataPair in newDataPerIndex)
            {
                Debug.LogDebug("Inserting pair: < Target = " + indexDataPair.Key + ", Data = " + (indexDataPair.Value == null ? string.Empty : indexDataPair.Value.ToString()) + " >");

                while (indexDataPair.Key >= CellViewControllers.Count)
                {
                    AddToEndOfList();
                }

                CellViewControllers[indexDataPair.Key].SwapDataIn(indexDataPair.Value);
                if (indexDataPair.Key < oldListCount)
                {
                    CellViewControllers[indexDataPair.Key].OnDataSwapped(false);
                }
                else
                {
                    CellViewControllers[indexDataPair.Key].OnDataSwapped(true);
                }
            }

            while (CellViewControllers.Count > ListLength)
            {
                RemoveFromEndOfList();
            }

            UpdateCellRequirements();

            DelayedAction.PerformAfterFrames(1, () =>
            {
                Resources.UnloadUnusedAssets();
            });
        }

        #endregion
    }
}
