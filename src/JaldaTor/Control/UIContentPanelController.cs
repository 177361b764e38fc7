/*
 * Stacks a status bar, a header bar and a tab menu at the top of the NGUI root's active height,
 * and publishes the remaining content region through a static event. Setters and show methods only
 * raise a dirty flag. Update, or a change in screen size, turns that flag into a layout pass now
 * and further passes after 2, 3, 5 and 15 frames. Each pass refreshes the pixel multipliers,
 * resets and refills the region sizes, positions the header and tab layers, and then raises the
 * event with CurrentContentPanelInfo. Init is allowed once and must run before Instance is read.
 */
using System;
using System.Linq;
using UnityEngine;
using MisaTro.Services;

namespace JaldaTor.Control
{
	public class UIContentPanelController : UIController
	{
		public delegate void ContentDimensionChanged();

        public delegate void OnContentPannelChangeSizeHandler(PanelInfoParameter parameter);
        /// <summary>
        /// Held statically so handlers can subscribe before the single instance has been
        /// initialised; the add and remove accessors only forward to this field.
        /// </summary>
        private static OnContentPannelChangeSizeHandler _onContentPannelChangeSize;

        public static event OnContentPannelChangeSizeHandler OnContentPannelChangeSize
        {
            add	{ _onContentPannelChangeSize += value; }
            remove { _onContentPannelChangeSize -= value; }
        }

	    private UIIPositionContentElement _headerBar = null;
        private UIIPositionContentElement _tabMenu = null;

		private float _absoluteHeightMult = 1f;
		private float _statusBarHeight = 40f;
	    private float minDimensionY = 960f;
	    private float maxDimensionY = 1200f;

	    /// <summary>
	    /// The total virtual height the bars and content must fit into; each UpdateDimension
	    /// overwrites it with nguiRoot.activeHeight.
	    /// </summary>
	    private float contentDimensionY = 960f;
	    private float screenRatio = 0.56f;

        private PanelInfoParameter _currentContentPanelInfo = new PanelInfoParameter();
		public PanelInfoParameter CurrentContentPanelInfo
		{
			get { return _currentContentPanelInfo; }
			protected set { _currentContentPanelInfo = value; }
		}

		public static UIContentPanelController Instance
		{
			get
			{
				if(_instance == null)
				{
					throw new InvalidOperationException("Cannot fetch instance, it has not had a chance to init.");
				}
				return _instance;
			}
		}

        /// <summary>
        /// A second Init throws, so only one controller can be initialised. nguiRoot must be
        /// assigned beforehand because the multipliers and the min/max heights are read from it.
        /// </summary>
        public override void Init()
		{
            UnityEngine.Debug.Log("ContentPanel Init ");
			if(_instance != null)
			{
				throw new InvalidOperationException("More than one instance present. Not permitted.");
			}
			ComputeAbsoluteHeightMult();
			_instance = this;

	        minDimensionY = nguiRoot.minimumHeight;
	        maxDimensionY = nguiRoot.maximumHeight;
	        contentDimensionY = minDimensionY;

            // Starts the status bar as visible, which flags a layout pass for the first Update.
            ShowStatusBar(true);
        }

	    void Start()
	    {
	        // Lays out once at start without waiting for the dirty flag.
	        UpdateDimension();
	    }

		protected override void OnDestroy()
		{
		}

        /// <summary>
        /// Sets the status bar visibility and height independently from the header bar visibility.
        /// </summary>
        /// <param name="visible">If set to <c>true</c> is visible.</param>
        public void SetStatusBar(bool visible, float dimension)
        {
			// Unlike ShowStatusBar, this flags a pass even when nothing changed. dimension is in
			// virtual units and is scaled by AbsoluteHeightMult during layout.
			needToChangeDimension = true;
			_statusBarVisible = visible;
			_statusBarHeight = dimension;
        }

