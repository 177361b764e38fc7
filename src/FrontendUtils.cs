/*
 * Static helpers used across the client: recursive show, activate and search over a GameObject's
 * Transform hierarchy, renderer bounds, easing curves that reshape a 0..1 input, lerps scaled by
 * frame time, screen-percentage layout, wrapping arithmetic and small string checks. The hierarchy
 * helpers recurse through Transform children, so they also reach inactive descendants of a given
 * start object.
 */
using UnityEngine;
using System.Collections.Generic;
using MisaTro.Services;

public static class FrontendUtils
{
	// Frontend Utils
	public static void ShowRendererAndChildren(GameObject obj, bool show)
	{
		obj.renderer.enabled = show;
        Renderer[] childRenderers = obj.GetComponentsInChildren<Renderer>();
        foreach (Renderer childRenderer in childRenderers) 
        {
            // GetComponentsInChildren also returns obj's own renderer, so it is skipped to avoid
            // recursing on obj itself.
            if (childRenderer != obj.renderer) {
			    ShowRendererAndChildren(childRenderer.gameObject, show); 
            }
		}
	}
	
	public static void ActivateWithChildren(GameObject obj, bool activate)
	{
		obj.SetActive(activate);
		foreach (Transform child in obj.transform)
		{
		    // Children are set after the parent, so the whole subtree ends with the same
		    // activeSelf.
		    ActivateWithChildren(child.gameObject, activate);
		}
	}
	
	public static bool AreAnyChildrenActive(GameObject obj)
	{
		return AreAnyChildrenActiveChildren(obj, true);
	}
	
	/// <summary>
	/// isParent is true only for the top call, so the root's own activeSelf is ignored and any
	/// active descendant at any depth returns true.
	/// </summary>
	public static bool AreAnyChildrenActiveChildren(GameObject obj, bool isParent)
	{
		foreach (Transform child in obj.transform)
		{
			if (AreAnyChildrenActiveChildren(child.gameObject, false))
				return true;
		}
		
		if (isParent) return false;
		return obj.activeSelf;
	}
	
	public static float FramerateLerp(float src, float target, float lerp)
	{
		// The exponent is 1 at 30 fps, so there lerp is the per-frame fraction; lerp 0.9 gives t
		// 0.9 at 30 fps and about 0.949 at 60 fps.
		return Mathf.Lerp(src, target, Mathf.Pow(lerp, Time.deltaTime *  30));
	}
	
	public static float Lerp(float src, float target, float lerp)
	{ return src + (target - src) * lerp; }	
	
	public static float ScaleLerp(float src, float target, float lerp)
	{
		// Interpolates geometrically: lerp 0.5 from 1 to 4 gives 1 * 4^0.5 = 2.
		return src * Mathf.Pow(target/src, lerp);
	}
	
	public static float FramerateScaleLerp(float src, float target, float lerp)
	{
		// Like ScaleLerp with fraction lerp^deltaTime, without the 30 factor used by
		// FramerateLerp.
		return src * Mathf.Pow(target/src, Mathf.Pow(lerp, Time.deltaTime));
	}
	
	public static Vector3 FramerateLerp(Vector3 src, Vector3 target, float lerp)
	{
		return Vector3.Lerp(src, target, Mathf.Pow(lerp, Time.deltaTime * 30));
	}
	
	public static Quaternion FramerateLerp(Quaternion src, Quaternion target, float lerp)
	{		
		return Quaternion.Lerp(src, target, Mathf.Pow(lerp, Time.deltaTime * 30));
	}

	public static float SmoothLerp(float lerpIn)
	{
		// Cosine ease: 0 → 0, 0.5 → 0.5, 1 → 1, slow at both ends.
		return	-Mathf.Cos(lerpIn * Mathf.PI) * 0.5f + 0.5f;
	}
	
	public static float BounceLerp(float lerpIn)
	{
		// Rises and falls: 0 → 0, 0.5 → 1, 1 → 0, steepest at the ends.
		return Mathf.Sin(lerpIn * Mathf.PI);
	}
	
	public static float SmoothUpDownLerp(float lerpIn)
	{
		// Same 0 → 1 → 0 shape but with zero slope at both ends and at the peak.
		return (1f - Mathf.Cos(lerpIn * Mathf.PI * 2f)) * 0.5f;
	}
		
	public static float FastOutInLerp(float lerpIn)
	{
		return Mathf.Sin(lerpIn * Mathf.PI) ;
	}
	
	public static float SmoothLerpRound(float lerpIn)
	{
		// Traced: 0 → 0.5, just under 0.5 → near 1, 0.5 → 0.5 again, 1 → 1; for inputs in 0..1 the
		// argument to Curve stays in 0..1.
		if (lerpIn < 0.5f)
		{
			return 1f - (Curve(lerpIn*2f) * 0.5f);
		}

	    return (0.5f + (Curve((1f-lerpIn)*2f) * 0.5f));	}
		
