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
                if (basketItem != null) return basketItem.Content.Title;
                return Item != null ? Item.Key : string.Empty;
            }
        }

        public string Availability
        {
            get { return Item != null ? LocalizationCenter.Localize("#Goodies_Status_" + Item.Status) : string.Empty; }
        }

        public int SubItemCount { get { return Item != null ? Item.SubItemCount : 0; } }
        public BasketItemStatus Status { get { return Item != null ? Item.Status : BasketItemStatus.DELETED; } }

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
