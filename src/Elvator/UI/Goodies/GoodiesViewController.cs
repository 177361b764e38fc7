/*
 * Shows the contents of one goodie bag, or the top-level basket when the key is empty, as a
 * vertical scrolling list of bags and basket items. Init registers the controller in a shared
 * library under its key and subscribes to basket and bag-image notifications, and OnDestroy undoes
 * both. Basket notifications are marshalled to the UI thread, where UpdateData rebuilds the sorted
 * cell list, diffs it against the old one to reorder the list, and then shows the empty label or
 * pops the view. When a key is set, a header image fitted to its clipper sits above the list, and
 * each resize recomputes the image size, the background anchor and the clip region.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using JaldaTor.Control;
using JaldaTor.Helpers;

using TaldeVex.Backend.Com;
using TaldeVex.Domain.Model;
using MisaTro.Services;
using MisaTro.Model;
using MisaTro.Unity;

using JaldaTor.Control;

using Elvator.Services;
using Elvator.UI.Master;
using Elvator.UI.Shared;

using Debug = MisaTro.Services.Debug;

namespace Elvator.UI.Goodies
{
    public class GoodiesViewController : UIListViewController, INavBarStackable, IUIViewController, IHeaderBar, ITabMenu
    {
        /// <summary>
        /// Empty means the top-level list. A non-empty key selects a bag, shows its header image
        /// and hides the tab menu. The key is also what Init registers this controller under, so it
        /// must be set before Init and be unique among live controllers.
        /// </summary>
        public string goodieBagKey = string.Empty;
        /// <summary>
        /// Fallback texture used by RefreshGoodieBagImage when no downloaded image has been set.
        /// </summary>
        public Texture2D defaultGoodieBagImage;

        /// <summary>
        /// Current list contents in display order, newest unlock time first. ListLength and
        /// GetSourceDataAtCellIndex read it, and UpdateData replaces the whole list rather than
        /// editing it.
        /// </summary>
        private List<IBasketListable> cells = new List<IBasketListable>();
        /// <summary>
        /// Set once in ViewDidLoad, after the starting top anchor has been captured. Until then
        /// CheckBagKeyOption and the layout branch of OnScreenResize do nothing.
        /// </summary>
        private bool baseInitialised = false;
        /// <summary>
        /// Background top anchor before any room is taken for the header image. OnScreenResize
        /// always subtracts from this saved value rather than the current anchor, so repeated
        /// resizes do not push the background down further each time.
        /// </summary>
        private int baseTopAnchor = 0;

        public GoodiesViewController()
        {
        }

        #region INavBarStackable

        public string NavBarTitle
        {
            get
            {
                if (string.IsNullOrEmpty(goodieBagKey))
                {
                    return string.Empty;
                }

                return goodieBagKey;
            }
        }

        public UINavStackController NavController
        {
            get;
            set;
        }

        public void OnPush()
        {
        }

        public void OnPop()
        {
        }

        public bool HideNavBarOnShow
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Goodie Bag Image

        public Texture2D GoodieBagImageSource
        {
            get;
            set;
        }

        #endregion

        #region UIListViewController

        public override int ScrollOffset
        {
            get
            {
                // NGUI's clip offset goes negative as content scrolls up, so negating it gives a
                // positive scroll distance; e.g. a clipOffset.y of -256 yields 256, two 128-unit
                // cells down.
                return (int)(ClipPanel.clipOffset.y * -1);
            }
        }

        public override int CellDiameter
        {
            get
            {
                return 128;
            }
        }

        public override int ViewDiameter
        {
            get
            {
                // Visible height is the full-screen widget minus 88 units taken above the list.
                return RootViewHolder.Instance.fullScreenWidget.height - 88;
            }
        }

        public override int LoadOffset
        {
            get
            {
                // Cells load within 512 units (four cells) of the view and unload only beyond 1024
                // units (eight cells), so there is a gap between the load and unload distances.
                return CellDiameter * 4;
            }
        }

        public override int UnloadOffset
        {
            get
            {
                return CellDiameter * 8;
            }
        }

        public override Transform ListRoot
        {
            get
            {
                return ClipPanel.transform;
            }
        }

        public override bool ShouldCreateListOnInit
        {
            get
            {
                return true;
            }
        }

        public override bool ShouldDestroyListOnViewDidUnload
        {
            get
            {
                return false;
            }
        }

        public override UIListViewController.ListDirection Direction
        {
            get
            {
                return UIListViewController.ListDirection.VERTICAL;
            }
        }

        public override int ListLength
        {
            get
            {
                if (cells == null)
                {
                    return 0;
                }

                return cells.Count;
            }
        }

        #endregion

        #region Outlets

        [UIOutlet("ClipPanel")]
        public UIPanel ClipPanel
        {
            get;
            set;
        }

        [UIOutlet("NoGoodiesLabel")]
        public UILabel NoGoodiesLabel
        {
            get;
            set;
        }

        [UIOutlet("Background")]
        public UISprite Background
        {
            get;
            set;
        }

        [UIOutlet("BackgroundScrollView")]
        public UIScrollView BackgroundScrollView
        {
            get;
            set;
        }

        [UIOutlet("GoodieBagImageClipper")]
        public UIPanel GoodieBagImageClipper
        {
            get;
            set;
        }

        [UIOutlet("GoodieBagImage")]
        public UITexture GoodieBagImage
        {
            get;
            set;
        }

        [UIOutlet("GoodieBagImageClippingSprite")]
        public UISprite GoodieBagImageClippingSprite
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Cell currently swiped open, if any. ViewDidHide snaps it shut so the view is not left
        /// with an open cell while hidden.
        /// </summary>
        public GoodiesCellViewController OpenCell
        {
            get;
            set;
        }

        #region Init

        public override void Init()
        {
            Debug.LogInfo("Init");

            base.Init();

            // Only one controller may exist per key. A second Init with the same key throws before
            // any observer is added, and OnDestroy removes the entry again.
            if (UIControllerLibrary.Instance.GoodiesControllers.ContainsKey(goodieBagKey))
            {
                throw new InvalidOperationException("Initing a goodies view controller, but one already exists for this goodie bag key.");
            }

            UIControllerLibrary.Instance.GoodiesControllers.Add(goodieBagKey, this);

            gameObject.name = "GoodieBag_" + goodieBagKey;

            // Each observer added here has a matching RemoveObserver in OnDestroy, and the two
            // lists must be kept in step.
            NotificationCenter.AddObserver(OnBasketChanged, typeof(ElvatorNotification.BasketChanged));
            NotificationCenter.AddObserver(OnBasketItemStatusChanged, typeof(ElvatorNotification.BasketItemDataChanged));

            NotificationCenter.AddObserver(OnGoodieBagImageChanged, typeof(ElvatorNotification.GoodieBagImageChanged));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            UIControllerLibrary.Instance.GoodiesControllers.Remove(goodieBagKey);
          
            NotificationCenter.RemoveObserver(OnBasketChanged, typeof(ElvatorNotification.BasketChanged));
            NotificationCenter.RemoveObserver(OnBasketItemStatusChanged, typeof(ElvatorNotification.BasketItemDataChanged));

            NotificationCenter.RemoveObserver(OnGoodieBagImageChanged, typeof(ElvatorNotification.GoodieBagImageChanged));

            // Releases the downloaded header texture, which this controller creates and destroys
            // only here and when a new image replaces it.
            DestroyUnityObjects();
        }

        #endregion

        #region ViewDid

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Data is loaded on every view load. The anchor is captured only on the first load, so
            // later loads keep the unmodified value.
            UpdateData();

            if (!baseInitialised)
            {
                baseTopAnchor = Background.topAnchor.absolute;
                baseInitialised = true;
            }
        }

        protected override void ViewDidShow()
        {
            UIContentPanelController.Instance.ShowHeaderBar(true);

            base.ViewDidShow();

            // CheckBagKeyOption assigns the header texture before OnScreenResize reads that
            // texture's size to fit the image.
            CheckBagKeyOption();

            OnScreenResize();

            CheckEmpty();
        }

        protected override void ViewDidHide()
        {
            base.ViewDidHide();

            if (OpenCell != null)
            {
                OpenCell.SnapClose();
            }
        }

        #endregion

        protected override void Update()
        {
            base.Update();

            if (!IsViewLoaded)
            {
                return;
            }

            // A positive y means the list has been pulled past its top. Snapping the offset and
            // position back to zero keeps the content from being dragged down above the first
            // cell.
            if (ClipPanel.clipOffset.y > 0)
            {
                ClipPanel.transform.localPosition = Vector3.zero;
                ClipPanel.clipOffset = Vector2.zero;
            }
        }

        protected override void OnAppReskin(UIPalette basePalette)
        {
            // The cast throws if the supplied palette is not an ElvatorPalette.
            ElvatorPalette palette = (ElvatorPalette)basePalette;

            NoGoodiesLabel.color = palette.primaryCopy;
            Background.color = palette.deepBackground;
        }

        #region Orientation / Size

        protected override void ChangeSize(PanelInfoParameter parameter)
        {
            base.ChangeSize(parameter);

            OnScreenResize();
        }

        protected void CheckBagKeyOption()
        {
            if (!baseInitialised)
            {
                return;
            }

            if (!string.IsNullOrEmpty(goodieBagKey))
            {
                GoodieBagImage.gameObject.SetActive(true);
                GoodieBagImageClippingSprite.gameObject.SetActive(true);
                GoodieBagImageClippingSprite.color = Background.color;

                // Momentum is off while a header image is shown and 35 for the top-level list.
                // OnScreenResize applies the same two values.
                BackgroundScrollView.momentumAmount = 0;

                RefreshGoodieBagImage();
                UIContentPanelController.Instance.ShowTabMenu(false);
            }
            else
            {
                GoodieBagImage.gameObject.SetActive(false);

                BackgroundScrollView.momentumAmount = 35;

                GoodieBagImageClippingSprite.gameObject.SetActive(false);
                UIContentPanelController.Instance.ShowTabMenu(true);
            }
        }

        protected override void OnScreenResize()
        {
            base.OnScreenResize();

            if (baseInitialised)
            {
                if (!string.IsNullOrEmpty(goodieBagKey))
                {
                    // The background top is moved down by the clipper height and by the bottom
                    // anchor; e.g. baseTopAnchor -88, clipper height 200.6 and bottom anchor 0
                    // give -88 - 200 - 0 = -288.
                    Background.topAnchor.absolute = baseTopAnchor - Mathf.FloorToInt(GoodieBagImageClipper.height) - Background.bottomAnchor.absolute;

                    float fittingHeight = GoodieBagImageClipper.height;
                    // The image is scaled to the clipper's height while keeping its aspect ratio;
                    // e.g. a 400x200 texture in a 150-high clipper becomes 300 wide and 150 high.
                    float aspectRatio = ((float)GoodieBagImage.mainTexture.width) / ((float)GoodieBagImage.mainTexture.height);
                    float fittingWidth = fittingHeight * aspectRatio;

                    GoodieBagImage.height = Mathf.CeilToInt(fittingHeight);
                    GoodieBagImage.width = Mathf.CeilToInt(fittingWidth);
                    GoodieBagImage.gameObject.SetActive(true);
                    GoodieBagImageClippingSprite.gameObject.SetActive(true);

                    BackgroundScrollView.momentumAmount = 0;
                }
                else
                {
                    Background.topAnchor.absolute = baseTopAnchor;

                    GoodieBagImage.gameObject.SetActive(false);
                    GoodieBagImageClippingSprite.gameObject.SetActive(false);

                    BackgroundScrollView.momentumAmount = 35;
                }
            }

            SetupClipRegion();

            // The clip region is set now and again six frames later, so the second pass uses the
            // background size as it is after those frames.
            DelayedAction.PerformAfterFrames(6, delegate
             {
                SetupClipRegion();
             });
        }

        private void SetupClipRegion()
        {
            // The clip region covers the whole background, shifted down by half its height so its
            // top edge sits at the panel origin; e.g. a 640x900 background gives (0, -450, 640,
            // 900). Resetting position and offset returns the list to its top.
            ClipPanel.baseClipRegion = new Vector4(0, Background.height / -2f, Background.width, Background.height);
            ClipPanel.transform.localPosition = Vector3.zero;
            ClipPanel.clipOffset = Vector2.zero;
        }

        #endregion

        private void RefreshGoodieBagImage()
        {
            if (IsViewLoaded)
            {
                if (GoodieBagImageSource != null)
                {
                    GoodieBagImage.mainTexture = GoodieBagImageSource;
                }
                else
                {
                    GoodieBagImage.mainTexture = defaultGoodieBagImage;
                }

                if (GoodieBagImage.mainTexture != null)
                {
                    // Width follows the current height and the texture's aspect ratio, truncated;
                    // e.g. height 150 and a 300x200 texture give width 225.
                    GoodieBagImage.width = (int)(GoodieBagImage.height * (((float)GoodieBagImage.mainTexture.width) / ((float)GoodieBagImage.mainTexture.height)));
                }
            }
        }

        private void CheckEmpty()
        {
            Debug.LogInfo("CheckEmpty");

            if (!IsViewLoaded)
            {
                return;
            }

            // An empty bag view is popped three frames later, and only if it is still on top of
            // the nav stack at that point, so a view that has already been popped or covered is
            // left alone. The top-level list only shows the label.
            if (cells.Count == 0)
            {
                NoGoodiesLabel.gameObject.SetActive(true);

                if (!string.IsNullOrEmpty(goodieBagKey) && NavController != null)
                {
                    DelayedAction.PerformAfterFrames(3, delegate
                    {
                        if (NavController.Peek == this)
                        {
                            NavController.Pop();
                        }
                    });
                }
            }
            else
            {
                NoGoodiesLabel.gameObject.SetActive(false);
            }
        }

        #region Data Source

        private void OnBasketChanged(Notification notification)
        {
            Debug.LogInfo("OnBasketChanged");

            // The rebuild is marshalled to the UI thread before it touches any widgets.
            ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("UpdateData", delegate
            {
                UpdateData();
            }));
        }

        private void OnBasketItemStatusChanged(Notification notification)
        {
            Debug.LogInfo("OnBasketItemStatusChanged");

            ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("UpdateData", delegate
            {
                UpdateData();
            }));
        }

        private void UpdateData()
        {
            Debug.LogInfo("UpdateData");

            // Both lists are fetched for this controller's key. If either is null, the current
            // cells are kept unchanged and no reorder or empty check runs.
            List<BasketItem> basketItems = ComRepository.GetBasketCOMInstance().GetBasketItemsList(goodieBagKey);
            List<GoodieBag> goodieBags = ComRepository.GetBasketCOMInstance().GetGoodieBagsList(goodieBagKey);

            if (basketItems == null || goodieBags == null)
            {
                Debug.LogWarning("null items / bags list from BasketCom... returning out.");

                return;
            }

            List<IBasketListable> newCells = new List<IBasketListable>();
            
            // Bags are added before items, but the sort below reorders the combined list anyway.
            foreach (GoodieBag goodieBag in goodieBags)
            {
                newCells.Add(goodieBag);

                Debug.LogDebug("Bag unlock time = " + goodieBag.UnlockTime);
            }

            foreach (BasketItem item in basketItems)
            {
                if(item.Content.ActionType != ActionType.INSTANT_NO_BASKET && item.Status != BasketItemStatus.DELETED)
                {
                    //only add it if it belongs in the basket and hasn't been deleted...
                    newCells.Add(item);
                }

                Debug.LogDebug("Basket item unlock time = " + item.UnlockTime);
            }

            // Sorts by descending UnlockTime, newest first; e.g. times 5, 9, 7 become 9, 7, 5.
            // List.Sort is not stable, so entries with equal times may come out in any order.
            newCells.Sort(delegate(IBasketListable a, IBasketListable b)
            {
                if (a.UnlockTime < b.UnlockTime)
                {
                    return 1;
                }
                else if (a.UnlockTime > b.UnlockTime)
                {
                    return -1;
                }

                return 0;
            });

            Debug.LogDebug("cells.Length = " + cells.Count + ", newCells.Length = " + newCells.Count);

            // Built only for the debug log, listing old and new entries through their ToString
            // output.
            StringBuilder builder = new StringBuilder();

            builder.Append("Old Items = ");

            foreach (IBasketListable basketItem in cells)
            {
                builder.Append("\n" + basketItem);
            }

            builder.Append("\nNewItems = ");

            foreach (IBasketListable basketItem in newCells)
            {
                builder.Append("\n" + basketItem);
            }

            Debug.LogDebug(builder.ToString());

            // The comparer is built from the old and new lists before cells is replaced, and
            // ReorderData runs after the swap, so the list reads the new data while applying
            // changes computed from the difference.
            ObjectListComparer<IBasketListable> comparer = new ObjectListComparer<IBasketListable>(cells, newCells);

            cells = newCells;

            ObjectListComparerResult comparerResult = comparer.GetResult();
            ReorderData(comparerResult);

            CheckEmpty();
        }

        public IBasketListable GetSourceDataAtCellIndex(int cellIndex)
        {
            if (cells == null)
            {
                return null;
            }

            // An index at or past the end gives null rather than throwing.
            if (cellIndex >= cells.Count)
            {
                return null;
            }

            return cells[cellIndex];
        }

        #endregion

        #region Goodie Bag Image

        private void OnGoodieBagImageChanged(Notification notification)
        {
            Debug.LogInfo("OnGoodieBagImageChanged called");

            ElvatorNotification.GoodieBagImageChanged note = (ElvatorNotification.GoodieBagImageChanged)notification;

            if (note.image == null)
            {
                return;
            }

            // Images for other bags are ignored. The note's title is matched against this
            // controller's key.
            if (!note.title.Equals(goodieBagKey))
            {
                return;
            }

            ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("UpdateGoodieBagImage", delegate
            {
                UpdateGoodieBagImage(note.image);
            }));
        }

        private void UpdateGoodieBagImage(Asset image)
        {
            if (image == null)
            {
                return;
            }

            // The previous downloaded texture is destroyed before the new one is made, and unused
            // assets are unloaded a frame later to free its memory.
            DestroyUnityObjects();

            GoodieBagImageSource = AssetConverter.ToTexture2D(image);

            DelayedAction.PerformAfterFrames(1, delegate
             {
                Resources.UnloadUnusedAssets();
             });
            RefreshGoodieBagImage();
        }

        #endregion

        #region Clean Up

        /// <summary>
        /// Only the converted texture is destroyed; defaultGoodieBagImage is left alone.
        /// </summary>
        private void DestroyUnityObjects()
        {
            if (GoodieBagImageSource != null)
            {
                Destroy(GoodieBagImageSource);
                GoodieBagImageSource = null;
            }
        }

        #endregion
    }
}