	/// <summary>
	/// Quarter-circle height; input outside -1..1 gives NaN from Sqrt of a negative.
	/// </summary>
	private	static float Curve(float val) {	return Mathf.Sqrt((1f-val*val));	}
	
	
	public static float SmoothLerpOut(float lerpIn)
	{
		// 0 → 0, 1 → 1, starting slowly and ending fast.
		return -Mathf.Cos(lerpIn * Mathf.PI * 0.5f) + 1f;
	}
	 
	public static float SmoothLerpIn(float lerpIn)
	{
		// Equals sin(lerpIn·π/2): 0 → 0, 1 → 1, starting fast and ending slowly.
		return -Mathf.Cos(Mathf.PI*0.5f + lerpIn * Mathf.PI * 0.5f);
	}
	
	public static Vector3 VectorScale(Vector3 vec, float scale)
	{
		return new Vector3(vec.x * scale, 
									vec.y * scale,
									vec.z * scale);
	}
	
	public static void InitArray<T>(T[] arr, T defaultValue)
	{
		InitArray(arr, arr.Length, defaultValue);
	}
	
	public static void InitArray<T>(T[] arr, int size, T defaultValue)
	{
		// size below arr.Length fills only a prefix; above it throws IndexOutOfRangeException.
		for (int i = 0; i < size; i++)
		{
			arr[i] = defaultValue;
		}
	}
	
	public static void DestroyArray(ref GameObject[] arr)
	{
		foreach (var obj in arr)
		{
			GameObject.DestroyObject(obj);
		}
		
		// Through ref, the caller's own variable is set to null.
		arr = null;
	}
	
	public static string GetGameObjectPath(GameObject obj)
	{
	    if (obj == null)
	    {
	        return "<NULL>";
	    }
	    
		// Builds from the leaf upward by prepending, e.g. "/Root/Panel/Button".
		string path = "/" + obj.name;
		while (obj.transform.parent != null)
		{
			obj = obj.transform.parent.gameObject;
			path = "/" + obj.name + path;
		}
		return path;
	}
	
	public static void StartAllFXLocally(GameObject targetObj, GameObject fxRoot)
	{
		ParticleSystem[] particles = fxRoot.GetComponentsInChildren<ParticleSystem>();
		if (targetObj)
		{
			// Places the effect at the target renderer's bounds centre rather than its pivot, then
			// copies its rotation.
			fxRoot.transform.position = targetObj.renderer.bounds.center;
			fxRoot.transform.rotation = targetObj.transform.rotation;
		}
		foreach (ParticleSystem ps in particles) ps.Play();
	}
	
	public static float XPerc(float x)
	{
		// Percent of screen width: 50 on a 1080-pixel-wide screen gives 540.
		return (x * Screen.width) / 100f;
	}
	
	public static float YPerc(float y)
	{
		return (y * Screen.height) / 100f;	
	}
	
	public static Rect RectFromPercents(float baseXPerc, float baseYPerc, float widthPerc, float heightPerc)
	{
		return new Rect(XPerc(baseXPerc), YPerc(baseYPerc) ,XPerc(widthPerc), YPerc(heightPerc));
	}
	
	public static int LoopingOffset(int src, int offset, int upperBound)
	{
		// One wrap only: src 2, offset -3, bound 5 gives offset 2 and result 4; an offset below
		// -upperBound leaves a negative sum, and C# % then returns a negative value.
		if (offset < 0) offset += upperBound;
		return (src + offset) % upperBound;
	}
	// FindObject Utils
	public static GameObject FindObjectAlways(string objName)
	{
		var rootList = new List<GameObject>();
		// FindObjectsOfType returns only active objects, so the search starts from active roots
		// and then walks Transform children, which also reaches inactive descendants.
		GameObject[] objs = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		
		foreach (var obj in objs)
		{
			if (obj.transform.parent == null)
				rootList.Add(obj);
		}
		
		foreach (var root in rootList)
		{
			var found = FindObjectFromRootAlways(root, objName);
			if (found)
				return found;
		}
		
		return null;
	}
	
	public static GameObject FindObjectFromRootAlways(GameObject rootObj, string objName)
	{
		// Depth-first pre-order; the first match in child order wins and later duplicates are
		// never seen.
		if (rootObj.name == objName)
			return rootObj;
		foreach (Transform child in rootObj.transform)
		{
			GameObject found = FindObjectFromRootAlways(child.gameObject, objName);
			if (found)
				return found;
		}
		return null;
	}
	
