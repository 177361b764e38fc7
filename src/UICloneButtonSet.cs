/*
 * Builds a row of cloned buttons under this object from a prefab, taking each button's look from
 * the buttonData entries whose names match a requested list. GenerateButtons creates one prefab
 * instance per matched name. It loads the instance's view, reparents it, applies the ButtonData,
 * records the controller in buttons, and then lays every button out through PlaceButtons. The
 * name-based setters find buttons case-insensitively through GetButton and log a message when
 * there is no match. The buttons list is the shared state: ClearButtons destroys and empties it,
 * while GenerateButtons only appends, so generating twice without clearing keeps the older buttons
 * in the layout.
 */
using UnityEngine;

using System.Collections.Generic;

using Elvator.UI.Shared;

/// <summary>
/// Maintains a reposnsive set of UICloneButton objects based on prefabs
/// </summary>
public class UICloneButtonSet : MonoBehaviour
{
    public GameObject cloneButtonPrefab;

    /// <summary>
    /// Passed unchanged to each controller's SetButtonPlacement, along with the button's index and
    /// the total count.
    /// </summary>
    public Vector2 borders;

    /// <summary>
    /// Describes a button, including images and colours
    /// </summary>
    [System.Serializable]
    public class ButtonData
    {
		public string name;
		public Texture image;
        public bool useRectForAtlas;
        public Rect rectForAtlas;
        public string label;
        public Texture selectionImageEffect;
        public bool useRectForAtlasSelectionEffect;
        public Rect rectForAtlasSelectionEffect;
        public RectCoordinatesForAtlas[] rectCoordinatesForAtlas;
        public RectCoordinatesForAtlas[] rectCoordinatesForAtlasSelectionEffect;
        public ElvatorPalette.ePaletteColor imageActiveTint;
        public ElvatorPalette.ePaletteColor imageDisabledTint;
        public ElvatorPalette.ePaletteColor imageSelectedTint;
        public ElvatorPalette.ePaletteColor textActiveColour;
        public ElvatorPalette.ePaletteColor textDisabledColour;
        public ElvatorPalette.ePaletteColor textSelectedColour;
        public ElvatorPalette.ePaletteColor backgroundActiveTint;
        public ElvatorPalette.ePaletteColor backgroundDisabledTint;
		public ElvatorPalette.ePaletteColor backgroundSelectedTint;
        
        public ButtonData()
        {

        }

        /// <summary>
        /// Copies field by field. The two RectCoordinatesForAtlas arrays and the textures are
        /// assigned by reference, so the copy shares those instances with srcData.
        /// </summary>
        public ButtonData(ButtonData srcData)
        {
			this.name = srcData.name;
            this.image = srcData.image;
            this.label = srcData.label;
            this.selectionImageEffect = srcData.selectionImageEffect;
            this.useRectForAtlas = srcData.useRectForAtlas;
            this.rectForAtlas = srcData.rectForAtlas;
            this.useRectForAtlasSelectionEffect = srcData.useRectForAtlasSelectionEffect;
            this.rectForAtlasSelectionEffect = srcData.rectForAtlasSelectionEffect;
            this.rectCoordinatesForAtlas = srcData.rectCoordinatesForAtlas;
            this.rectCoordinatesForAtlasSelectionEffect = srcData.rectCoordinatesForAtlasSelectionEffect;
            this.imageActiveTint = srcData.imageActiveTint;
            this.imageDisabledTint = srcData.imageDisabledTint;
            this.imageSelectedTint = srcData.imageSelectedTint;
            this.textActiveColour = srcData.textActiveColour;
            this.textDisabledColour = srcData.textDisabledColour;
            this.textSelectedColour = srcData.textSelectedColour;
            this.backgroundActiveTint = srcData.backgroundActiveTint;
            this.backgroundDisabledTint = srcData.backgroundDisabledTint;
			this.backgroundSelectedTint = srcData.backgroundSelectedTint;
		}
    }

    /// <summary>
    /// Pairs a name with an atlas rectangle. ButtonData holds one array of these for the image and
    /// one for the selection effect.
    /// </summary>
    [System.Serializable]
    public class RectCoordinatesForAtlas
    {
        public string name;
        public Rect rectForAtlas;
    }

    public ButtonData[] buttonData;

    /// <summary>
    /// Holds controllers in creation order, and that order gives each button's index in
    /// PlaceButtons. GetButton matches on the controller's GameObject name, which GenerateButtons
    /// sets to the buttonData name.
    /// </summary>
    public List<UICloneButtonController> buttons = new List<UICloneButtonController>();

    void Start()
    {
    }

    public void ClearButtons()
    {
        // The check only skips the loop, since clearing an empty list would change nothing.
        if (buttons.Count > 0)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].HideView();

