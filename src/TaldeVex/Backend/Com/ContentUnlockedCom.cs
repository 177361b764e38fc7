/*
 * Turns unlock notifications into on-screen responses. Initialize fetches the contents controller
 * and subscribes OnContentUnlocked, which does no UI work itself and instead queues UnlockContent
 * onto the UI thread through ThreadMarshaller. UnlockContent hides the menu, registers the content
 * with the contents controller when it is new, and then branches on the content's action type. It
 * may show a popup, open a detail screen or the game, or hand off to GoToContentInstantly. That
 * method branches again on the content type to open a link, video, web game, email composer, movie
 * page or detail screen.
 */
using System;

using MisaTro.Services;
using MisaTro.Unity;
using Elvator.Core;
using Elvator.UI;
using Elvator.UI.Master;
using Elvator.UI.Menu;
using UnityEngine;

using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;
using static Elvator.Services.ElvatorNotification;

namespace TaldeVex.Backend.Com
{
    /// <summary>
    /// This class is the glue that connects the device trigger to the application content unlocked
    /// state. Once a device has received a trigger and validated it's of a certain type, this class
    /// is responsible for constructing and sending an unlocked content notification that will be
    /// picked up by all interested parties, such as the unlocked screens etc.
    /// </summary>
    public class ContentUnlockedCom : BaseCom
    {
        //
        //    Private properties
        private ContentsController contentsController = null;
     
        //
        //    Constructor
        public ContentUnlockedCom() : base()
        {
        }
        
        public override void Initialize()
        {
            MisaTro.Services.Debug.LogDebug(this, "Initializing ContentUnlocked Com");
            this.contentsController = ControllerRepository.GetContentsControllerInstance();
            MisaTro.Services.NotificationCenter.AddObserver(OnContentUnlocked, typeof(ContentUnlocked));
        }

        /// <summary>
        /// Wraps the work in a named MarshallableAction and passes it to ThreadMarshaller, so every
        /// UI call in UnlockContent runs on the UI thread rather than on the thread that posted the
        /// notification.
        /// </summary>
        public void OnContentUnlocked(MisaTro.Services.Notification notification)
        {
            ThreadMarshaller.Instance
                            .CallMethodOnUIThread(
                                new MarshallableAction("UnlockContent", () => {
                                    UnlockContent(notification);
                                }), false
                            );
        }

        public void UnlockContent(MisaTro.Services.Notification notification)
        {
            // Expects a ContentUnlocked note; the cast throws for any other notification type. The
            // menu is hidden before the action type is examined, so it is hidden even when the
            // switch later throws.
            ContentUnlocked note = (ContentUnlocked)notification;

            ((MenuViewController)UIControllerLibrary.Instance.Menu.Controller).HideView();
            
            // Only new items are registered with the contents controller. A repeat unlock of known
            // content skips registration and goes straight to display.
            if (note.isNewItem) {
                this.contentsController.RegisterNotification(note.content);
            }

            Content content = note.content;
            Texture2D contentTexture2D = null;
            // Branches on how the content is presented. BASKET and POPUP both vibrate and show a
            // popup with an optional image, but only BASKET passes an action for the OK button,
            // and that action opens the basket item's detail screen. Any action type not listed
            // throws InvalidOperationException.
            switch (content.ActionType) {
                case ActionType.BASKET:
                    PrePopup(content);
                    MisaTro.Services.Debug.LogDebug("ActionType.BASKET", MisaTro.Services.Debug.LogTag.Untagged);
                    // The image is converted only when AssetConverter reports that it can be.
                    // Otherwise the popup receives a null texture.
                    if (AssetConverter.IsConvertibleToTexture2D(content.ContentImage)) {
                        contentTexture2D = AssetConverter.ToTexture2D(content.ContentImage);
                    }
                    UIMasterController.Instance.ShowPopup(content.Title,
                                                      getBody(content.ShortDescription, content.Description),
                                                      () => {
                                                          UnityEngine.Debug.Log("content.ActionType : ActionType.BASKET : GoToContentDetailScreen");
                                                          UIMasterController.Instance.GoToContentDetailScreen(note.basketItemCacheId); },
                                                      "#PopupGenericOkButton",
                                                      null,
                                                      "#PopupGenericCancelButton",
                                                      contentTexture2D, true);
                    break;

                case ActionType.INSTANTANEOUS:
                case ActionType.INSTANT_NO_BASKET:
                    MisaTro.Services.Debug.LogDebug("ActionType.INSTANTANEOUS", MisaTro.Services.Debug.LogTag.Untagged);
                    // Both instant action types share this path and pass "/InstantTrigger" as the
                    // breadcrumb. Of the destinations, only the HTML game receives the trigger
                    // time.
                    GoToContentInstantly(note.basketItemCacheId, content, "/InstantTrigger", note.triggerTime);
                    break;

                case ActionType.GAME:
                    MisaTro.Services.Debug.LogDebug("ActionType.GAME", MisaTro.Services.Debug.LogTag.Untagged);
                    UIMasterController.Instance.GoToGame();
                    break;

                case ActionType.POPUP:
                    MisaTro.Services.Debug.LogDebug("ActionType.POPUP", MisaTro.Services.Debug.LogTag.Untagged);
                    PrePopup(content);
                    if (AssetConverter.IsConvertibleToTexture2D(content.ContentImage)) {
                        contentTexture2D = AssetConverter.ToTexture2D(content.ContentImage);
                    }
                    UIMasterController.Instance.ShowPopup(content.Title,
                                                      getBody(content.ShortDescription, content.Description),
                                                      null,
                                                      "#PopupGenericOkButton",
                                                      contentTexture2D, true);
                    break;

                case ActionType.BASEBALLCARD:
                    MisaTro.Services.Debug.LogDebug("ActionType.BASEBALLCARD", MisaTro.Services.Debug.LogTag.Untagged);
                    UIMasterController.Instance.GoToContentDetailScreen(note.basketItemCacheId);
                    break;

                default:
                    throw new InvalidOperationException("Unhandled action type from content of title: " + content.Title);
            }
        }

