// Stand-in for the helpers of NGUI's NGUITools/NGUIMath that the other NGUI stand-ins share (not called by src).
using UnityEngine;

static class NGUITools
{
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// World-space extent of a rect along one axis: a widget's rectangle, a panel's clip region, else the point.
	public static void WorldRect(Transform t, bool horizontal, out float min, out float max)
	{
		Vector3 p = t.position;
		float c = horizontal ? p.x : p.y, half = 0f;
		UIWidget w = t.GetComponent<UIWidget>();
		UIPanel panel = w == null ? t.GetComponent<UIPanel>() : null;
		if (w != null) half = (horizontal ? w.width : w.height) * 0.5f;
		else if (panel != null)
		{
			half = (horizontal ? panel.width : panel.height) * 0.5f;
			if (panel.clipping != UIDrawCall.Clipping.None)
				c += horizontal ? panel.baseClipRegion.x + panel.clipOffset.x : panel.baseClipRegion.y + panel.clipOffset.y;
		}
		min = c - half;
		max = c + half;
	}

	// Bounds of every widget under root, relative to root (positions summed, scale and rotation ignored).
	public static bool RelativeBounds(Transform root, out Vector2 min, out Vector2 max)
	{
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		AddBounds(root, Vector3.zero, ref min, ref max);
		return min.x <= max.x;
	}

	static void AddBounds(Transform t, Vector3 offset, ref Vector2 min, ref Vector2 max)
	{
		if (!t.gameObject.activeSelf) return;
		UIWidget w = t.GetComponent<UIWidget>();
		if (w != null && w.enabled)
		{
			min = new Vector2(System.Math.Min(min.x, offset.x - w.width * 0.5f), System.Math.Min(min.y, offset.y - w.height * 0.5f));
			max = new Vector2(System.Math.Max(max.x, offset.x + w.width * 0.5f), System.Math.Max(max.y, offset.y + w.height * 0.5f));
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			AddBounds(c, offset + c.localPosition, ref min, ref max);
		}
	}

	public static float SpringFactor(float strength, float deltaTime)
	{
		return 1f - (float)System.Math.Exp(-strength * deltaTime);
	}
}
