/*
 * Web view for an HTML game campaign. It appends the campaign's settings to the page address as
 * query parameters and handles the page's score message. The setters store the campaign id,
 * version, score format, user id and timing parameters before the page loads. PageUrl builds the
 * address from the current fields at load time. A score message is stored per application,
 * campaign and version and synced at once; other messages go to the base web view.
 */
using System;

using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using Elvator.UI.UnityWebView;

namespace Elvator.UI.HTMLGames
{
    /// <summary>
    /// Web view of an HTML game campaign. UIMasterController sets the campaign's parameters before
    /// the page target; they go to the page as query parameters. The page reports its score with
    /// uniwebview://score?score=N, which PlayerHTMLScoreController keeps and sends to the server at once.
    /// </summary>
    public class HTMLGamesWebViewController : WebViewController
    {
        string campaignId;
        string campaignVersion;
        string userUniqueId;
        /// <summary>
        /// Written as its enum name both in the page address and in stored scores.
        /// </summary>
        ScoreFormat scoreFormat = ScoreFormat.NONE;
        bool timeSynced;
        /// <summary>
        /// The start offset in seconds; PageUrl sends it in milliseconds.
        /// </summary>
        int startOffset;
        DateTime triggerTime;

        public bool OverrideTimeSyncBasedOnTriggerAndContent(TimeSynced contentTimeSynced)
        {
            // True only for TRUE; any other value gives false.
            return contentTimeSynced == TimeSynced.TRUE;
        }

        public void SetTimeOutParameter(bool timeSynced, int startOffset, DateTime triggerTime)
        {
            this.timeSynced = timeSynced;
            this.startOffset = startOffset;
            this.triggerTime = triggerTime;
        }

        public void SetCampaignVersion(string version) { campaignVersion = version; }
        public void SetCampaignId(string id) { campaignId = id; }
        public void SetScoreFormat(ScoreFormat format) { scoreFormat = format; }
        public void SetUserUniqueId(string id) { userUniqueId = id; }

        public void UpdateWebViewTarget(string target, bool appendIndexHTML)
        {
            UpdateWebView(target, false);
        }

        protected override string PageUrl()
        {
            // A null or empty target is returned unchanged, with no parameters.
            if (string.IsNullOrEmpty(target)) return target;
            long offsetMillis = startOffset * 1000L;
            // With time sync, the time since the trigger is added. For example, startOffset 5 with
            // a trigger 2.5 s ago gives startOffset=7500.
            if (timeSynced) offsetMillis += (long)(DateTime.UtcNow - triggerTime.ToUniversalTime()).TotalMilliseconds;
            // Parameters are joined with & if the target already has a query, else with ?. The id
            // and version are escaped, and a null value becomes empty.
            return target + (target.Contains("?") ? "&" : "?") + "campaignId=" + Uri.EscapeDataString(campaignId ?? "")
                + "&campaignVersion=" + Uri.EscapeDataString(campaignVersion ?? "")
                + "&scoreFormat=" + scoreFormat + "&timeSynced=" + (timeSynced ? "true" : "false") + "&startOffset=" + offsetMillis;
        }

        protected override void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
        {
            string score;
            // Any other message, or a score message without a score argument, goes to the base
            // handler.
            if (message.path == "score" && message.args != null && message.args.TryGetValue("score", out score))
            {
                PlayerController player = ControllerRepository.GetPlayerControllerInstance();
                PlayerHTMLScoreController scores = ControllerRepository.GetPlayerHTMLScoreController();
                // The score string is stored as received, keyed by application id, campaign id and
                // version, and replaces any existing score.
                scores.AddOrReplacePlayerScore(player.GetApplicationId(), campaignId, campaignVersion, score, scoreFormat.ToString());
                scores.CampaignsSyncImmediateOnce();
                return;
            }
            base.OnReceivedMessage(webView, message);
        }
    }
}