        /// <summary>
        /// Runs before both popup branches; it logs, then vibrates the device through
        /// AppController.
        /// </summary>
        private void PrePopup(Content content)
        {
            MisaTro.Services.Debug.LogDebug("PrePopup", MisaTro.Services.Debug.LogTag.Untagged);
            AppController.Instance.Vibrate();
        }
        /// <summary>
        /// handle user interaction with content depending on contentType and basketItem
        /// </summary>
        private void GoToContentInstantly(BasketItemCacheId basketItemId,
                                          Content content,
                                          string analyticBreadcrumb,
                                          DateTime triggerTime)
        {
            // All three reference arguments must be non-null, or an ArgumentNullException is
            // thrown before any navigation. triggerTime is a value type and needs no check.
            if (basketItemId == null || content == null || analyticBreadcrumb == null)
                throw new ArgumentNullException();

            MisaTro.Services.Debug.LogInfo("GoToContent: contentType = " + content.ContentType,
                          MisaTro.Services.Debug.LogTag.Untagged);

            // COMPETITION and COUPON are recognised but throw NotImplementedException, as does any
            // unlisted type, so such content cannot take this path without an exception. The two
            // link types differ only in the string passed to GoToLink.
            switch (content.ContentType) {
                case ContentType.COMPETITION:
                    throw new System.NotImplementedException("Instantly going to a competition is not implemented.");

                case ContentType.COUPON:
                    throw new System.NotImplementedException("Instantly going to a coupon is not implemented.");

                case ContentType.LINK:
                    UIMasterController.Instance.GoToLink(basketItemId, content,"Content/OpenLink");
                    break;

                case ContentType.LINK_COMPETITION:
                    UIMasterController.Instance.GoToLink(basketItemId, content, "LinkCompetitionEntry");
                    break;

                case ContentType.VIDEO:
                    UIMasterController.Instance.GoToVideo(basketItemId, content, analyticBreadcrumb);
                    break;

                case ContentType.HTML_GAME:
                    UIMasterController.Instance.GoToHTMLGamesWebView(basketItemId, content, analyticBreadcrumb,
                                                                     triggerTime);
                    break;

                case ContentType.EMAIL:
                    // The email address is read from ContentData.Name. If it is missing, the
                    // method logs a warning and returns without opening anything or throwing.
                    // Otherwise the composer is called with that address, the content title, an
                    // empty string and false.
                    if (content.ContentData == null || string.IsNullOrEmpty(content.ContentData.Name)) {
                        MisaTro.Services.Debug.LogWarning("No email address found for content = " + content,
                                         MisaTro.Services.Debug.LogTag.Untagged);
                        return;
                    }

                    ComRepository.GetUtilityCOMInstance()
                                 .ShowEmailComposer(content.ContentData.Name, content.Title, string.Empty, false);
                    break;

                case ContentType.TEXT:
                // Text, image and sound content all open the same detail screen that BASEBALLCARD
                // uses.
                case ContentType.IMAGE:
                case ContentType.SOUND:
                    UIMasterController.Instance.GoToContentDetailScreen(basketItemId);
                    break;

                case ContentType.MOVIE_DETAIL:
                    UIMasterController.Instance.GoToMoviePage(basketItemId, content, "Content/OpenMovie");
                    break;

                default:
                    throw new System.NotImplementedException(
                        "Did not understand Content Type = " +
                        content.ContentType + ", content = " + content.ToString());
            }
        }

        /// <summary>
        /// Prefers the short description and falls back to the long one only when the short one is
        /// null or empty. For example, short "" with long "Full text" returns "Full text". The long
        /// description is returned as is, even when it is also empty or null.
        /// </summary>
        private string getBody(string shortDescription, string longDescription)
        {
            if (!string.IsNullOrEmpty(shortDescription))
                return shortDescription;

            return longDescription;
        }
    }
}
