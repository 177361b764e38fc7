/*
 * A cell of a goodies list whose data is built from the parent list's source item at the cell's
 * index. Tapping a closed cell opens a basket item's content detail or pushes the bag's own list,
 * found in the controller library by key; tapping an open cell only closes it. Swipes slide the
 * inner container to reveal or hide the delete button, and SnapOpen first closes the list's
 * previously open cell. Delete closes the cell and asks the basket service to delete the item. A
 * basket data change redraws the cell on the UI thread.
 */
using UnityEngine;

using JaldaTor.Control;
using MisaTro.Services;
using TaldeVex.Backend.Com;
using TaldeVex.Domain.Model;
using Elvator.Services;
using Elvator.UI.Master;

namespace Elvator.UI.Goodies
{
    /// <summary>
    /// A goodies list cell. A tap opens the item's content detail (or the bag's own goodies list);
    /// a left swipe slides the cell open on its delete button, a right swipe or SnapClose shuts it.
    /// </summary>
    public class GoodiesCellViewController : UIListCellViewController
    {
        /// <summary>
        /// Local x of the slide container when open; a negative value moves it left to reveal the
        /// delete button. When closed it is 0.
        /// </summary>
        public float openOffset = -200f;

        #region Outlets
        [UIOutlet("SlideContainer")]
        public UIWidget SlideContainer { get; set; }
        [UIOutlet("TitleLabel")]
        public UILabel TitleLabel { get; set; }
        [UIOutlet("AvailabilityLabel")]
        public UILabel AvailabilityLabel { get; set; }
        [UIOutlet("SubItemCountLabel")]
        public UILabel SubItemCountLabel { get; set; }
        [UIOutlet("Icon")]
        public UITexture Icon { get; set; }
        [UIOutlet("DeleteButton")]
        public UIButton DeleteButton { get; set; }
        #endregion

        /// <summary>
        /// Set by SnapOpen and cleared by SnapClose.
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        /// The cast throws if the parent is not a GoodiesViewController.
        /// </summary>
        GoodiesViewController ParentList { get { return (GoodiesViewController)Parent; } }

        #region Actions
        [UIAction("OnCellPressed")]
        public void OnCellPressed()
        {
            // A tap on an open cell only closes it.
            if (IsOpen) { SnapClose(); return; }
            IGoodiesCellData data = Data as IGoodiesCellData;
            if (data == null) return;

            BasketItem item = data.Item as BasketItem;
            if (item != null)
            {
                UIMasterController.Instance.GoToContentDetailScreen(item.BasketItemId);
                return;
            }

            GoodiesViewController bag;
            // A non-basket entry opens the goodies list registered under its key, unless that is
            // the list the cell is already in.
            if (UIControllerLibrary.Instance.GoodiesControllers.TryGetValue(data.Item.Key, out bag) && bag != Parent)
                ParentList.NavController.Push(bag);
        }

        [UIAction("OnSwipe")]
        public void OnSwipe(UIInputSwipe.Swipe.Direction direction)
        {
            // Only basket items can be swiped open for deletion; a right swipe closes any cell.
            if (direction == UIInputSwipe.Swipe.Direction.LEFT && ((IGoodiesCellData)Data).Item is BasketItem) SnapOpen();
            else if (direction == UIInputSwipe.Swipe.Direction.RIGHT) SnapClose();
        }

        [UIAction("DeletePressed")]
        public void DeletePressed()
        {
            // The item is taken before closing, and a cell without data deletes nothing.
            BasketItem item = Data != null ? ((IGoodiesCellData)Data).Item as BasketItem : null;
            SnapClose();
            if (item != null) ComRepository.GetBasketCOMInstance().DeleteBasketItem(item.BasketItemId);
        }
        #endregion

        void SnapOpen()
        {
            // Closing the previously open cell first keeps at most one cell open through this
            // path.
            if (ParentList.OpenCell != null && ParentList.OpenCell != this) ParentList.OpenCell.SnapClose();
            IsOpen = true;
            ParentList.OpenCell = this;
            SetSlide(openOffset);
        }

        public void SnapClose()
        {
            IsOpen = false;
            // Clears the list's open cell only when this cell has a parent and is the one
            // recorded.
            if (Parent != null && ParentList.OpenCell == this) ParentList.OpenCell = null;
            SetSlide(0f);
        }

        void SetSlide(float x)
        {
            // Before the view loads, only IsOpen changes and nothing is moved.
            if (!IsViewLoaded || SlideContainer == null) return;
            Vector3 p = SlideContainer.transform.localPosition;
            SlideContainer.transform.localPosition = new Vector3(x, p.y, p.z);
            // The delete button is shown only while the cell is open.
            DeleteButton.gameObject.SetActive(IsOpen);
        }

        #region Cell Management
        public override void Init()
        {
            base.Init();
            // Paired with the removal in OnDestroy so destroyed cells get no more change
            // notifications.
            NotificationCenter.AddObserver(OnBasketItemDataChanged, typeof(ElvatorNotification.BasketItemDataChanged));
        }

        protected override void OnDestroy()
        {
            NotificationCenter.RemoveObserver(OnBasketItemDataChanged, typeof(ElvatorNotification.BasketItemDataChanged));
            base.OnDestroy();
        }

        // the list keeps an item whose data changed (e.g. read) in its cell: the cell shows it anew
        void OnBasketItemDataChanged(Notification notification)
        {
            // OnDataChanged runs on the UI thread through the marshaller, whichever thread posted
            // the change.
            ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("RefreshCell", OnDataChanged));
        }

        protected override UIListCellData CreateCellData()
        {
            // Index is the cell's position in the parent list, which supplies the source item.
            return new GoodiesCellData(ParentList.GetSourceDataAtCellIndex(Index));
        }

        public override bool UnloadDataOnUnrequire { get { return true; } }

        protected override void RefreshView()
        {
            IGoodiesCellData data = Data as IGoodiesCellData;
            if (data == null) { ClearView(); return; }
            TitleLabel.text = data.Title;
            AvailabilityLabel.text = data.Availability;
            // A count of 0 shows an empty label rather than 0.
            SubItemCountLabel.text = data.SubItemCount > 0 ? data.SubItemCount.ToString() : string.Empty;
            Icon.mainTexture = data.Icon;
        }

        protected override void ClearView()
        {
            if (!IsViewLoaded) return;
            // Clearing also closes an open slide.
            SnapClose();
            TitleLabel.text = string.Empty;
            AvailabilityLabel.text = string.Empty;
            SubItemCountLabel.text = string.Empty;
            Icon.mainTexture = null;
        }

        protected override void MoveView()
        {
            PlaceView();
        }

        public override void CenterOn(bool animated)
        {
            // SpringPanel moves the clip panel to the negated cell position. A strength of 8
            // animates the move; a strength of 1000 makes it land almost at once.
            SpringPanel.Begin(ParentList.ClipPanel.gameObject, -GetCalculatedViewPosition(), animated ? 8f : 1000f);
        }

        protected override void SendAnalyticsEvent()
        {
        }
        #endregion
    }
}
