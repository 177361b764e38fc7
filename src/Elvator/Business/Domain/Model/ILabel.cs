/*
 * A piece of text with its font size and colour.
 */
using MisaTro.Model;
using UnityEngine;

namespace Elvator.Business.Domain.Model
{
    public interface ILabel
    {
        string Text { get; }
        int FontSize { get; }
        Color TextColor { get; }
    }
}
