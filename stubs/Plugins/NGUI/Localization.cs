// Stand-in for NGUI's Localization (with this project's local addition GetNormalized) and UILocalize.
// A language file is a TextAsset of "key = value" lines ("//" starts a comment line, "\n" in a value is a line
// break); keys are looked up exactly as given ("#Key"), and a missing key comes back as itself.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public static void Load(TextAsset asset)
	{
		var dict = new Dictionary<string, string>();
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			dict[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		mDictionary = dict;
		foreach (UILocalize loc in new List<UILocalize>(UILocalize.active)) loc.OnLocalize();
	}

	public static string Get(string key)
	{
		string val;
		return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
	}

	// The text of key padded with spaces on both sides to the length of the longest text among otherKeys, so that
	// texts that replace one another in a label (Show/Hide) keep one width.
	public static string GetNormalized(string key, string[] otherKeys)
	{
		string text = Get(key) ?? "";
		int len = text.Length;
		if (otherKeys != null)
			foreach (string k in otherKeys)
				len = System.Math.Max(len, (Get(k) ?? "").Length);
		return text.PadLeft(text.Length + (len - text.Length) / 2).PadRight(len);
	}
}

public class UILocalize : MonoBehaviour
{
	internal static readonly List<UILocalize> active = new List<UILocalize>();

	public string key;

	bool mStarted;

	public string value
	{
		set
		{
			UILabel label = GetComponent<UILabel>();
			if (label != null) label.text = value;
		}
	}

	void OnEnable()
	{
		active.Add(this);
		if (mStarted) OnLocalize();
	}

	void OnDisable() { active.Remove(this); }

	void Start()
	{
		mStarted = true;
		OnLocalize();
	}

	internal void OnLocalize()
	{
		if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
	}
}
