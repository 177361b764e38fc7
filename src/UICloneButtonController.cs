/*
 * One button of a UICloneButtonSet: a view controller whose view shows an image, a label and a
 * background tinted from the current ElvatorPalette for its active, disabled or selected state.
 * A tap runs the button's action, unless the button is inactive or one of its check states
 * (native popup, spinner, tab menu not ready, nav-bar stack transitioning) blocks it.
 */
using UnityEngine;
using JaldaTor.Control;
using Elvator.UI.Master;
using Elvator.UI.NavBar;
using Elvator.UI.Shared;
using Elvator.UI.TabMenu;

public class UICloneButtonController : UIViewControllerDynamic
{
    public delegate void ButtonPressed();

    /// <summary>
    /// Conditions checked at tap time; a tap is ignored while any listed one holds.
    /// </summary>
    public enum buttonCheckState
    {
        native,
        spinner,
        tabMenu,
        navBarStack
    }

    #region Outlets
    [UIOutlet("Button")]
    public UIButton Button { get; set; }

    [UIOutlet("Image")]
    public UITexture Image { get; set; }

    [UIOutlet("Label")]
    public UILabel Label { get; set; }

    [UIOutlet("Background")]
    public UISprite Background { get; set; }
    #endregion

    /// <summary>
    /// Last data given to SetButton; every colour update reuses it, so state changes made before
    /// SetButton recolour nothing.
    /// </summary>
    protected UICloneButtonSet.ButtonData srcData;

    private ButtonPressed buttonAction;
    /// <summary>
    /// Empty means no checks; SetCheckStateList turns null into empty so IsBlocked can loop without
    /// a null test.
    /// </summary>
    private buttonCheckState[] checkStates = new buttonCheckState[0];
    private bool isActive = true;
    private bool isSelected;

    /// <summary>
    /// Label text is always set, but the image and its atlas rect only when the data has an image,
    /// so image-less data keeps the previous texture.
    /// </summary>
    public void SetButton(UICloneButtonSet.ButtonData data)
    {
        srcData = data;

        if (Label != null)
        {
            Label.text = data.label;
        }

        if (Image != null && data.image != null)
        {
            Image.mainTexture = data.image;

            if (data.useRectForAtlas)
            {
                Rect r = data.rectForAtlas;
                float w = data.image.width;
                float h = data.image.height;
                // Converts the atlas rect in pixels, whose y counts from the top, to a UV rect
                // whose y counts from the bottom: in a 256x256 image, rect (0, 64, 128, 64) gives
                // (0, 0.5, 0.5, 0.25).
                Image.uvRect = new Rect(r.x / w, 1 - r.y / h - r.height / h, r.width / w, r.height / h);
            }
        }

        UpdateColours(srcData);
    }

    public void SetButtonAction(ButtonPressed action)
    {
        buttonAction = action;
    }

    public void SetCheckStateList(buttonCheckState[] states)
    {
        checkStates = states ?? new buttonCheckState[0];
    }

    public void SetButtonActive(bool active)
    {
        // Stored as well as passed to the UIButton, so SetButtonClicked also refuses calls made
        // from code while inactive.
        isActive = active;

        if (Button != null)
        {
            Button.isEnabled = active;
        }

        UpdateColours(srcData);
    }

    public void SetButtonStateSelected(bool selected)
    {
        isSelected = selected;
        UpdateColours(srcData);
    }

    /// <summary>
    /// Can be called from code as well as by a tap. OnClicked runs before the action, so a
    /// subclass's selection change is in place when the action runs.
    /// </summary>
    public void SetButtonClicked()
    {
        if (!isActive || IsBlocked())
        {
            return;
        }

        OnClicked();

        if (buttonAction != null)
        {
            buttonAction();
        }
    }

    [UIAction("ButtonPressed")]
    public void OnButtonPressed()
    {
        SetButtonClicked();
    }

    public void ForceReskin()
    {
        UpdateColours(srcData);
    }

    /// <summary>
    /// Spreads the buttons evenly along the width of the parent's widget (or the screen), inside the borders.
    /// </summary>
    public virtual void SetButtonPlacement(GameObject parent, int i, int count, Vector2 borders)
    {
        if (!IsViewLoaded || count <= 0)
        {
            return;
        }

        UIWidget area = parent.GetComponent<UIWidget>();
        // Example: a parent width of 1000 and borders.x of 50 give 900; with count 3 the step is
        // 300, and buttons 0, 1 and 2 sit at x -300, 0 and 300, at height borders.y.
        float width = (area != null ? area.width : Screen.width) - borders.x * 2;
        float step = width / count;

        ViewInstafab.View.transform.localPosition = new Vector3(-width / 2 + step * (i + 0.5f), borders.y, 0);
    }

    protected virtual void OnClicked()
    {
    }

    protected virtual void UpdateColours(UICloneButtonSet.ButtonData buttonData)
    {
        // The palette is fetched on each call, so ForceReskin picks up a palette change. Nothing
        // happens before SetButton, when the current palette is not an ElvatorPalette, or before
        // the view loads.
        ElvatorPalette palette = UIPaletteController.CurrentPalette as ElvatorPalette;

        if (buttonData == null || palette == null || !IsViewLoaded)
        {
            return;
        }

        if (Image != null)
        {
            // Disabled wins over selected: an inactive, selected button shows its disabled tint.
            Image.color = palette.GetIndex(!isActive ? buttonData.imageDisabledTint : isSelected ? buttonData.imageSelectedTint : buttonData.imageActiveTint);
        }

        if (Label != null)
        {
            Label.color = palette.GetIndex(!isActive ? buttonData.textDisabledColour : isSelected ? buttonData.textSelectedColour : buttonData.textActiveColour);
        }

        if (Background != null)
        {
            Background.color = palette.GetIndex(!isActive ? buttonData.backgroundDisabledTint : isSelected ? buttonData.backgroundSelectedTint : buttonData.backgroundActiveTint);
        }
    }

    /// <summary>
    /// Returns true at the first listed state that holds, so the order of the list doesn't change
    /// the result.
    /// </summary>
    private bool IsBlocked()
    {
        UIMasterController master = UIMasterController.Instance;

        foreach (buttonCheckState state in checkStates)
        {
            switch (state)
            {
                case buttonCheckState.native:
                    if (master.IsNativePopupActive()) return true;
                    break;
                case buttonCheckState.spinner:
                    if (master.IsSpinnerActive()) return true;
                    break;
                case buttonCheckState.tabMenu:
                    if (!((TabMenuController)master.Library.TabMenu.Controller).ISReadyToSelectNewTab()) return true;
                    break;
                case buttonCheckState.navBarStack:
                    if (((NavBarViewController)master.Library.NavBar.Controller).Stack.IsTransitioning) return true;
                    break;
            }
        }

        return false;
    }
}
