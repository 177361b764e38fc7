/*
 * Passes a tweet's text to the social COM's Twitter share request and handles each status change
 * in one callback. Success, cancellation and failure all hide the master spinner; success also
 * pops the composer and failure also shows a popup.
 */
using JaldaTor.Control;
using TaldeVex.Backend.Com;
using TaldeVex.Domain.Request;
using Elvator.UI.Master;

namespace Elvator.UI.Social.Twitter
{
    /// <summary>
    /// Sharing flow: holds the tweet composer and sends what it composed through SocialCom; the
    /// answer closes the composer or shows why it failed.
    /// </summary>
    public class SocialFlowController : UIController
    {
        public TwitterViewController twitterVC;

        public override void Init()
        {
        }

        protected override void OnDestroy()
        {
        }

        public void SendTwitterShare(string tweetText)
        {
            // OnTwitterShareStatusChanged is the callback this request reports its statuses
            // through.
            ComRepository.GetSocialComInstance().RequestShareToTwitter(tweetText, OnTwitterShareStatusChanged);
        }

        void OnTwitterShareStatusChanged(object sender, BaseRequest.RequestStatusChangedEventArgs e)
        {
            // A status not listed here takes no branch, so the spinner stays up until a listed
            // status arrives.
            switch (e.NewStatus)
            {
                case ShareToTwitter.RequestStatus.SHARE_SUCCEEDED:
                    UIMasterController.Instance.HideSpinner();
                    // The composer is popped only while it is on top of its nav stack, so a
                    // success that arrives after the user has moved on does not pop a different
                    // screen.
                    if (twitterVC.NavController != null && twitterVC.NavController.Peek == (INavBarStackable)twitterVC) twitterVC.NavController.Pop();
                    break;
                case ShareToTwitter.RequestStatus.SHARE_CANCELLED:
                case ShareToTwitter.RequestStatus.LOGIN_CANCELLED:
                    UIMasterController.Instance.HideSpinner();
                    break;
                case ShareToTwitter.RequestStatus.SHARE_FAILED:
                case ShareToTwitter.RequestStatus.LOGIN_FAILED:
                case ShareToTwitter.RequestStatus.LOGIC_FAILURE:
                    UIMasterController.Instance.HideSpinner();
                    UIMasterController.Instance.ShowPopup("#Share_TwitterFailedTitle", "#Share_TwitterFailedBody", null, "#Share_GeneralButton");
                    break;
            }
        }
    }
}
