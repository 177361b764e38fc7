/*
 * Drives one page of the home carousel: it shows a featured campaign's title and image, keeps its
 * size matched to the parent HomeViewController's carousel area, and turns a tap into the
 * campaign's call to action. The parent supplies the campaign through GetCampaignAtCellIndex when
 * CreateCellData runs. RefreshView or ClearView then push that data, or the inspector defaults,
 * into the title and image outlets. ViewDidShow wires the event relay and drag scroll view to the
 * parent, reskins and schedules a resize, and OnScreenResize defers the actual anchoring by one
 * frame. Pressing the cell pauses the parent's auto-roll timer and releasing it resumes the timer.
 */
#region Using Directives

using UnityEngine;

using JaldaTor.Control;
using JaldaTor.Helpers;


using MisaTro.Services;


using System;

using TaldeVex.Backend.Com;
using TaldeVex.Domain.Model;


using TaldeVex.Core.Controller;

using Elvator.UI.Loader;
using Elvator.UI.Master;
using Elvator.UI.Shared;
using Elvator.UI.TabMenu;
using Elvator.Core;

using Debug = MisaTro.Services.Debug;

#endregion

namespace Elvator.UI.Home
{
    public class HomeCellViewController : UIListCellViewController, IOverlay
    {
        #region Variables

        /// <summary>
        /// Camera permission wrapper created in Init and destroyed in OnDestroy, so its lifetime
        /// matches this controller's.
        /// </summary>
        ARPermissionScriptableObject ARPermissionCamera;

        /// <summary>
        /// Texture restored by ClearView when the cell has no data; RefreshView keeps the previous
        /// texture if the data carries no image.
        /// </summary>
        public Texture2D defaultFeatureImage;

        /// <summary>
        /// Title restored by ClearView when the cell has no data.
        /// </summary>
        public string defaultFeatureTitle = string.Empty;

        #endregion

        #region UI Outlets / Actions

        #region Outlets
        /// <summary>
        /// Widget that Resize anchors top and bottom to the parent's CarouselArea and stretches to
        /// that area's width.
        /// </summary>
        [UIOutlet("CellContainer")]
        public UIWidget CellContainer
        {
            get;
            set;
        }

        [UIOutlet("FeatureTitle")]
        public UILabel FeatureTitle
        {
            get;
            set;
        }

        [UIOutlet("FeatureImage")]
        public UITexture FeatureImage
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

        /// <summary>
        /// Receives the parent's ScrollView in ViewDidShow, so dragging on the cell scrolls the
        /// whole carousel.
        /// </summary>
        [UIOutlet("BackgroundDrag")]
        public UIDragScrollView BackgroundDrag
        {
            get;
            set;
        }

        [UIOutlet("BackgroundButton")]
        public UIButton BackgroundButton
        {
            get;
            set;
        }

        /// <summary>
        /// Its target is set to this cell's game object in ViewDidShow, so forwarded NGUI events
        /// such as presses reach OnPress.
        /// </summary>
        [UIOutlet("EventRelay")]
        public UIForwardEvents EventRelay
        {
            get;
            set;
        }

        /// <summary>
        /// Tinted in OnAppReskin with the palette's shallow background at 0.9 alpha.
        /// </summary>
        [UIOutlet("TextBG")]
        public UISprite TextBG {
            get;
            set;
        }

        #endregion

