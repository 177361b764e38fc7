// Stand-in for NGUI's touch and input components: UICamera (Notify and Swipe: the host's taps and swipes), UIButtonColor, UIButton,
// UIEventListener, UIForwardEvents, UIInput, UIPopupList and UIToggle.
// Headless: a tap is UICamera.Notify(go, "OnClick", null), a swipe UICamera.Swipe; typing sets UIInput.value, Submit() ends the entry.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// Sends an NGUI event (OnClick, OnPress, OnSelect, OnDrag, ...) to the components of an active object.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// A touch pressed on go, moved by delta in ten steps and lifted: NGUI sends the press and every drag to the pressed object.
	public static void Swipe(GameObject go, Vector2 delta)
	{
		Notify(go, "OnPress", true);
		for (int i = 0; i < 10; i++) Notify(go, "OnDrag", new Vector2(delta.x / 10f, delta.y / 10f));
		Notify(go, "OnPress", false);
	}
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	protected State mState = State.Normal;
	Color mDefaultColor;
	bool mInitDone;

	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set
		{
			Init();
			mDefaultColor = value;
			if (mState == State.Normal) Apply();
		}
	}

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = w != null ? w.color : Color.white;
	}

	public void SetState(State state)
	{
		Init();
		mState = state;
		Apply();
	}

	// Colours change at once: there is nothing to see fade.
	void Apply()
	{
		UIWidget w = tweenTarget ? tweenTarget.GetComponent<UIWidget>() : null;
		if (w == null) return;
		w.color = mState == State.Hover ? hover : mState == State.Pressed ? pressed : mState == State.Disabled ? disabledColor : mDefaultColor;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (mState != State.Disabled) SetState(isPressed ? State.Pressed : State.Normal);
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>
	/// Unlike NGUI, which reads and switches the collider, this reads only the component's enabled
	/// flag and the Disabled state, and setting it changes just the state and colour.
	/// </summary>
	public bool isEnabled
	{
		get { return enabled && mState != State.Disabled; }
		set { if (value != isEnabled) SetState(value ? State.Normal : State.Disabled); }
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public VectorDelegate onDrag;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}

public class UIForwardEvents : MonoBehaviour
{
	public GameObject target;
	public bool onClick;
	public bool onPress;
	public bool onDrag;

	void OnClick() { if (onClick && target) target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver); }
	void OnPress(bool pressed) { if (onPress && target) target.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver); }
	void OnDrag(Vector2 delta) { if (onDrag && target) target.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver); }
}

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }

	public static UIInput current;

	public UILabel label;
	public InputType inputType = InputType.Standard;
	public Color activeTextColor = Color.white;
	public Color selectionColor = new Color(1f, 223f / 255f, 141f / 255f, 0.5f);
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	string mDefaultText;
	bool mInitDone;

	// The text the label shows while the input is empty; by default the label's own starting text.
	public string defaultText
	{
		get { Init(); return mDefaultText; }
		set { Init(); mDefaultText = value; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue; }
		set
		{
			Init();
			value = value ?? "";
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			Fire(onChange);
		}
	}

	void Start() { Init(); UpdateLabel(); }

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (label != null && mDefaultText == null) mDefaultText = label.text;
	}

	void UpdateLabel()
	{
		if (label == null) return;
		if (string.IsNullOrEmpty(mValue)) label.text = mDefaultText ?? "";
		else label.text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
	}

	// Ends the entry as the keyboard's Done key does.
	public void Submit() { Fire(onSubmit); }

	void Fire(List<EventDelegate> list)
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}
}

/// <summary>
/// NGUI's popup opens a list of its items on a click; this class has no click handler and shows
/// nothing, so the selection changes only when value is set, and items is never consulted.
/// </summary>
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			mIsActive = value;
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}

	/// <summary>
	/// This toggle has no group, so turning it on leaves other toggles as they are, unlike NGUI's
	/// grouped toggles, which switch the rest of their group off.
	/// </summary>
	void OnClick() { if (enabled) value = !value; }
}
