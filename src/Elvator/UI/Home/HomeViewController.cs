/*
 * Runs the home screen's horizontal carousel of featured campaigns, with one full-screen-wide cell
 * per campaign, page dots and an auto-roll timer. Campaign command notifications are marshalled to
 * the UI thread and replace the campaign list through UpdateData, which reorders the cells; each
 * cell reads its campaign back through GetCampaignAtCellIndex. While ShouldRollTimerTick is set,
 * Update advances a timer and rolls to the next cell once per period, and cells pause the timer
 * while pressed. An orientation change unloads the view and reloads it a few frames later,
 * restoring whether it was showing. Observers registered in Init are removed in OnDestroy.
 */
#region Using Directives

using Elvator.Core;
using Elvator.Services;
using Elvator.UI.Master;
using Elvator.UI.Shared;
using Elvator.UI.TabMenu;

using TaldeVex.Backend.Com;
using TaldeVex.Domain.Model;


using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using JaldaTor.Control;
using JaldaTor.Helpers;

using MisaTro.Services;

using Elvator.UI.UnityWebView;


using Debug = MisaTro.Services.Debug;

#endregion

namespace Elvator.UI.Home
{

	public class HomeViewController : UIListViewController, INavBarStackable, IUIViewController, IHeaderBar, ITabMenu
	{

        // Used for autorolling the carousel:
        float timer = 0;

        // package of Types used by HomeCellViewController:
        List<Campaign> _campaigns = null;

        // page dots:
        public GameObject pageDotPrefab;
        /// <summary>
        /// One sprite per cell, rebuilt by RefreshPageDots and set to null by ClearPageDots; each
        /// dot's index matches its cell index.
        /// </summary>
        public UISprite[] pageDotSprites;
        /// <summary>
        /// Both dot colors are replaced from the palette in OnAppReskin, which makes inactive dots
        /// fully transparent.
        /// </summary>
        Color _pageDotColorInactive = ElvatorColors.TUNDORA;
        Color _pageDotColorActive = ElvatorColors.CINICOLOR;
        /// <summary>
        /// Queried in ViewDidLoad for screen density and pixel height, which decide the scroll
        /// tuning.
        /// </summary>
        AndroidDisplayInfo displayInfo = new AndroidDisplayInfo();
        // stay on home carausel slider in seconds.
        public float period = 30f;

