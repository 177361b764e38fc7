/*
 * Tab menu button that mostly passes its work to UICloneButtonControllerTab. On reskin it ignores
 * the palette passed in and reapplies colours from the stored srcData. UpdateColours casts the
 * current palette to ElvatorPalette before calling the base, and placement is left entirely to the
 * base class.
 */
using UnityEngine;
using MisaTro;
using MisaTro.Services;
using JaldaTor.Control;
using Elvator.UI.Menu;
using Elvator.UI.Shared;
     
public class TabMenuButtonController : UICloneButtonControllerTab , IOverlay
{
    /// <summary>
    /// upLine
    /// </summary>
    #region Outlets
    [UIOutlet("UPLine")]
    public UISprite UPLine { get; set; }

    #endregion
    
    protected override void OnAppReskin(UIPalette basePalette)
    {
        UnityEngine.Debug.Log("TabMenuButtonController OnAppReskin");
        // Uses the button's stored srcData, so colours follow the same data the button was built
        // with.
        UpdateColours(srcData);
    }

    protected override void UpdateColours(UICloneButtonSet.ButtonData buttonData)
    {
        // The cast throws if the current palette is not an ElvatorPalette, and then the base
        // colouring never runs.
        Elvator.UI.Shared.ElvatorPalette palette = (Elvator.UI.Shared.ElvatorPalette)(UIPaletteController.CurrentPalette);

        base.UpdateColours (buttonData);
    }

    /// <summary>
    /// позиционируем
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="i">место в мене</param>
    /// <param name="count">кол.элементов в меню</param>
    /// <param name="borders">не исп</param>
    public override void SetButtonPlacement( GameObject parent , int i , int count , Vector2 borders )
    {
        base.SetButtonPlacement(parent, i, count, borders);
   }
}