	public static List<T> FindComponentObjectsAlways<T>() where T : Component
	{
		var rootList = new List<GameObject>();
		GameObject[] objs = GameObject.FindObjectsOfType(typeof(GameObject))  as GameObject[];
		
		foreach (var obj in objs)
		{
			if (obj.transform.parent == null)
				rootList.Add(obj);
		}
		
		var fullList = new List<T>();
		
		foreach (GameObject root in rootList)
		{
			FindComponentObjectsAlways<T>(fullList, root);
		}
		
		return fullList;
	}
	
	public static void FindComponentObjectsAlways<T>(List<T> fullList, GameObject rootObj) where T : Component
	{
		// Post-order: descendants are added before their parent, so each root's entries run
		// deepest-first.
		foreach (Transform child in rootObj.transform)
		{
			FindComponentObjectsAlways<T>(fullList, child.gameObject);
		}
		
		if (rootObj.GetComponent<T>() != null)
			fullList.Add(rootObj.GetComponent<T>());
	}
	
	// Returns the bounds encapsulating all renderers of obj and its children.
	// NOTE: renderers on inactive objects are measured as well.
	public static void GetObjectsBounds(ref Bounds bound, GameObject objs)
	{
		GetObjectsBounds(ref bound, objs, true);
	}
	
	// If includeSelf is false, the renderer on objs itself is skipped and only its children are measured.
	public static void GetObjectsBounds(ref Bounds bound, GameObject objs, bool includeSelf)
	{
		if (objs == null) { MisaTro.Services.Debug.LogError("Null obj", MisaTro.Services.Debug.LogTag.Untagged); }
		Renderer[] renderers = objs.GetComponentsInChildren<Renderer>(true);
		// A zero-size first bounds is written to bound but does not count as the seed, so the next
		// renderer overwrites it rather than encapsulating the origin. If no renderer qualifies,
		// bound keeps the caller's value.
		bool isFirstTime = true;
		foreach (Renderer rend in renderers)
		{
			if (rend.gameObject != objs || includeSelf)
			{
				if (isFirstTime)
				{
					bound = rend.bounds;
					if (bound != new Bounds(Vector3.zero, Vector3.zero))
					{
						isFirstTime = false;
					}
				}
				else
				{
					bound.Encapsulate(rend.bounds);
				}
			}
		}
	}
	
	public static float PercToHudY(float perc)
	{
		// Maps 0 → 100 and 50 → 0.
		return 100 - (perc * 2.0f);
	}
	
	public static float AngleWrap(float ang)
	{
		// C# % keeps the dividend's sign, so -30 stays -30 and is shifted to 330; 725 becomes 5.
		ang = ang % 360;
		if (ang < 0)
			ang += 360;
		
		return ang;
	}
	
	public static float AnyWrap(float v, float wrap)
	{
		// AngleWrap with any period: v -1, wrap 4 gives 3.
		v = v % wrap;
		if (v < 0) v += wrap;
		return v;
	}
	public static void Assert(bool cond, string err)
	{
	}
	
	public static string GetPath(this Transform current)
	{
	    if (current.parent == null)
	        return "/" + current.name;
	    return current.parent.GetPath() + "/" + current.name;
	}
	
	public static T FindFirst<T>(GameObject rootObj) where T : Component
	{
		// Children are searched before rootObj, so a match deep in the first branch is returned
		// ahead of one on rootObj.
		foreach(Transform child in rootObj.transform)
		{
			T td = FindFirst<T>(child.gameObject);
			if(td != null)
				return td;
		}
		if (rootObj.GetComponent<T>() != null)
			return rootObj.GetComponent<T>();

		return null;		
	}
	
	public static Rect LerpRect(Rect start, Rect end, float lerp)
	{
		return new Rect(Mathf.Lerp(start.x, end.x, lerp), Mathf.Lerp(start.y, end.y, lerp), Mathf.Lerp(start.width, end.width, lerp), Mathf.Lerp(start.height, end.height, lerp));
	}
	
	public static bool IsValidEmail(string str)
	{
		string[] splits = str.Split(new char[] {'@'});
		
		// Requires exactly one '@' with text on both sides and no spaces; "a@b" passes, "a@@b"
		// fails.
		return (splits.Length == 2 &&
				splits[0].Length > 0 &&
				splits[1].Length > 0 &&
				!str.Contains(" "));
	}
	
	public static bool IsNumeric(string str)
	{
		int r;
		// Values outside the int range, decimals and empty strings return false.
		return int.TryParse(str, out r);
	}
	
	public static Color SetAlpha(Color srcCol, float alpha)
	{
		return new Color(srcCol.r, srcCol.g, srcCol.b, alpha);	
	}
	
	public static string GetIndexKey(string baseStr, int idx)
	{
		// Index is padded to at least two digits: ("slot", 3) gives "slot_03", 123 gives
		// "slot_123".
		return string.Format("{0}_{1:00}", baseStr, idx);
	}
}