        public string NavBarTitle
        {
            get
            {
                return string.Empty;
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

        /// <summary>
        /// The panel's horizontal clip offset, truncated to an int, serves as the list's scroll
        /// position.
        /// </summary>
        public override int ScrollOffset
        {
            get
            {
                return (int)ClipPanel.clipOffset.x;
            }
        }

        /// <summary>
        /// Each cell is as wide as the full-screen widget, so one cell fills the view.
        /// </summary>
        public override int CellDiameter
        {
            get
            {
                return ViewDiameter;
            }
        }

        public override int ViewDiameter
        {
            get
            {
                return RootViewHolder.Instance.fullScreenWidget.width;
            }
        }

        /// <summary>
        /// Load and unload distances are two and three cell widths, e.g. 2160 and 3240 on a
        /// 1080-wide screen, with a full cell width between them.
        /// </summary>
        public override int LoadOffset
        {
            get
            {
                return CellDiameter * 2;
            }
        }

        public override int UnloadOffset
        {
            get
            {
                return CellDiameter * 3;
            }
        }

        public override Transform ListRoot
        {
            get
            {
                return ScrollView.transform;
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
                return true;
            }
        }

        public override UIListViewController.ListDirection Direction
        {
            get
            {
                return UIListViewController.ListDirection.HORIZONTAL;
            }
        }

        [UIOutlet("CarouselArea")]
        public UIWidget CarouselArea
        {
            get;
            set;
        }

        [UIOutlet("ClipPanel")]
        public UIPanel ClipPanel
        {
            get;
            set;
        }

        [UIOutlet("ScrollView")]
        public UIScrollView ScrollView
        {
            get;
            set;
        }

        [UIOutlet("PageDotGrid")]
        public UIGrid PageDotGrid
        {
            get;
            set;
        }

        [UIOutlet("PageDotGridBackground")]
        public UISprite PageDotGridBackground
        {
            get;
            set;
        }

        [UIOutlet("HomeBG")]
        public UISprite HomeBG
        {
            get;
            set;
        }

        [UIOutlet("NoDataLabel")]
        public UILabel NoDataLabel {
            get;
            set;
        }

        [UIOutlet("CenterOnChild")]
        public UICenterOnChild CenterOnChild
        {
            get;
            set;
        }

        #region IUIViewController Life Cycle

        /// <summary>
        /// Each AddObserver here has a matching RemoveObserver in OnDestroy.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // We should call this within init to make sure we get any notifications posted before ViewDidLoad is called

            NotificationCenter.AddObserver(OnCampaignCommandReceived, typeof(ElvatorNotification.CampaignCommandReceived));
            NotificationCenter.AddObserver(OnDeviceOrientationChanged, typeof(JalnomexNotification.DeviceOrientationChanged));
            NotificationCenter.AddObserver(OnBasketItemStatusChanged, typeof(ElvatorNotification.BasketItemDataChanged));

        }

        protected override void OnDestroy()
        {

            // -- must call this when we receive OnDestroyed from base
            base.OnDestroy();

            // -- Deregister the observers if the HomeViewController Instance is destroyed
            NotificationCenter.RemoveObserver(OnCampaignCommandReceived, typeof(ElvatorNotification.CampaignCommandReceived));
            NotificationCenter.RemoveObserver(OnDeviceOrientationChanged, typeof(JalnomexNotification.DeviceOrientationChanged));
            NotificationCenter.RemoveObserver(OnBasketItemStatusChanged, typeof(ElvatorNotification.BasketItemDataChanged));

        }

        /// <summary>
        /// Reads whether the view was showing before UnloadView runs, then rebuilds the view in a
        /// coroutine that restores that state.
        /// </summary>
        private void OnDeviceOrientationChanged(Notification notification)
        {

            Debug.LogInfo("HomeViewController.OnDeviceOrientationChanged", Debug.LogTag.Untagged);

            if (!IsViewLoaded)
            {
                return;
            }

            var show = ViewInstafab.View.IsShowing;

            UnloadView();
            Debug.LogDebug("HomeViewController.OnDeviceOrientationChanged: unload complete, show = " + show, Debug.LogTag.Untagged);

            StartCoroutine(OnDeviceOrientationChangedAsync(show));
        }

        protected override void ChangeSize(PanelInfoParameter parameter)
        {
            base.ChangeSize(parameter);

            ForceRefresh();
        }

        /// <summary>
        /// The update is marshalled onto the UI thread, and the loaded-and-showing check is made
        /// there when the action runs, not when the notification arrives.
        /// </summary>
        private void OnBasketItemStatusChanged(MisaTro.Services.Notification notification)
        {
            ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("UpdateGoodiesBadge", () =>
            {

                if (IsViewLoaded && ViewInstafab.View.IsShowing)
                {
                    UpdateUnreadCount(ComRepository.GetBasketCOMInstance().GetUnreadCount());
                }

            }));
        }

        /// <summary>
        /// Waits two frames, calls LoadView, waits two more frames, then shows or hides the view to
        /// match its state before unloading.
        /// </summary>
        IEnumerator OnDeviceOrientationChangedAsync(bool show)
        {
            Debug.LogInfo(this, "OnDeviceOrientationChangedAsync: show = " + show);

            yield return null;
            yield return null;

            LoadView();

            yield return null;
            yield return null;

            if (show)
            {
                ShowView();
            }
            else
            {
                HideView();
            }
        }

        /// <summary>
        /// Loads the campaign data first. Then, on screens with density above 1.5 and under 1200
        /// pixels high, it tunes scrolling. Example: density 2 gives momentum 60*2 = 120 (clamped
        /// to 55..120) and spring strength 6*(1/2) = 3 (clamped to 2.5..6).
        /// </summary>
        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            UpdateData();

			displayInfo.GetInfo ();

			float devicedensitity = displayInfo.Density;
			if(devicedensitity > 1.5 && displayInfo.HeightPixels < 1200)
			{

				float autoscrollfix = 60 * devicedensitity;
				autoscrollfix = Mathf.Clamp (autoscrollfix, 55, 120);

				float autobackfix 	= 6 * (1 / devicedensitity);
				autobackfix 		= Mathf.Clamp (autobackfix, 2.5f, 6);

				//move all together soo starup mouse/finger move has smooth animation cam with finger.

				ScrollView.momentumAmount = autoscrollfix;
				// The scroll view's game object must carry a UICenterOnChild for this assignment.
				UICenterOnChild tmp		  = ScrollView.gameObject.GetComponent<UICenterOnChild> ();
				tmp.springStrength		  = autobackfix;	
			}
			UnityEngine.Debug.Log ("@@@@@ ScrollView.momentumAmount " + ScrollView.momentumAmount);
		}