        #region Actions
        /// <summary>
        /// Resolves the campaign by the id held in this cell's data, records an analytics page and
        /// then runs the action chosen by FeatureCallToAction. It returns quietly without data or a
        /// parent, and with a warning when the campaigns controller no longer knows the id.
        /// </summary>
        [UIAction("OnCellPressed")]
        public void OnCellPressed()
        {
            if (Data == null)
            {
                return;
            }

            if (Parent == null)
            {
                return;
            }

            // Direct casts: they assume the cell holds HomeCellData and sits in the home carousel,
            // and any other type throws InvalidCastException.
            HomeCellData cellData = (HomeCellData)Data;
            HomeViewController vc = (HomeViewController)Parent;

            Campaign campaign = ControllerRepository.GetCampaignsControllerInstance().GetCampaignById(cellData.CampaignId);
            if (campaign == null)
            {
                Debug.LogWarning("Campaign is null. Call to action not possible.", Debug.LogTag.Untagged);
                return;
            }

            // The page path is built as FeatureItem/promo title/article id/action name, e.g.
            // FeatureItem/Summer/42/SCAN, and it is sent before the HTML checks, so taps stopped
            // by those checks are still counted.
            ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("FeatureItem/" + campaign.PromoTitle + "/" + campaign.ArticleId + "/" + campaign.FeatureCallToAction.ToString());

            #region Start HTML GAME
            UnityEngine.Debug.Log("HomeCellViewController pressed: ");
            // An HTML game campaign needs its assets downloaded and a supported client version;
            // either failure shows its own popup and returns before any call to action runs.
            if (campaign.CampaignType.Equals(CampaignType.HTML_GAME)) {
                if (ControllerRepository.GetCampaignsControllerInstance ().AssetsNotDownloadedForHTMLCampaign (campaign)) {
					UIMasterController.Instance.ShowPopupHTMLCampaingNotCorrectContent();
					return;
				} else {
					if (ControllerRepository.GetCampaignsControllerInstance ().CheckClientVersionForHTMLGAME (campaign) == false) {		
						UIMasterController.Instance.ShowPopupHTMLCampaingNotCorrectClient ();
						return;
					}
				}
			}
			#endregion
            // NONE does nothing beyond the analytics already sent above.
            switch (campaign.FeatureCallToAction)
            {
                case CallToActionType.NONE:
                    break;
                // Switches the tab menu to its scan section.
                case CallToActionType.SCAN:
                    ((TabMenuController)UIControllerLibrary.Instance.TabMenu.Controller).GoToSection(TabMenuController.ButtonsName.Scan);
                    break;
                case CallToActionType.SCREEN:
                    // Pushes the cinemode controller onto the parent's navigation stack.
                    vc.NavController.Push((INavBarStackable)UIControllerLibrary.Instance.Cinemode.Controller);
                    break;
                case CallToActionType.ADD_TO_CAL:
                    // If a reminder id is already stored for this campaign, only an informational
                    // popup appears; otherwise the user must confirm before the reminder is set.
                    string identifier = string.Empty;
                    if (ComRepository.GetCampaignCOMInstance().TryGetReminderIdForCampaign(campaign.CampaignId, out identifier))
                    {
                        UIMasterController.Instance.ShowPopup("#ContentDetail_AlreadyReminderTitle", "#ContentDetail_AlreadyReminderBody", null, "#ContentDetail_ConfirmButton");
                    }
                    else
                    {
                        UIMasterController.Instance.ShowPopup(campaign.FeatureCalendarTitle, "#PopupConfirmToAddToCalendar", () =>
                        {
                            // Runs when the confirm button is pressed. Analytics records the
                            // attempt and then success or error, and an exception is logged and
                            // counted as an error instead of leaving the popup callback.
                            try
                            {
                                ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("FeatureCalendarReminder/" + campaign.PromoTitle + "/" + campaign.ArticleId);
                                if (ComRepository.GetCampaignCOMInstance().SetReminderForCampaign(campaign.CampaignId))
                                {
                                    ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("FeatureCalendarSuccess/" + campaign.PromoTitle + "/" + campaign.ArticleId);
                                }
                                else
                                {
                                    ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("FeatureCalendarError/" + campaign.PromoTitle + "/" + campaign.ArticleId);
                                }
                            }
                            catch (Exception e)
                            {
                                ComRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage("FeatureCalendarError/" + campaign.PromoTitle + "/" + campaign.ArticleId);
                                Debug.LogError("Failed with exception = " + e, Debug.LogTag.Untagged);
                            }
                        }
                        , "#PopupGenericOkButton", null, "#PopupGenericCancelButton");
                    }
                    break;
                case CallToActionType.TRIGGER:
                    UnityEngine.Debug.Log("HomeCellViewController: TRIGGER");
                    // Raises a FEATURE trigger whose cue id is the campaign id as text, stamped
                    // with local time.
                    TriggerEvent triggerEventHome = new TriggerEvent();
                    // Concatenating with an empty string converts the id to its string form, e.g.
                    // 17 becomes "17".
                    triggerEventHome.TriggerCueId = string.Empty + campaign.CampaignId;
                    triggerEventHome.TriggerType = TriggerType.FEATURE;
                    triggerEventHome.TriggerTimeStamp = System.DateTime.Now;
                    ControllerRepository.GetTriggerServicesControllerInstance().EventTriggered(triggerEventHome);
                    break;
            }
            
        }
        