        public void SetHeaderBar(UIIPositionContentElement element)
        {
            _headerBar = element;

            // element must be non-null. Registering the change action lets the element flag a pass
            // whenever its own height changes.
            _headerBar.SetupForContentPanel();
            // Register layout dimension change event.
			_headerBar.SetChangeAction(ElementContentDimensionChanged);
            needToChangeDimension = true;
        }

        public UIIPositionContentElement GetHeaderBar()
        {
            return _headerBar;
        }

        public void SetTabMenu(UIIPositionContentElement element)
        {
            _tabMenu = element;

            _tabMenu.SetupForContentPanel();
            _tabMenu.SetChangeAction(ElementContentDimensionChanged);
            needToChangeDimension = true;
        }

        public void SetNavigationTitle(string title)
        {
        }

        public void ShowHeaderBar(bool value)
        {
            // Returns early when the state is unchanged or no header has been set, so no needless
            // pass is flagged.
            if(_headerBar == null || _headerBar.IsVisible == value)
            {
                return;
            }

            if(_headerBar.IsVisible != value){
                needToChangeDimension = true;
            }
            _headerBar.IsVisible = value;
        }

        public void ShowStatusBar(bool value)
        {
            if(_statusBarVisible != value)
            {
                needToChangeDimension = true;
            }
            _statusBarVisible = value;
        }

        public void ShowTabMenu(bool value)
        {
            if(_tabMenu == null || _tabMenu.IsVisible == value)
            {
                return;
            }

            if(_tabMenu.IsVisible != value){
                needToChangeDimension = true;
            }
            _tabMenu.IsVisible = value;
        }

        public void ElementContentDimensionChanged()
        {
            needToChangeDimension= true;
        }

	    void ComputeAbsoluteHeightMult()
	    {
	        // AbsoluteHeightMult converts screen pixels to virtual units for the current screen
	        // height; ScreenConversionMult is the inverse taken from the root's cached adjustment.
	        _currentContentPanelInfo.AbsoluteHeightMult = nguiRoot.GetPixelSizeAdjustment(Screen.height);
	        _currentContentPanelInfo.ScreenConversionMult = 1.0f / nguiRoot.pixelSizeAdjustment;
	    }