		/// <summary>
		/// Page dots and campaign data are cleared before the base unload.
		/// </summary>
		protected override void ViewDidUnload()
        {
            ClearPageDots();
            ClearData();

            base.ViewDidUnload();
        }

        /// <summary>
        /// Each show restarts the roll count from zero, rebuilds the dots for the current cell
        /// count and refreshes the unread count.
        /// </summary>
        protected override void ViewDidShow()
        {
            base.ViewDidShow();

            // restart auto-center timer
            ResetRollTimer();
            ShouldRollTimerTick = true;

            RefreshPageDots();

            UpdateUnreadCount(ComRepository.GetBasketCOMInstance().GetUnreadCount());
        }

        protected override void ViewDidHide()
        {

            base.ViewDidHide();

            // stop auto-centering quickly!
            ShouldRollTimerTick = false;

		   
        }
        #endregion

        #region App Reskin

        /// <summary>
        /// Inactive dots become transparent, so only the active dot in key hue shows, over a
        /// background darkened from the navigation background by 0.1.
        /// </summary>
        protected override void OnAppReskin(UIPalette basePalette)
        {
            ElvatorPalette palette = (ElvatorPalette)basePalette;

            HomeBG.color = palette.deepBackground;

            // page dots:
            _pageDotColorInactive = new Color(0, 0, 0, 0);
            PageDotGridBackground.color = palette.GetDarker(palette.navigationBackground, 0.1f);
            _pageDotColorActive = palette.keyHue;
            // Reapplies the new colors to the existing dots at once.
            SetPageDotSpriteColors(CurrentCenterCellIndex);
        }
        #endregion

        #region Screen Resizing

        protected override void OnScreenResize()
        {
            // NOTE: the rest of the resizing code is actually in HomeCellViewController

            //force a reposition here because it takes an extra few frames for the cells to reposition to the correct place:
                PageDotGrid.Reposition();


            base.OnScreenResize();
        }

        #endregion

        #region auto-rolling

        public bool ShouldRollTimerTick { get; set; }

        /// <summary>
        /// Accumulates frame time and rolls once per period. With period 30, the carousel advances
        /// after every 30 seconds of ticking, and ResetRollTimer starts that count over.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            if (!IsViewLoaded)
                return;

            if (!ShouldRollTimerTick)
            {
                return;
            }

