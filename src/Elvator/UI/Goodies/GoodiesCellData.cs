/*
 * Wraps one goodies list entry for a cell, either a BasketItem or another listable entry such as a
 * bag, and converts its icon to a texture up front. Title and availability text are worked out
 * from the item on each read. Dispose destroys the icon texture the constructor made.
 */
using UnityEngine;

using JaldaTor.Control;
using MisaTro.Services;
using MisaTro.Unity;
using TaldeVex.Domain.Model;

namespace Elvator.UI.Goodies
{
    /// <summary>Cell data of a goodies list entry: a basket item or a goodie bag.</summary>
    public class GoodiesCellData : UIListCellData, IGoodiesCellData
    {
        public GoodiesCellData(IBasketListable item)
        {
            // A null item is allowed: texts fall back to empty, the count to 0 and the status to
            // DELETED.
            Item = item;
            if (item != null && AssetConverter.IsConvertibleToTexture2D(item.Icon))
                Icon = AssetConverter.ToTexture2D(item.Icon);
        }

        public IBasketListable Item { get; private set; }
        public Texture2D Icon { get; private set; }

        public string Title
        {
            get
            {
                BasketItem basketItem = Item as BasketItem;
                // Basket items take their title from their content; other entries use their key.
                if (basketItem != null) return basketItem.Content.Title;
                return Item != null ? Item.Key : string.Empty;
            }
        }

        public string Availability
        {
            get
            {
                if (Item == null) return string.Empty;
                // an unread item that is still active reads "New"
                BasketItem basketItem = Item as BasketItem;
                BasketItemStatus status = basketItem != null && !basketItem.Read && Item.Status == BasketItemStatus.ACTIVE ? BasketItemStatus.NEW : Item.Status;
                // The key is built from the enum name, as in #Goodies_Status_NEW, so each status
                // needs a matching localization entry.
                return LocalizationCenter.Localize("#Goodies_Status_" + status);
            }
        }

        public int SubItemCount { get { return Item != null ? Item.SubItemCount : 0; } }
        /// <summary>
        /// A missing item reports DELETED.
        /// </summary>
        public BasketItemStatus Status { get { return Item != null ? Item.Status : BasketItemStatus.DELETED; } }

        /// <summary>
        /// Destroys only the texture the constructor made.
        /// </summary>
        public override void Dispose()
        {
            if (Icon != null)
            {
                Object.Destroy(Icon);
                Icon = null;
            }
        }
    }
}
