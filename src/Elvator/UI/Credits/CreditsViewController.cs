/*
 * Drives the credits screen shown in a nav stack: it sizes, places and colors its labels, fills
 * the produced-by text, and shows a credits texture on CreditsLogo. Init subscribes to the
 * config-assets-loaded notification and OnDestroy unsubscribes. When that notification arrives,
 * the handler fetches the texture on the UI thread and keeps it in localeCreditsImage. It puts the
 * texture on the logo straight away only if the logo already shows one; otherwise ViewDidLoad
 * applies the stored texture. After load the labels and logo panel stay hidden for one frame, and
 * after a resize the table is laid out again two frames later.
 */
using System;
using UnityEngine;

using MisaTro.Services;
using JaldaTor.Control;
using TaldeVex.Core.Controller;

using TaldeVex.Backend.Com;

using Elvator.UI.Shared;
using Elvator.UI.Master;
using Elvator.Services;


namespace Elvator.UI.Credits
{
	public class CreditsViewController : UIViewControllerDynamic, INavBarStackable
	{
        private const string LOGOS_ASSET_URI = "logos";
        /// <summary>
        /// Credits texture taken from the asset config controller. Init resets it to null, and it
        /// stays null until OnConfigAssetsLoaded has run.
        /// </summary>
        private Texture2D localeCreditsImage;

		public string NavBarTitle {
			get {
				return LocalizationCenter.Localize ("#CreditsScreenTitle");
			}
		}

		public UINavStackController NavController {
			get;
			set;
		}

		public void OnPush ()
		{
		}


		public void OnPop ()
		{
		}

		public bool HideNavBarOnShow {
			get {
				return false;
			}
		}



		[UIOutlet ("Table")]
		public UITable Table {
			get;
			set;
		}

		[UIOutlet ("ProducedBy")]
		public UILabel ProducedBy {
			get;
			set;
		}

		[UIOutlet ("PoweredBy")]
		public UILabel PoweredBy {
			get;
			set;
		}

		[UIOutlet ("CastBody")]
		public UILabel CastBody {
			get;
			set;
		}

		[UIOutlet ("AdBody")]
		public UILabel AdBody {
			get;
			set;
		}

		[UIOutlet ("AdInfo")]
		public UILabel AdInfo {
			get;
			set;
		}

		[UIOutlet ("Logos")]
		public UIPanel Logos {
			get;
			set;
		}

		[UIOutlet ("CreditsLogo")]
		public UITexture CreditsLogo {
			get;
			set;
		}

		[UIOutlet ("ScrollContainer")]
		public UISprite ScrollContainer {
			get;
			set;
		}
		[UIOutlet ("ScrollPanel")]
		public UIPanel ScrollPanel {
			get;
			set;
		}
		[UIOutlet ("BackGround")]
		public UISprite BackGround {
			get;
			set;
		}

        
		/// <summary>
		/// Every label gets the full-screen widget width minus 32 on each side (a 1080-wide widget
		/// gives 1016). Each label moves to x = 32 and keeps its own y.
		/// </summary>
		protected override void OnScreenResize ()
		{	
            int PADDING_LEFT = 32;
			int labelWidth = RootViewHolder.Instance.fullScreenWidget.width - (PADDING_LEFT * 2);
            
            ProducedBy.width = labelWidth;
			CastBody.width = labelWidth;
			AdBody.width = labelWidth;
			AdInfo.width = labelWidth;
            PoweredBy.width = labelWidth;

			Vector3 localPosition = new Vector3 (PADDING_LEFT, ProducedBy.transform.localPosition.y, 0f);
			ProducedBy.transform.localPosition = localPosition;
			localPosition.y = CastBody.transform.localPosition.y;
			CastBody.transform.localPosition = localPosition;
			localPosition.y = AdBody.transform.localPosition.y;
			AdBody.transform.localPosition = localPosition;
			localPosition.y = AdInfo.transform.localPosition.y;
			AdInfo.transform.localPosition = localPosition;
			localPosition.y = PoweredBy.transform.localPosition.y;
			PoweredBy.transform.localPosition = localPosition;

			Table.transform.localPosition = new Vector3 (PADDING_LEFT, 0,0);

			// The table is laid out again two frames later, after the widths and positions set
			// above have been applied.
			DelayedAction.PerformAfterFrames (2, (()=>{
				this.Table.Reposition();
			}));
			
		}