            timer += Time.deltaTime;
            if (timer >= period)
            {
                timer = 0;
                Roll();
            }
        }

        public void ResetRollTimer()
        {
            timer = 0;
        }

        /// <summary>
        /// Moves one cell forward with animation; from the last cell it returns to the first cell
        /// without animation.
        /// </summary>
        void Roll()
        {
            if (!IsViewLoaded)
            {
                return;
            }

            if (!ViewInstafab.View.IsShowing)
            {
                return;
            }

            if (CurrentCenterCellIndex < CellViewControllers.Count - 1)
            {
                CenterOnCell(CurrentCenterCellIndex + 1, true);
            }
            else
            {
                CenterOnCell(0, false);
            }

            

        }
        #endregion

        #region Data Handling

        /// <summary>
        /// UpdateData is run through the marshaller so that it executes on the UI thread.
        /// </summary>
        void OnCampaignCommandReceived(MisaTro.Services.Notification notification)
        {
            UnityEngine.Debug.Log(" HomeViewController: OnCampaignCommandReceived ");
            ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction("UpdateData", () =>
            {
                UpdateData();
            }));
        }

        /// <summary>
        /// Fetches the featured campaigns and compares them with the previous list. It then stores
        /// the new list and hands the comparison to ReorderData. A null or empty list throws
        /// InvalidOperationException.
        /// </summary>
        void UpdateData()
        {
            UnityEngine.Debug.Log(" HomeViewController: UpdateData ");

            var campaignsList = ComRepository.GetCampaignCOMInstance().GetFeaturedCampaigns();

            if (campaignsList == null || campaignsList.Count < 1)
            {
                // We should never get here because campaignsList should contain a default campaign if the real one isn't available.
                throw new InvalidOperationException("Campaigns list is empty! Logic fail.");
            }

            // Built before the assignment below, while _campaigns still holds the previous list;
            // on the first call that previous list is null.
            var comparer = new ObjectListComparer<Campaign>(_campaigns, campaignsList);
            _campaigns = campaignsList;
            ReorderData(comparer.GetResult());

            // Page dots and the no-data label are touched only once the view exists.
            if (IsViewLoaded)
            {
                RefreshPageDots();


                if (_campaigns.Count <= 0)
                {
                    NoDataLabel.gameObject.SetActive(true);
                } else
                {
                    NoDataLabel.gameObject.SetActive(false);
                }
           }

        }

        public void UpdateUnreadCount(int unreadCount)
        {
        }

        /// <summary>
        /// Returns null before any data arrives, or for an index past the end of the list.
        /// </summary>
        public Campaign GetCampaignAtCellIndex(int cellIndex)
        {
            if (_campaigns == null)
            {
                return null;
            }

            if (cellIndex >= _campaigns.Count)
            {
                return null;
            }

            return _campaigns[cellIndex];
        }

        void ClearData()
        {
            _campaigns.Clear();
        }
        #endregion

        #region Page Dots
        /// <summary>
        /// Zero until the first UpdateData, then the campaign count.
        /// </summary>
        public override int ListLength
        {
            get
            {
                if (_campaigns == null)
                    return 0;

                return _campaigns.Count;
            }
        }

        /// <summary>
        /// Rebuilds one dot per cell controller and splits the screen width, scaled by the content
        /// panel's height multiplier, evenly among them. Example: width 1080, multiplier 1 and 4
        /// cells give 270 per dot.
        /// </summary>
        void RefreshPageDots()
        {
            ClearPageDots();

            //create new breadcrumbs:
            int dotCount = CellViewControllers.Count;
            pageDotSprites = new UISprite[dotCount];
            PageDotGrid.cellWidth = Screen.width * UIContentPanelController.Instance.CurrentContentPanelInfo.AbsoluteHeightMult / dotCount;
            for (int i = 0; i < dotCount; ++i)
            {
                GameObject copy = (GameObject)Instantiate(pageDotPrefab);
                // Parented under the grid with unit scale so the grid lays it out at its own size.
                copy.transform.parent = PageDotGrid.transform;
                copy.transform.localScale = UnityEngine.Vector3.one;

                pageDotSprites[i] = copy.GetComponent<UISprite>();
                pageDotSprites[i].SetRect(0, 0, PageDotGrid.cellWidth, PageDotGrid.cellHeight);
            }

            SetPageDotSpriteColors(CurrentCenterCellIndex);

            // The grid repositions one frame later, and skips this if the view was unloaded in
            // between.
            DelayedAction.PerformAfterFrames(1, () =>
            {
                if (!IsViewLoaded)
                    return;

                PageDotGrid.Reposition();
            });
        }

        /// <summary>
        /// Destroys the dot objects, skipping entries that are already destroyed, then drops the
        /// array so later color updates return early.
        /// </summary>
        void ClearPageDots()
        {
            if (pageDotSprites == null)
                return;

            foreach (var s in pageDotSprites)
            {
                if (s == null)
                    continue;

                Destroy(s.gameObject);
            }

            pageDotSprites = null;
        }

        /// <summary>
        /// An index outside the dot range leaves the dot colors unchanged.
        /// </summary>
        protected override void OnCurrentCenterCellIndexChanged(int oldIndex, int newIndex)
        {
            base.OnCurrentCenterCellIndexChanged(oldIndex, newIndex);

            if (pageDotSprites == null)
            {
                Debug.LogWarning("SetCurrentFeatureIndex: breadcrumbSprites is null, logic fail", Debug.LogTag.Untagged);
                return;
            }

            if (newIndex >= pageDotSprites.Length || newIndex < 0)
            {
                return;
            }

            SetPageDotSpriteColors(newIndex);

        }

        /// <summary>
        /// Paints every dot inactive, then the dot at activeIndex active; an index past the end
        /// leaves all colors unchanged.
        /// </summary>
        void SetPageDotSpriteColors(int activeIndex)
        {
            if (pageDotSprites == null)
            {
                return;
            }


            if (activeIndex >= pageDotSprites.Length)
            {
                return;
            }

            for (int i = 0; i < pageDotSprites.Length; i++)
            {
                pageDotSprites[i].color = _pageDotColorInactive;
            }

            pageDotSprites[activeIndex].color = _pageDotColorActive;
        }

        #endregion


    }

}
