/*
 * Disposable data for one goodies cell: title, availability, icon, sub-item count, status and the
 * underlying basket item.
 */
using System;
using UnityEngine;
using TaldeVex.Domain.Model;

namespace Elvator.UI.Goodies
{
    public interface IGoodiesCellData : IDisposable
    {
        string Title { get; }
        string Availability { get; }
        Texture2D Icon { get; }
        int SubItemCount { get; }
        BasketItemStatus Status { get; }
        IBasketListable Item { get; }
    }
}
