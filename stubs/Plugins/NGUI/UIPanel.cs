// Stand-in for NGUI's UIPanel, UIDrawCall (its Clipping enum) and UIRoot.
// Headless: a panel keeps its depth, alpha and clip region (centre x/y, size z/w, plus clipOffset, which scrolling
// moves against the panel's position); there are no draw calls to build. IsVisible culls a widget as NGUI does.
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
}

public class UIPanel : UIRect
{
	[SerializeField] int mDepth;
	[SerializeField] float mAlpha = 1f;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public override float alpha { get { return mAlpha; } set { mAlpha = value < 0f ? 0f : (value > 1f ? 1f : value); } }
	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public float width { get { return mClipping != UIDrawCall.Clipping.None ? mClipRange.z : Screen.width; } }
	public float height { get { return mClipping != UIDrawCall.Clipping.None ? mClipRange.w : Screen.height; } }

	// A widget is seen when its rectangle (centre pivot) overlaps the clip region of this panel and of every panel
	// above it that clips (SoftClip, TextureMask; ConstrainButDontClip does not).
	public bool IsVisible(UIWidget w)
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p == null || (p.mClipping != UIDrawCall.Clipping.SoftClip && p.mClipping != UIDrawCall.Clipping.TextureMask)) continue;
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			for (int i = 0; i < 4; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f * w.width : 0.5f * w.width, i < 2 ? -0.5f * w.height : 0.5f * w.height, 0f);
				Vector3 c = t.InverseTransformPoint(w.transform.TransformPoint(corner));
				minX = System.Math.Min(minX, c.x); maxX = System.Math.Max(maxX, c.x);
				minY = System.Math.Min(minY, c.y); maxY = System.Math.Max(maxY, c.y);
			}
			float cx = p.mClipRange.x + p.mClipOffset.x, cy = p.mClipRange.y + p.mClipOffset.y;
			if (maxX <= cx - p.mClipRange.z * 0.5f || minX >= cx + p.mClipRange.z * 0.5f || maxY <= cy - p.mClipRange.w * 0.5f || minY >= cy + p.mClipRange.w * 0.5f) return false;
		}
		return true;
	}

	public void SetRect(float x, float y, float width, float height)
	{
		mClipRange = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
	}

	// Nothing is drawn headless, so there are no draw calls to invalidate or rebuild.
	public void Invalidate(bool includeChildren) { }
	public void Refresh() { }
	public void RebuildAllDrawCalls() { }
}

public class UIRoot : MonoBehaviour
{
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	// The virtual screen height: the real one kept within minimumHeight..maximumHeight.
	public int activeHeight
	{
		get { return System.Math.Min(maximumHeight, System.Math.Max(minimumHeight, System.Math.Max(2, Screen.height))); }
	}

	public float pixelSizeAdjustment { get { return GetPixelSizeAdjustment(Screen.height); } }

	public float GetPixelSizeAdjustment(int height)
	{
		height = System.Math.Max(2, height);
		if (height < minimumHeight) return (float)minimumHeight / height;
		if (height > maximumHeight) return (float)maximumHeight / height;
		return 1f;
	}
}