	    void ComputeContentPannelDimension()
	    {
            float posx = 0f;
            float posy = 0f;
            float contentHeight = contentDimensionY;

            ComputeAbsoluteHeightMult();

            _currentContentPanelInfo.ScreenWidth = Screen.width * _currentContentPanelInfo.AbsoluteHeightMult;
            _currentContentPanelInfo.ScreenHeight = Screen.height * _currentContentPanelInfo.AbsoluteHeightMult;

            // Resetting first means a hidden or missing bar contributes zero height below.
            _currentContentPanelInfo.statusBarRegion.Reset();
            _currentContentPanelInfo.headerBarRegion.Reset();
            _currentContentPanelInfo.tabBarRegion.Reset();
            

            // The status bar region is reserved only on platforms other than Android.
            if (_statusBarVisible && Application.platform != RuntimePlatform.Android)
            {
                bool conditionStatusBar = true;

                if (conditionStatusBar)
                {
                    _currentContentPanelInfo.statusBarRegion.Height = _statusBarHeight * _currentContentPanelInfo.AbsoluteHeightMult;
                    _currentContentPanelInfo.statusBarRegion.Width = _currentContentPanelInfo.ScreenWidth;
                }
            }

            // Compute Region for Tab Menu
            if(_tabMenu != null && _tabMenu.IsVisible)
            {
                // The element's ContentHeight is used as is, without the AbsoluteHeightMult
                // scaling applied to the status bar.
                _currentContentPanelInfo.tabBarRegion.Height = _tabMenu.ContentHeight;
                _currentContentPanelInfo.tabBarRegion.Width = _currentContentPanelInfo.ScreenWidth;
        
            }


            // Compute Region for Header Bar
			if(_headerBar != null && _headerBar.IsVisible)
            {
                _currentContentPanelInfo.headerBarRegion.Height = _headerBar.ContentHeight;
                _currentContentPanelInfo.headerBarRegion.Width = _currentContentPanelInfo.ScreenWidth;
            }




			// posy moves downward from 0. The tab bar reduces contentHeight but not posy.
			posy -= _currentContentPanelInfo.statusBarRegion.Height;

			contentHeight -= _currentContentPanelInfo.statusBarRegion.Height;

			_currentContentPanelInfo.headerBarRegion.PosY = posy;
			posy -= _currentContentPanelInfo.headerBarRegion.Height;

			contentHeight -= _currentContentPanelInfo.headerBarRegion.Height;
            contentHeight -= _currentContentPanelInfo.tabBarRegion.Height;


	        // Example: a 960 height with a 40 status bar, 100 header and 80 tab bar gives posy
	        // -140, contentHeight 740, centerOffset 110 and panelPosY -30.
	        float centerOffset = (contentDimensionY - contentHeight)*.5f;
	        float panelPosY = posy + centerOffset;


            // Set content panel rect
			_currentContentPanelInfo.panelRegion.Setup(posx, panelPosY, _currentContentPanelInfo.ScreenWidth, contentHeight);


            // Layout header bar panel
            if (_headerBar != null)
            {
				// The header layer spans the full virtual height starting at its region's top.
				_headerBar.SetLayerRect(0, _currentContentPanelInfo.headerBarRegion.PosY, _currentContentPanelInfo.ScreenWidth, this.contentDimensionY);
            }

            // Layout tab menu
            if (_tabMenu != null)
            {
                // The tab layer spans the full height from 0, while its content rect is only the
                // tab bar height.
                _tabMenu.SetLayerRect(0, 0, _currentContentPanelInfo.ScreenWidth, this.contentDimensionY);
                _tabMenu.SetContentRect(0, 0, _currentContentPanelInfo.ScreenWidth, _currentContentPanelInfo.tabBarRegion.Height);
            }
        }

        private void RaiseContentPannelChangeSize()
        {

            // The check handles the case where nobody has subscribed.
            if (_onContentPannelChangeSize != null)
            {
				_onContentPannelChangeSize(CurrentContentPanelInfo);
            }
        }

        #region Dimension Updates


	    private void UpdateDimension()
	    {
	        // activeHeight is re-read on every pass before layout, and subscribers are notified
	        // afterwards.
	        contentDimensionY = nguiRoot.activeHeight;
	        screenRatio = (float)Screen.width/Screen.height;
	        ComputeContentPannelDimension();
	        RaiseContentPannelChangeSize();
	    }

	    private int lastScreenWidth;
	    private int lastScreenHeight;

        public	void Update()
		{
		    // Screen size is polled each frame. The first frame always differs from the zero
		    // defaults and flags a pass.
		    if (Screen.width != lastScreenWidth || Screen.height != lastScreenHeight)
		    {
		        lastScreenWidth = Screen.width;
		        lastScreenHeight = Screen.height;
                needToChangeDimension = true;
		    }

		    if (needToChangeDimension)
		    {
                UpdateDimension();
                // The delayed passes re-read activeHeight, screen size and element heights after
                // those frames. The flag is cleared now, so a change in between schedules another
                // full set.
                DelayedAction.PerformAfterFrames(2,() => { UpdateDimension(); });
                DelayedAction.PerformAfterFrames(3,() => { UpdateDimension(); });
                DelayedAction.PerformAfterFrames(5,() => { UpdateDimension(); });
                DelayedAction.PerformAfterFrames(15,() => { UpdateDimension(); });
                needToChangeDimension = false;
		    }
		}

        bool needToChangeDimension = false;
        bool _statusBarVisible = false;

        public UIRoot nguiRoot;
        private static UIContentPanelController _instance;

        #endregion

	}

}
