/*
 * Wraps one basket item's content for the content detail screen. The constructor fetches the
 * content, subscribes to image and data change notifications, and builds a Texture2D from the
 * content image. Text and flag properties read straight from Content, while IsConsumed, Status and
 * RedemptionFlow query the basket com on every read. A matching image notification is moved onto
 * the UI thread, where the old texture is replaced and the Controller is told to refresh. Dispose
 * unsubscribes the observers and destroys the texture this object created.
 */
using System;


using JaldaTor.Control;

using TaldeVex.Core;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using TaldeVex.Backend.Com;

using Elvator.Services;

using MisaTro.Model;
using MisaTro.Services;
using MisaTro.Unity;


using UnityEngine;

namespace Elvator.UI.ContentDetail
{
    public class ContentDetailData : IDisposable, IContentDetailData
    {
        public ContentDetailData (BasketItemCacheId itemId)
        {
            UnityEngine.Debug.Log("ContentDetailData : Contructor ");
            
            // bCom is set before the null check, so the live status properties have a com instance
            // even when no content was found.
            bCom = ComRepository.GetBasketCOMInstance();            
            Content = bCom.GetContent(itemId);
            BasketItemId = itemId;

            // With no content the constructor returns before subscribing to notifications or
            // building a texture, so ContentImage stays null.
            if(Content == null)
            {
                UnityEngine.Debug.Log("ContentDetailData : Contructor : Content is null");
                return;
            }

            // Add observers
            MisaTro.Services.NotificationCenter.AddObserver(OnContentImageChanged, typeof(Elvator.Services.ElvatorNotification.ContentImageChanged));
            MisaTro.Services.NotificationCenter.AddObserver(OnContentDataChanged, typeof(Elvator.Services.ElvatorNotification.ContentDataChanged));
            
            // Only convertible assets become textures. Otherwise ContentImage is null and the view
            // has to cope with having no image.
            if (AssetConverter.IsConvertibleToTexture2D(Content.ContentImage))
            {
                ContentImage = AssetConverter.ToTexture2D(Content.ContentImage);
            }
            else
            {
                ContentImage = null;
            }
        }

        public Texture2D ContentImage { get; private set; }
        public BasketItemCacheId BasketItemId { get; private set; }

        /// <summary>
        /// Replacing Content changes what the text properties return but does not rebuild
        /// ContentImage.
        /// </summary>
        public Content Content
        {
            get; set;
        }

        public string TitleText
        {
            get
            {
                return Content.Title;
            }
        }

        public string BodyText
        {
            get
            {
                return Content.Description;
            }
        }
        
        public string ShortDescription
        {
            get
            {
                return Content.ShortDescription;
            }
        }

        public bool UseFacebook
        {
            get
            {
                return Content.FbSharable;
            }
        }

        public bool UseTwitter
        {
            get
            {
                return Content.TwSharable;
            }
        }

        public bool UseReminder
        {
            get
            {
                return Content.SetCalendarReminder;
            }
        }

        public bool IsConsumed
        {
            get
            {
                return bCom.IsConsumed(BasketItemId);
            }
        }

        public BasketItemStatus Status
        {
            get
            {
                return bCom.GetStatus(BasketItemId);
            }
        }

        public ContentType ContentType
        {
            get
            {
                return Content.ContentType;
            }
        }
        
        public CouponRedemptionFlow RedemptionFlow
        {
            get
            {
                // Only coupons ask the basket com for a flow. Every other content type reports
                // SCANNED.
                if (ContentType == ContentType.COUPON)
                {
                    return bCom.GetRedemptionFlow(BasketItemId);
                }
                else
                {
                    return CouponRedemptionFlow.SCANNED;
                }
            }
        }

        public string ContentName
        {
            get
            {
                // ContentData may be absent. In that case the name comes back as an empty string
                // rather than null.
                if (Content.ContentData != null)
                {
                    return Content.ContentData.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        
        public BasketCom bCom { get; private set; }

        /// <summary>
        /// UpdateContentLogo notifies this controller only when it is set.
        /// </summary>
        public ContentDetailViewController Controller { get; set; }
            
        public void Dispose()
        {
            // Remove observers
            MisaTro.Services.NotificationCenter.RemoveObserver(OnContentImageChanged, typeof(Elvator.Services.ElvatorNotification.ContentImageChanged));
            MisaTro.Services.NotificationCenter.RemoveObserver(OnContentDataChanged, typeof(Elvator.Services.ElvatorNotification.ContentDataChanged));

            // The texture was created here by ToTexture2D, so it is destroyed explicitly.
            // UnloadUnusedAssets then frees assets that are no longer referenced.
            if (ContentImage != null)
            {
                UnityEngine.Object.Destroy(ContentImage);
                ContentImage = null;
            }

            Resources.UnloadUnusedAssets();
        }


        void OnContentImageChanged(MisaTro.Services.Notification notification)
        {
            MisaTro.Services.Debug.LogInfo("OnContentImageChanged", MisaTro.Services.Debug.LogTag.Untagged);
            
            Elvator.Services.ElvatorNotification.ContentImageChanged _note = (Elvator.Services.ElvatorNotification.ContentImageChanged)notification;

            // Image notifications arrive for any content, so those for other ids are dropped. A
            // null image is also ignored, which keeps the current texture.
            if (Content.Id != _note.id)
                return;
            
            if (_note.image == null)
            {
                return;
            }

            // Creating and destroying Unity textures has to happen on the main thread, so the
            // update is marshalled there instead of running on the notifying thread.
            ThreadMarshaller.Instance.CallMethodOnUIThread(new MarshallableAction( "UpdateContentLogo", () => {
                UpdateContentLogo(_note.image);
            }), false);
        }
        
        void UpdateContentLogo(Asset image)
        {
            MisaTro.Services.Debug.LogInfo("UpdateContentLogo", MisaTro.Services.Debug.LogTag.Untagged);

            // The old texture is destroyed before the new one is built, so the two do not coexist.
            // Unity's Destroy completes at the end of the frame, so the unload waits one frame in
            // order to release it.
            DestroyUnityObjects();
                       
            DelayedAction.PerformAfterFrames(1, () =>
            {
                Resources.UnloadUnusedAssets();
            });
                   
            ContentImage = AssetConverter.ToTexture2D(image);
            
            // UI should not be update if view is not showing
            if (Controller != null)
            {
                Controller.OnDataChanged();
            }
        }    
             
        private void DestroyUnityObjects()
        {
            if (ContentImage != null)
            {
                UnityEngine.Object.Destroy(ContentImage);
                ContentImage = null;
            }
        }
        
        
        void OnContentDataChanged(MisaTro.Services.Notification notification)
        {
        }

    }

}