        /// <summary>
        /// Takes a stackable controller argument but ignores it, and switches the master controller
        /// to the scan section.
        /// </summary>
        void ScanCallBack(INavBarStackable stackableNull)
        {
            UIMasterController.Instance.GoToSection(TabMenuController.ButtonsName.Scan);
        }
        
        #endregion

        #endregion

        #region UIBaseController Life Cycle Management

        public override void Init()
        {

            // Create a new object that will be the wrapper for the camera permission
            ARPermissionCamera = ScriptableObject.CreateInstance<ARPermissionScriptableObject>();
            base.Init();
        }

        protected override void OnDestroy()
        {

            // Objects from ScriptableObject.CreateInstance are not destroyed along with the game
            // object, so the one made in Init is released here.
            Destroy(ARPermissionCamera);
            base.OnDestroy();
        }

        #endregion
        #region Camera Permission

        void ShowCameraPermissionDeniedPopup()
        {
            UIMasterController.Instance.ShowPopup(LocalizationCenter.Localize(LocalizationCenter.Localize("#PopupCameraPermissionDeniedTitle")), LocalizationCenter.Localize("#PopupCameraPermissionDeniedBody"), null, LocalizationCenter.Localize("#PopupCameraPermissionDeniedOkButton"));
        }

        #endregion

        #region Other
        /// <summary>
        /// Receives presses forwarded by EventRelay. Pressing stops the parent's roll timer and
        /// zeroes it, and releasing zeroes it again before restarting it, so the carousel never
        /// rolls under a finger and waits a full period after release.
        /// </summary>
        void OnPress(bool isDown)
        {
            // we only care about the on-press version of this function so make sure we have a valid parent
            if (Parent == null)
            {
                return;
            }

            if (isDown) {
				((HomeViewController) Parent).ShouldRollTimerTick = false;
                ((HomeViewController)Parent).ResetRollTimer();
            }
			else {
                ((HomeViewController)Parent).ResetRollTimer();
				((HomeViewController) Parent).ShouldRollTimerTick = true;
			}

	
        }
        #endregion

        #region App Reskin
        protected override void OnAppReskin(UIPalette basePalette)
        {
            ElvatorPalette palette = (ElvatorPalette)basePalette;

            FeatureTitle.color = palette.primaryCopy;


            // Background Button colors:
            ElvatorColors.TintButtonToTheSameColor(BackgroundButton, palette.deepBackground);
            // A copy of the palette color: Color is a struct, so setting its alpha below leaves
            // the palette untouched.
            Color c = palette.shallowBackground;
            Background.color = palette.deepBackground;

            // The text backing gets the shallow background at 90 percent opacity.
            c.a = 0.9f;
            TextBG.color = c;
        }
        #endregion

        #region Resizing

        protected override void OnScreenResize()
        {
            base.OnScreenResize();

            // we can't use the same order of resizing the view to the cell for all orientations,
            // so we just wait a frame for all *other* controllers to resize themselves
            // in response to the same event, and then resize the cell.
            DelayedAction.PerformAfterFrames(1, Resize);
        }

        /// <summary>
        /// Anchors the container to the parent's carousel area, copies that area's width, then
        /// rescales the image and refits the background collider. Each missing piece stops the
        /// resize with a log instead of an exception.
        /// </summary>
        void Resize()
        {
            if (!IsViewLoaded)
            {
                return;
            }

            // A direct cast: only a null parent reaches the warning below, and a parent of another
            // type throws here.
            HomeViewController parent = (HomeViewController)Parent;
            if (parent == null)
            {
                Debug.LogWarning("Null parent in cell on screen resize.", Debug.LogTag.Untagged);
                return;
            }

            if (parent.CarouselArea == null)
            {
                Debug.LogWarning("Null parent.CarouselArea in cell on screen resize.", Debug.LogTag.Untagged);
                return;
            }

            if (CellContainer == null)
            {
                Debug.LogInfo("Null CellContainer in cell on screen resize.", Debug.LogTag.Untagged);
                return;
            }

            // the cell has to be "inset" from it's parent carousel area,
            // hence the dance here:
            CellContainer.bottomAnchor.target = parent.CarouselArea.transform;
            CellContainer.topAnchor.target = parent.CarouselArea.transform;
            // ResetAnchors followed by UpdateAnchors applies the new anchor targets right away.
            CellContainer.ResetAnchors();
            CellContainer.UpdateAnchors();
            // Width is set explicitly because only the top and bottom anchors are retargeted.
            CellContainer.width = parent.CarouselArea.width;

            // Recalculate feature image size:
            RescaleFeatureImage();

            if (Background != null)
            {
                // Refits the collider to the resized sprite so presses register across the whole
                // cell.
                Background.ResizeCollider();
            }
        }
        #endregion

