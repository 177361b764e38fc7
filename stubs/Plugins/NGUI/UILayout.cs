// Stand-in for NGUI's layout and scrolling: UIGrid, UITable, UIScrollView, UIDragScrollView, UICenterOnChild,
// UICenterOnClick, SpringPanel.
// Headless: Reposition lays the active children out in cells; a scroll view moves its panel (and the panel's
// clipOffset the other way); SpringPanel eases a panel to a position over real frames.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	// Cell i sits at (x * cellWidth, -y * cellHeight): rows run right, then down (Vertical: down, then right).
	public void Reposition()
	{
		int x = 0, y = 0;
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf) continue;
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				y++;
			}
		}
	}
}

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	// Children fill rows of `columns` cells (0: one row) from the top left; each column is as wide as its widest
	// child and each row as tall as its tallest, from the widgets under each child.
	public void Reposition()
	{
		var items = new List<Transform>();
		var mins = new List<Vector2>();
		var maxs = new List<Vector2>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf) continue;
			Vector2 min, max;
			if (!NGUITools.RelativeBounds(child, out min, out max)) min = max = Vector2.zero;
			items.Add(child);
			mins.Add(min);
			maxs.Add(max);
		}
		int cols = columns > 0 ? columns : System.Math.Max(1, items.Count);
		int rows = (items.Count + cols - 1) / cols;
		var colWidth = new float[cols];
		var rowHeight = new float[rows];
		for (int i = 0; i < items.Count; i++)
		{
			colWidth[i % cols] = System.Math.Max(colWidth[i % cols], maxs[i].x - mins[i].x);
			rowHeight[i / cols] = System.Math.Max(rowHeight[i / cols], maxs[i].y - mins[i].y);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < items.Count; c++)
			{
				int i = r * cols + c;
				items[i].localPosition = new Vector3(x + padding.x - mins[i].x, -(y + padding.y) - maxs[i].y, items[i].localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			y += rowHeight[r] + padding.y * 2f;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	public float momentumAmount = 35f;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	// Moves the content: the panel shifts by `relative`, its clip region the other way.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}

	public void Drag(Vector2 delta)
	{
		MoveRelative(new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f));
		UICenterOnChild center = GetComponentInChildren<UICenterOnChild>();
		if (center != null) center.Recenter();
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnDrag(Vector2 delta)
	{
		if (scrollView && enabled) scrollView.Drag(delta);
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start()
	{
		if (mCenteredObject == null) Recenter();
	}

	// Centres the active child nearest to the middle of the scroll view's panel.
	public void Recenter()
	{
		UIPanel panel = ScrollPanel();
		if (panel == null) return;
		Vector3 centre = PanelCentre(panel);
		Transform best = null;
		float bestDist = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;
			Vector3 d = child.position - centre;
			float dist = d.x * d.x + d.y * d.y;
			if (dist < bestDist)
			{
				bestDist = dist;
				best = child;
			}
		}
		if (best != null) CenterOn(best);
	}

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		mCenteredObject = target.gameObject;
		UIPanel panel = ScrollPanel();
		if (panel != null) SpringTo(panel, target, springStrength);
	}

	UIPanel ScrollPanel()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		return sv != null ? sv.panel : NGUITools.FindInParents<UIPanel>(gameObject);
	}

	static Vector3 PanelCentre(UIPanel panel)
	{
		return panel.transform.TransformPoint(new Vector3(panel.baseClipRegion.x + panel.clipOffset.x, panel.baseClipRegion.y + panel.clipOffset.y, 0f));
	}

	// Springs the panel so that target sits at the centre of its clip region, along the axes its scroll view moves.
	internal static void SpringTo(UIPanel panel, Transform target, float strength)
	{
		Transform parent = panel.transform.parent;
		Vector3 from = parent != null ? parent.InverseTransformPoint(target.position) : target.position;
		Vector3 to = parent != null ? parent.InverseTransformPoint(PanelCentre(panel)) : PanelCentre(panel);
		Vector3 offset = from - to;
		UIScrollView sv = panel.GetComponent<UIScrollView>();
		if (sv != null && !sv.canMoveHorizontally) offset.x = 0f;
		if (sv != null && !sv.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		SpringPanel.Begin(panel.gameObject, panel.transform.localPosition - offset, strength);
	}
}

public class UICenterOnClick : MonoBehaviour
{
	// A tap on an item centres it: through the UICenterOnChild above it, else by springing the clipping panel above it.
	void OnClick()
	{
		UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (center != null)
		{
			if (center.enabled) center.CenterOn(transform);
		}
		else if (panel != null && panel.clipping != UIDrawCall.Clipping.None) UICenterOnChild.SpringTo(panel, transform, 6f);
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, NGUITools.SpringFactor(strength, Time.deltaTime));
		Vector3 rest = after - target;
		bool done = rest.x * rest.x + rest.y * rest.y + rest.z * rest.z < 0.01f;
		if (done) after = target;
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = new Vector2(panel.clipOffset.x - (after.x - before.x), panel.clipOffset.y - (after.y - before.y));
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}
}
