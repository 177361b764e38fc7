// Stand-in for NGUI's UIRect, UIWidget, UILabel, UISprite and UITexture (Tasharen NGUI 3.x).
// Headless: nothing is drawn; widgets keep colour, alpha, size, depth, text and texture, and anchors lay out
// a widget's rectangle (centre pivot, scale ignored) against the anchor targets' rectangles.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	protected bool isAnchored
	{
		get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; }
	}

	public void SetAnchor(Transform t)
	{
		leftAnchor = new AnchorPoint { target = t };
		rightAnchor = new AnchorPoint(1f) { target = t };
		bottomAnchor = new AnchorPoint { target = t };
		topAnchor = new AnchorPoint(1f) { target = t };
		UpdateAnchors();
	}

	// Anchor targets are read afresh on every UpdateAnchors, so there is no cache to reset.
	public void ResetAnchors() { }

	public void ResetAndUpdateAnchors()
	{
		ResetAnchors();
		UpdateAnchors();
	}

	public virtual void UpdateAnchors() { }

	protected virtual void Start()
	{
		if (isAnchored) UpdateAnchors();
	}

	// Anchors follow their targets every frame (NGUI's "OnUpdate" anchor mode).
	public void Update()
	{
		if (isAnchored) UpdateAnchors();
	}
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	[SerializeField] protected Texture mTexture;
	[SerializeField] protected Material mMat;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int width { get { return mWidth; } set { mWidth = Math.Max(2, value); } }
	public int height { get { return mHeight; } set { mHeight = Math.Max(2, value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public virtual Texture mainTexture { get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); } set { mTexture = value; } }
	public Material material { get { return mMat; } set { mMat = value; } }

	// x, y: bottom-left corner in the parent's space; the widget's pivot is its centre.
	public void SetRect(float x, float y, float width, float height)
	{
		this.width = (int)Math.Round(width);
		this.height = (int)Math.Round(height);
		transform.localPosition = new Vector3(x + width * 0.5f, y + height * 0.5f, transform.localPosition.z);
	}

	public virtual void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null)
		{
			width = tex.width;
			height = tex.height;
		}
	}

	// No colliders headless: touches reach widgets through UICamera.Notify.
	public void ResizeCollider() { }

	public override void UpdateAnchors()
	{
		Vector3 pos = transform.position;
		float l = pos.x - mWidth * 0.5f, r = pos.x + mWidth * 0.5f, b = pos.y - mHeight * 0.5f, t = pos.y + mHeight * 0.5f;
		bool hasL = Side(leftAnchor, true, ref l), hasR = Side(rightAnchor, true, ref r);
		bool hasB = Side(bottomAnchor, false, ref b), hasT = Side(topAnchor, false, ref t);
		if (hasL && !hasR) r = l + mWidth;
		if (hasR && !hasL) l = r - mWidth;
		if (hasB && !hasT) t = b + mHeight;
		if (hasT && !hasB) b = t - mHeight;
		if (hasL && hasR) width = (int)Math.Round(r - l);
		if (hasB && hasT) height = (int)Math.Round(t - b);
		if (hasL || hasR || hasB || hasT) transform.position = new Vector3((l + r) * 0.5f, (b + t) * 0.5f, pos.z);
	}

	static bool Side(AnchorPoint ap, bool horizontal, ref float value)
	{
		if (ap == null || !ap.target) return false;
		float min, max;
		NGUITools.WorldRect(ap.target, horizontal, out min, out max);
		value = min + (max - min) * ap.relative + ap.absolute;
		return true;
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
}

public class UISprite : UIWidget { }

public class UITexture : UIWidget
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Rect uvRect { get { return mRect; } set { mRect = value; } }
}
