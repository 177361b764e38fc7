/*
 * Drives a nav-bar screen that shows the user's name, handle and icon and an editable tweet, with
 * a live remaining-character counter. FillWithData must be called first: it only stores values,
 * and ViewDidShow copies them into the outlets, clones the default icon texture and starts the
 * icon download. Update recomputes the counter each frame, and SelectTextField adjusts the counter
 * offset and layout while the text field is selected. SubmitButtonPressed either rejects text over
 * 140 characters with a popup or shows the spinner, sends analytics and hands the text to
 * SocialFlowController. ViewDidHide destroys the cloned texture and detaches the select handler
 * that ViewDidShow attached.
 */
using TaldeVex.Domain.Model;
using JaldaTor.Control;
using MisaTro.Services;
using Elvator.UI.Shared;
using Elvator.UI.Master;
using TaldeVex.Backend;
using TaldeVex.Backend.Com;
using UnityEngine;
using Debug = MisaTro.Services.Debug;

     
namespace Elvator.UI.Social.Twitter
{
	public class TwitterViewController :  UIViewControllerDynamic, INavBarStackable
	{

		/// <summary>
		/// Single limit shared by the submit check and the on-screen counter.
		/// </summary>
		public const int TWEET_LENGTH = 140;
		public string NavBarTitle
		{
			get
			{
				return "#Share_TwitterTitle";
			}
		}

		public UINavStackController NavController { get; set; }
		public void OnPush()
		{
		}
		public void OnPop()
		{
		}

		public bool HideNavBarOnShow { get { return false; } }

#region Outlets
		[UIOutlet("UserIcon")]
		public UITexture UserIcon { get; set; }
		[UIOutlet("DefaultUserIcon")]
		public UITexture DefaultUserIcon { get; set; }
		[UIOutlet("UserFullName")]
		public UILabel UserFullName { get; set; }
		[UIOutlet("UserTwitterName")]
		public UILabel UserTwitterName { get; set; }
		[UIOutlet("CharacterCount")]
		public UILabel CharacterCount { get; set; }
		[UIOutlet("CharacterCountNegative")]
		public UILabel CharacterCountNegative { get; set; }
		[UIOutlet("TweetBackground")]
		public UISprite TweetBackground { get; set; }
		[UIOutlet("TweetText")]
		public UILabel TweetText { get; set; }
		[UIOutlet("ActionButton")]
		public UIButton ActionButton { get; set; }
		[UIOutlet("ActionButtonLabel")]
		public UILabel ActionButtonLabel { get; set; }
		[UIOutlet("ActionButtonSprite")]
		public UISprite ActionButtonSprite { get; set; }
		[UIOutlet("TweetTextInput")]
		public UIInput TweetTextInput { get; set; }



#endregion
#region Actions
		[UIAction("SubmitButtonPressed")]
		public void SubmitButtonPressed()
		{
            // Exactly 140 characters is accepted; 141 or more shows the popup and sends nothing.
            if (TweetText.text.Length > TWEET_LENGTH)
            {
                UIMasterController.Instance.ShowPopup("#Share_TwitterTooLongTitle", "#Share_TwitterTooLongBody", null, "#Share_GeneralButton");
            }
            else
            {
                UIMasterController.Instance.ShowSpinner();
                // Analytics uses the basket item id stored by FillWithData, so a share sent before
                // FillWithData carries an unset id.
                ComRepository.GetAnalyticsCOMInstance().SendContentActionsPage("TwitterPost", this._basketItemId);
                ((SocialFlowController)UIControllerLibrary.Instance.SocialControl.Controller).SendTwitterShare(TweetText.text);
            }

            
		}
        #endregion

		protected override void OnAppReskin(UIPalette basePalette)
		{
			ElvatorPalette palette = (ElvatorPalette)basePalette;

			UserTwitterName.color = palette.keyHue;
			UserFullName.color = palette.supportingCopy;
			CharacterCount.color = palette.supportingCopy;
			CharacterCountNegative.color = palette.errorHue;
			TweetText.color = palette.primaryCopy;
			TweetBackground.color = palette.shallowBackground;

			ElvatorColors.TintLabelledButton(ActionButton, palette.keyHue, ActionButtonLabel, palette.deepBackground, ActionButtonSprite, palette.deepBackground);

		}