				// Unity defers Object.Destroy to the end of the frame, but the list is cleared at
				// once, so lookups stop finding these buttons immediately.
				UnityEngine.Object.Destroy(buttons[i].gameObject);
            }

            buttons.Clear();
        }
    }

    public void GenerateButtons(string buttonNameList)
    {
        // Splits on commas only and does not trim spaces. "Play, Stop" yields " Stop", which
        // matches no buttonData name and is skipped silently.
        string[] names = buttonNameList.Split(",".ToCharArray());

        GenerateButtons(names);
    }

    /// <summary>
    /// Generates a set of buttons based on the names passed - names need to correlate to names in buttonData
    /// </summary>
    /// <param name="buttonNames"></param>
    public void GenerateButtons(string[] buttonNames)
    {
        // Buttons are created in the order of buttonNames, not buttonData. A name given twice
        // creates two buttons, but GetButton only ever returns the first.
        foreach( string singleName in buttonNames )
        {
            for( int i=0; i< buttonData.Length; i++ )
            {
                // The comparison is ordinal and ignores case, so "play" matches "Play". The break
                // means that when buttonData has duplicate names, the earliest entry wins.
                if (string.Compare(singleName, buttonData[i].name, System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    GameObject obj = (GameObject)Instantiate(cloneButtonPrefab);

                    obj.transform.parent = transform;

                    // LoadView is called before ViewInstafab.View is accessed on the next lines.
                    obj.GetComponent<UICloneButtonController>().LoadView();

                    // The view is moved directly under this set as a sibling of its controller
                    // object, and is named "<name>_CloneButton".
                    obj.GetComponent<UICloneButtonController>().ViewInstafab.View.transform.parent = transform;
                    obj.GetComponent<UICloneButtonController>().ViewInstafab.View.name = buttonData[i].name + "_CloneButton";

                    obj.GetComponent<UICloneButtonController>().SetButton(buttonData[i]);

                    // This GameObject name is what GetButton later compares against.
                    obj.name = buttonData[i].name;

                    buttons.Add(obj.GetComponent<UICloneButtonController>());

                    break;
                }
            }
        }

        // Placement runs once after all buttons exist, so each one receives the final count.
        PlaceButtons();
    }

    /// <summary>
    /// Set the button response action
    /// </summary>
    /// <param name="buttonName"></param>
    /// <param name="buttonAction"></param>
    public void SetButtonAction( string buttonName, UICloneButtonController.ButtonPressed buttonAction )
    {
        UICloneButtonController button = GetButton(buttonName);

        if (button != null)
        {
            button.SetButtonAction(buttonAction);
        }
        else
        {
            Debug.Log("Failed to find button (" + buttonName + ") to assign action");
        }
    }

    /// <summary>
    /// Sets the check state list for a specific button
    /// </summary>
    /// <param name="buttonName"></param>
    /// <param name="states"></param>
    public void SetCheckStateList(string buttonName, UICloneButtonController.buttonCheckState[] states)
    {
        UICloneButtonController button = GetButton(buttonName);

        if (button != null)
        {
            button.SetCheckStateList(states);
        }
        else
        {
            Debug.Log("Failed to find button (" + buttonName + ") to SetButtonActionControlRule");
        }
    }

    /// <summary>
    /// Gets a specific UICloneButtonController from the set
    /// </summary>
    /// <param name="buttonName"></param>
    /// <returns></returns>
    UICloneButtonController GetButton(string buttonName)
    {
        // Linear search that returns the first case-insensitive match, or null when there is none.
        // Every caller checks for null.
        foreach( UICloneButtonController button in buttons )
        {
            if (string.Compare(button.name, buttonName, System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                return button;
            }
        }

        return null;
    }

    /// <summary>
    /// Set a specific button active state
    /// </summary>
    /// <param name="buttonName"></param>
    /// <param name="active"></param>
    public void SetButtonActive(string buttonName, bool active)
    {
        UICloneButtonController button = GetButton(buttonName);

        if (button != null)
        {
            button.SetButtonActive(active);
        }
        else
        {
            Debug.LogWarning("Failed to find button (" + buttonName + ") to assign active status");
        }
    }

    public void SetButtonClicked(string buttonName)
    {
        UICloneButtonController button = GetButton(buttonName);

        if (button != null)
        {
            button.SetButtonClicked();
        }
        else
        {
            Debug.LogWarning("Failed to find button (" + buttonName + ") to click");
        }
    }

    /// <summary>
    /// Set a specific button selected state
    /// </summary>
    /// <param name="buttonName"></param>
    /// <param name="selected"></param>
    public void SetButtonSelected(string buttonName, bool selected)
    {
        UICloneButtonController button = GetButton(buttonName);

        if (button != null)
        {
            button.SetButtonStateSelected(selected);
        }
        else
        {
            Debug.LogWarning("Failed to find button (" + buttonName + ") to assign selected status");
        }
    }

    /// <summary>
    /// Spaces buttons correctly depending on state
    /// </summary>
    public void RepositionButtons()
    {
        // Reruns the same layout pass that GenerateButtons ends with, using the current list and
        // borders.
        PlaceButtons();
    }

    /// <summary>
    /// Reskin procedural elements in the circle (sometime texture atlased creates timing issues)
    /// </summary>
    public void ForceReskin()
    {
        // Forwards to every button currently in the list.
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].ForceReskin();
        }
    }

    /// <summary>
    /// Places buttons
    /// </summary>
    void PlaceButtons()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
			// Every button gets its index and the total. With three buttons, the calls pass
			// indices 0, 1 and 2, each with count 3.
			buttons[i].SetButtonPlacement(gameObject, i, buttons.Count, borders);
        }
    }
}