        #region Cell Management
        protected override void ViewDidHide()
        {
            base.ViewDidHide();
        }

        /// <summary>
        /// Every show rewires the cell: forwarded events come to this object, and drags go to the
        /// parent's scroll view.
        /// </summary>
        protected override void ViewDidShow()
        {
            base.ViewDidShow();

            EventRelay.target = gameObject;

            RescaleFeatureImage();

            Background.ResizeCollider();

            BackgroundDrag.scrollView = ((HomeViewController)Parent).ScrollView;

            // Do this in ShowView because the UIBaseViewController dervived class
            // does not actually have a window during ViewDidLoad
            OnAppReskin(UIPaletteController.CurrentPalette);

            // This second resize passes through OnScreenResize, which waits one more frame, so
            // Resize runs three frames after the show.
            DelayedAction.PerformAfterFrames(2, () => OnScreenResize());
        }

        /// <summary>
        /// Keeps the widget's height and derives its width from the texture's aspect ratio.
        /// Example: a widget 400 high with a 1024x512 texture gives ratio 400/512 = 0.78125 and
        /// width 800.
        /// </summary>
        void RescaleFeatureImage()
        {
            if (!IsViewLoaded)
            {
                return;
            }

            if (FeatureImage == null)
            {
                return;
            }

            if (FeatureImage.mainTexture == null)
            {
                return;
            }

            // Casting the height to float avoids integer division, which would give 0 whenever the
            // widget is shorter than the texture; the width is then truncated to an int.
            float ratio = (float)FeatureImage.height / FeatureImage.mainTexture.height;
            FeatureImage.width = (int)(ratio * FeatureImage.mainTexture.width);
        }

        /// <summary>
        /// Asks the parent for the campaign at this cell's index. A null campaign is logged but
        /// still passed to HomeCellData.
        /// </summary>
        protected override UIListCellData CreateCellData()
        {
            var campaign = ((HomeViewController)Parent).GetCampaignAtCellIndex(Index);
            if (campaign == null)
            {
                Debug.LogWarning("Cannot create cell data. Campaign for cell index is null.", Debug.LogTag.Untagged);
            }

            return new HomeCellData(campaign);
        }

        public override bool UnloadDataOnUnrequire
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Without data the cell falls back to its defaults. Otherwise the title always updates,
        /// but the texture changes only when the data has one, so a missing image leaves the
        /// previous texture in place.
        /// </summary>
        protected override void RefreshView()
        {

            if (Data == null)
            {
                ClearView();
                return;
            }

            // label
            IHomeCellData castData = (IHomeCellData)Data;
            FeatureTitle.text = castData.FeatureTitle;

            if ( castData.FeatureImage != null) {
                
				FeatureImage.mainTexture = castData.FeatureImage;
			}
			
			RescaleFeatureImage();
        }

        /// <summary>
        /// Skipped until the view is loaded.
        /// </summary>
        protected override void ClearView()
        {
            if (!IsViewLoaded)
                return;

            FeatureTitle.text = defaultFeatureTitle;
			FeatureImage.mainTexture = defaultFeatureImage;
        }

        protected override void MoveView()
        {
            PlaceView();
        }

        /// <summary>
        /// Springs the parent's clip panel to the negative of this cell's position, which brings
        /// the cell to the centre. Strength 8 gives a visible glide, while 1000 reaches the target
        /// almost at once.
        /// </summary>
        public override void CenterOn(bool animated)
        {
            HomeViewController parent = (HomeViewController)Parent;
            if (animated)
            {
                SpringPanel.Begin(parent.ClipPanel.gameObject, -GetCalculatedViewPosition(), 8f);
            }
            else
            {
                SpringPanel.Begin(parent.ClipPanel.gameObject, -GetCalculatedViewPosition(), 1000f);
            }
        }

        protected override void SendAnalyticsEvent()
        {
        }
        #endregion
    }
}
