/*
 * Clone button of a tab bar: a click selects this button and deselects its sibling buttons in the
 * same UICloneButtonSet.
 */
using UnityEngine;

public class UICloneButtonControllerTab : UICloneButtonController
{
    protected override void OnClicked()
    {
        UICloneButtonSet set = transform.parent != null ? transform.parent.GetComponent<UICloneButtonSet>() : null;

        if (set != null)
        {
            foreach (UICloneButtonController button in set.buttons)
            {
                button.SetButtonStateSelected(button == this);
            }
        }
        else
        {
            SetButtonStateSelected(true);
        }
    }
}