		protected override void ViewDidShow()
		{
            base.ViewDidShow();
            Debug.LogWarning("Twitter ViewDidLoad", Debug.LogTag.Untagged);
            // The icon material gets its own copy of the default texture; this copy is owned by
            // the view and destroyed in ViewDidHide.
            this._swappableTexture = (Texture2D)Object.Instantiate(this.DefaultUserIcon.mainTexture);
            this.UserIcon.material.mainTexture = this._swappableTexture;

            this.UserFullName.text = this._userFullName;
            this.UserTwitterName.text = this._userTwitterName;
            this.TweetText.text = this._tweetBaseText;
            this.TweetTextInput.value = this._tweetBaseText;

            // An empty URL skips the download and leaves the copied default icon showing.
            if (this._userIconURL.Length > 0)
            {
                this.UserIcon.GetComponent<TextureDownloader>().DownloadTexture(this._userIconURL, this.UserIcon.material);
            }


            // Subscribed on every show and removed in ViewDidHide, so handlers do not pile up
            // across repeated showings.
            UIEventListener.Get(this.TweetText.gameObject).onSelect += SelectTextField;
            
		}

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Stores the anchor value that SelectTextField restores when the text field is
            // deselected.
            this._tweetAnchorBackup = this.TweetText.topAnchor.relative;
        }

        /// <summary>
        /// Static handler: it reaches the instance through SocialFlowController's twitterVC rather
        /// than through the object passed in.
        /// </summary>
        public static void SelectTextField(GameObject obj, bool selected)
        {
            TwitterViewController tvc = ((SocialFlowController)UIControllerLibrary.Instance.SocialControl.Controller).twitterVC;
            // While selected, the offset of -1 adds one character back to the count: 10 typed
            // characters give 140 - (10 - 1) = 131 left.
            tvc._countOffset = selected ? -1 : 0;
            tvc.TweetBackground.enabled = !selected;

            // Selecting sets the top anchor to 10000; deselecting puts back the value saved in
            // ViewDidLoad.
            tvc.TweetText.topAnchor.relative = selected ? 10000f : tvc._tweetAnchorBackup;
        }

		protected override void ViewDidHide()
		{
			base.ViewDidHide();

            if (_swappableTexture != null)
            {
                Object.Destroy(_swappableTexture);
                _swappableTexture = null;
            }

			// Runs after the cloned texture is destroyed so the unloader can release it along with
			// other unreferenced assets.
			Resources.UnloadUnusedAssets();

            UIEventListener.Get(this.TweetText.gameObject).onSelect -= SelectTextField;
		}

		public void Update()
		{
			if(IsViewLoaded)
			{
				// Example: 145 characters with no selection gives 140 - 145 = -5, so the negative
				// label shows -5.
				int charactersLeft = TWEET_LENGTH - (TweetText.text.Length + _countOffset);
				CharacterCount.text = "" + charactersLeft;
				CharacterCountNegative.text = "" + charactersLeft;
				
				// Exactly one of the two labels is enabled; zero left still uses the normal label.
				CharacterCount.enabled = charactersLeft >= 0;
				CharacterCountNegative.enabled = !(CharacterCount.enabled);
			}

		}

        private Texture2D _swappableTexture;
	
        private string _userIconURL;
        private string _userFullName;
        private string _userTwitterName;
        private string _tweetBaseText;
        private float _tweetAnchorBackup;

        private BasketItemCacheId _basketItemId;

        private int _countOffset = 0;

        /// <summary>
        /// Only stores the values; they reach the UI on the next ViewDidShow.
        /// </summary>
        public void FillWithData(ITwitterData data, BasketItemCacheId itemId)
        {
            this._userIconURL = data._userIconURL;
            this._userFullName = data._userFullName;
            this._userTwitterName = data._userTwitterName;
            this._tweetBaseText = data._tweetBaseText;

            this._basketItemId = itemId;
        }

        protected override void SendAnalyticsEvent()
        {
        }
	}
}