		public override void Init ()
		{
			// Subscribes before base.Init. OnDestroy removes the same handler for the same
			// notification type.
			NotificationCenter.AddObserver (new NotificationCenter.NotificationHandler (OnConfigAssetsLoaded), typeof(ElvatorNotification.OnConfigAssetsLoaded));
			localeCreditsImage = null;
			base.Init ();
		}

		protected override void OnDestroy ()
		{
			NotificationCenter.RemoveObserver (OnConfigAssetsLoaded, typeof(ElvatorNotification.OnConfigAssetsLoaded));
			base.OnDestroy ();
		}

        public void OnConfigAssetsLoaded(Notification notification)
        {
            
            // The lookup is posted to the UI thread through ThreadMarshaller. It reuses the
            // credits asset's already loaded Texture and calls LoadTexture only when that Texture
            // is null.
            ThreadMarshaller.Instance.CallMethodOnUIThread
            (
                new MarshallableAction
                (
                    "GetCreditsTexture",
                    ((() =>{
                        if(ControllerRepository.GetAssetConfigControllerInstance().GetCreditsTextureAsset().Texture == null)
                        {
                            localeCreditsImage = ControllerRepository.GetAssetConfigControllerInstance().GetCreditsTextureAsset().LoadTexture();
                        }
                        else
                        {
                            localeCreditsImage = ControllerRepository.GetAssetConfigControllerInstance().GetCreditsTextureAsset().Texture;
                        }
                        
                        // Swaps the texture only when the logo exists and already shows a texture.
                        // In every other case the image waits in localeCreditsImage for
                        // ViewDidLoad.
                        if (CreditsLogo && CreditsLogo.mainTexture)
                        {
                            CreditsLogo.mainTexture = localeCreditsImage;
                        }
                    }))
                ),
                false
            );
        }

        


		protected override void OnAppReskin (UIPalette basePalette)
		{
			// A palette that is not an ElvatorPalette makes this cast throw InvalidCastException.
			// All text labels share primaryCopy.
			ElvatorPalette palette = (ElvatorPalette)basePalette;
			ProducedBy.color = palette.primaryCopy;
            PoweredBy.color = palette.primaryCopy;
			CastBody.color = palette.primaryCopy;
			AdBody.color = palette.primaryCopy;
			AdInfo.color = palette.primaryCopy;
			ScrollContainer.color = palette.deepBackground;
			BackGround.color = palette.navigationBackground;
		}


		protected override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			ProducedBy.text = LocalizationCenter.Localize ("#CreditsScreenProducedByBody");

            // The localized body may contain a {0} slot, which is replaced with the client version
            // from the config controller.
            if(ProducedBy.text.Contains("{0}"))
            {
                ProducedBy.text = string.Format(ProducedBy.text, ControllerRepository.GetConfigControllerInstance().ClientVersion);
            }

            // Applies a texture that was stored before the view loaded. The Unity boolean check
            // treats a null or destroyed texture as false.
            if (localeCreditsImage && CreditsLogo.mainTexture != localeCreditsImage)
            {
                CreditsLogo.mainTexture = localeCreditsImage;
            }

            // NGUI resizes the logo widget to the texture's own pixel size.
            CreditsLogo.MakePixelPerfect();
			
			// The labels and logo panel are hidden here and re-enabled by the delayed action one
			// frame later, while Table.Reposition below runs at once.
			ProducedBy.enabled = false;
			PoweredBy.enabled = false;
			CastBody.enabled = false;
			AdBody.enabled = false;
			AdInfo.enabled = false;
			Logos.enabled = false;

			DelayedAction.PerformAfterFrames (1, (()=>{
				ProducedBy.enabled = true;
				PoweredBy.enabled = true;
				CastBody.enabled = true;
				AdBody.enabled = true;
				AdInfo.enabled = true;
				Logos.enabled = true;
			}));

			Table.Reposition ();
		}

        


	}
}
