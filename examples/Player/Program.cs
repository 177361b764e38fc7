// The host's part: the phone. Instantiates the App prefab, runs the engine's frame loop, prints the visible
// screen as text after each command and reads commands (tap, type, swipe, touch, tilt, gps, back, wait, cue, scan, quit) from stdin.
// Over the app it prints what the phone shows on top: a shown web view (with its page's links) and a mail composer opened by the last command,
// and each share that reached the Facebook, Twitter or WeChat stand-in since the last print, and [vibrate] when the last command made the phone vibrate.
// Usage: Player [DATA_DIR] [--server HOST:PORT] [--push CUE_ID]   (DATA_DIR: the app's persistent data, default ./playerdata;
// --push: the app opened from a tapped push notification carrying trigger cue CUE_ID)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using AndroidPlugins;
using Elvator.UI.NavBar;
using UnityEngine;
using Vuforia;

public static class Program
{
	const string Usage = "commands: tap NAME | type NAME TEXT | swipe NAME left|right | touch | tilt DEGREES | tilt flat | gps LAT LON | gps off | back | wait SECONDS | cue ID | scan NAME | quit";

	public static int Main(string[] args)
	{
		string data = "playerdata", server = null, push = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
			else if (args[i] == "--push" && i + 1 < args.Length) push = args[++i];
			else if (args[i].StartsWith("-")) { Console.Error.WriteLine("usage: Player [DATA_DIR] [--server HOST:PORT] [--push CUE_ID]"); return 2; }
			else data = args[i];
		}
		EngineHost.PersistentDataPath = Path.GetFullPath(data);
		if (server != null) SetServer(EngineHost.PersistentDataPath, server);
		// a tapped push notification starts the app with its extras in the launch intent
		if (push != null) UnityPlayer.currentActivity.Extras["triggerCueId"] = push;
		string log = Path.Combine(EngineHost.PersistentDataPath, "player.log");
		EngineHost.LogWriter = new StreamWriter(log, true) { AutoFlush = true };
		Console.WriteLine("persistent data: " + EngineHost.PersistentDataPath + " (log: " + log + ")");

		GameObject app = Resources.Load<GameObject>("App");
		if (app == null)
		{
			Console.Error.WriteLine("The App prefab is missing: no App.prefab in " + EngineHost.ResourcesPath + " (src/Resources/App.prefab).");
			return 1;
		}
		MoveSite(UnityEngine.Object.Instantiate(app) as GameObject, EngineHost.PersistentDataPath);
		Console.WriteLine(Usage);
		Settle();

		var input = new BlockingCollection<string>();
		new Thread(() =>
		{
			string l;
			while ((l = Console.ReadLine()) != null) input.Add(l);
			input.CompleteAdding();
		}) { IsBackground = true }.Start();

		while (!EngineHost.QuitRequested)
		{
			if (!Console.IsInputRedirected) Console.Write("> ");
			string line;
			// The app keeps running while the player waits for a command.
			while (!input.TryTake(out line, 16))
			{
				if (input.IsCompleted || EngineHost.QuitRequested) return 0;
				EngineHost.Frame();
			}
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) continue;
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			try
			{
				if (!Run(parts[0].ToLowerInvariant(), arg)) return 0;
			}
			catch (Exception ex) { Console.WriteLine("error: " + ex.Message); }
		}
		return 0;
	}

	const string EngineKey = "DataController.GameEngineUrl";

	static string CustomisationFile(string dataPath) => Path.Combine(dataPath, "Storage", "config_file_app_customisation.txt");

	// The game server the config names: the HOST:PORT of its game-engine URL.
	static string ConfigServer(IEnumerable<string> lines) =>
		lines.Where(l => l.StartsWith(EngineKey + "=")).Select(l => l.Substring(EngineKey.Length + 1).Split('/')[0]).LastOrDefault();

	// Every setting of the config that names its game server (the game-engine and movies URLs) is moved to server, in the
	// app-customisation file ConfigController lays over its config (it stays there for later starts).
	public static void SetServer(string dataPath, string server)
	{
		string[] config = Resources.Load<TextAsset>("Core/config").text.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
		string home = ConfigServer(config), file = CustomisationFile(dataPath);
		var moved = config.Where(l => !l.StartsWith(";") && l.Contains('=') && l.Contains(home)).Select(l => l.Replace(home, server)).ToList();
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		var kept = File.Exists(file) ? File.ReadAllLines(file).Where(l => !moved.Any(m => l.StartsWith(m.Split('=')[0] + "="))).ToList() : new List<string>();
		kept.AddRange(moved);
		File.WriteAllLines(file, kept);
	}

	// The site URL of the App's palettes moves with the game server the app-customisation file names.
	public static void MoveSite(GameObject app, string dataPath)
	{
		string file = CustomisationFile(dataPath), server = File.Exists(file) ? ConfigServer(File.ReadAllLines(file)) : null;
		if (server == null) return;
		string home = ConfigServer(Resources.Load<TextAsset>("Core/config").text.Split('\n'));
		var palettes = app.GetComponent<Elvator.UI.Shared.ElvatorPaletteLibrary>();
		foreach (var palette in new[] { palettes.defaultPalette, palettes.cinemodePalette }.Concat(palettes.themePalettes))
			if (palette.visitSiteURL != null) palette.visitSiteURL = palette.visitSiteURL.Replace(home, server);
	}

	static int mailShown, vibrationsShown;

	static bool Run(string command, string arg)
	{
		lock (EmailComposer.Opened) mailShown = EmailComposer.Opened.Count;
		vibrationsShown = EngineHost.VibrateCount;
		switch (command)
		{
			case "quit":
				return false;
			case "tap":
			{
				// a shown web view covers the app: its page's link of that id first
				if (UniWebView.Live.Any(w => w.Showing && w.FollowLink(arg))) break;
				var visible = Visible();
				GameObject go = visible.FirstOrDefault(g => g.name == arg && (g.GetComponent<UIButton>() != null || g.GetComponent<Collider>() != null))
					?? visible.FirstOrDefault(g => g.name == arg);
				if (go == null) { Console.WriteLine("no visible " + arg); return true; }
				UICamera.Notify(go, "OnClick", null);
				break;
			}
			case "type":
			{
				string[] p = arg.Split(' ', 2);
				UIInput field = Visible().Where(g => g.name == p[0]).Select(g => g.GetComponent<UIInput>()).FirstOrDefault(i => i != null);
				if (field == null) { Console.WriteLine("no visible input " + p[0]); return true; }
				field.value = p.Length > 1 ? p[1] : "";
				field.Submit();
				break;
			}
			case "swipe":
			{
				// the finger moves across six tenths of the screen's width, starting on NAME
				string[] p = arg.Split(' ');
				GameObject go = Visible().FirstOrDefault(g => g.name == p[0]);
				if (go == null || p.Length < 2 || (p[1] != "left" && p[1] != "right")) { Console.WriteLine(go == null ? "no visible " + p[0] : "swipe NAME left|right"); return true; }
				UICamera.Swipe(go, new Vector2((p[1] == "left" ? -0.6f : 0.6f) * Screen.width, 0f));
				break;
			}
			case "touch":
				Input.Tap(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
				break;
			case "tilt":
			{
				// the phone turned clockwise by DEGREES from upright, or lying flat on its back
				double a = arg == "flat" ? 0 : double.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) * Math.PI / 180;
				Input.acceleration = arg == "flat" ? new Vector3(0f, 0f, -1f) : new Vector3((float)Math.Sin(a), -(float)Math.Cos(a), 0f);
				break;
			}
			case "gps":
			{
				// the phone's position, or its location service switched off
				string[] p = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (arg != "off" && p.Length != 2) { Console.WriteLine(Usage); return true; }
				Input.location.isEnabledByUser = arg != "off";
				if (arg != "off")
					Input.location.lastData = new UnityEngine.LocationInfo { latitude = float.Parse(p[0], System.Globalization.CultureInfo.InvariantCulture), longitude = float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture) };
				break;
			}
			case "back":
				Input.PressKey(KeyCode.Escape);
				break;
			case "wait":
				EngineHost.RunFor(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "cue":
				if (!SoundCueDevice.Hear(arg)) Console.WriteLine("(the app is not listening)");
				break;
			case "scan":
				VuforiaHost.Scan(arg);
				break;
			default:
				Console.WriteLine(Usage);
				return true;
		}
		Settle();
		return !EngineHost.QuitRequested;
	}

	// Runs frames until the screen has not changed for half a second (at most five seconds), then prints it.
	static void Settle()
	{
		var clock = Stopwatch.StartNew();
		string last = null;
		double changed = 0;
		do
		{
			EngineHost.Frame();
			string now = Render();
			if (now != last) { last = now; changed = clock.Elapsed.TotalSeconds; }
			Thread.Sleep(16);
		}
		while (clock.Elapsed.TotalSeconds - changed < 0.5 && clock.Elapsed.TotalSeconds < 5 && !EngineHost.QuitRequested);
		Console.Write(last);
		Array.Copy(sharesRendered, sharesPrinted, 3);
	}

	static readonly int[] sharesRendered = new int[3], sharesPrinted = new int[3];

	// The posts the Facebook, Twitter and WeChat stand-ins kept, as [facebook: NAME], [tweet: TEXT] and [wechat: TITLE].
	static void AppendShares(StringBuilder sb)
	{
		var all = new List<string>[3];
		lock (FB.Posts) all[0] = FB.Posts.Select(p => "[facebook: " + p["name"] + "]").ToList();
		lock (TwitterManager.Tweets) all[1] = TwitterManager.Tweets.Select(t => "[tweet: " + t + "]").ToList();
		// recorded as link(title, description, thumb, link, scene)
		lock (WechatManager.Shared) all[2] = WechatManager.Shared.Select(w => "[wechat: " + w.Substring(w.IndexOf('(') + 1).Split(", ")[0] + "]").ToList();
		for (int i = 0; i < 3; i++)
		{
			foreach (var share in all[i].Skip(sharesPrinted[i])) sb.AppendLine(share);
			sharesRendered[i] = all[i].Count;
		}
	}

	static List<GameObject> Visible()
	{
		var visible = new List<GameObject>();
		foreach (var root in EngineHost.RootObjects.ToList()) Walk(root, 1f, null, visible, null, null, null);
		return visible;
	}

	static string Render()
	{
		var lines = new List<string>();
		var visible = new List<GameObject>();
		NavBarViewController nav = UnityEngine.Object.FindObjectOfType<NavBarViewController>();
		UILabel title = nav != null ? nav.Title : null;
		foreach (var root in EngineHost.RootObjects.ToList()) Walk(root, 1f, null, visible, lines, title, new HashSet<UILabel>());
		bool titled = title != null && title.enabled && visible.Contains(title.gameObject) && title.text != "";
		var sb = new StringBuilder();
		sb.AppendLine("----- " + (titled ? title.text + " " : "") + "-----");
		foreach (var l in lines) sb.AppendLine(l);
		foreach (var web in UniWebView.Live.Where(w => w.Showing))
		{
			sb.AppendLine("[web " + web.url + ": " + Regex.Match(web.Html ?? "", "<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value.Trim() + "]");
			// the page's links that `tap ID` follows, each after its text
			foreach (Match link in Regex.Matches(web.Html ?? "", "<a\\s[^>]*id=\"([^\"]*)\"[^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
				sb.AppendLine(Regex.Replace(link.Groups[2].Value, "<[^>]*>", "").Trim() + "\n[link " + link.Groups[1].Value + "]");
		}
		List<string> mails;
		lock (EmailComposer.Opened) mails = EmailComposer.Opened.Skip(mailShown).ToList();
		foreach (var mail in mails)
		{
			// recorded as mail(to, subject, text, html|text)
			string[] m = mail.Substring(5).Split(", ", 3);
			sb.AppendLine("[mail " + m[0] + ": " + (m.Length > 1 ? m[1] : "") + "]");
		}
		AppendShares(sb);
		if (EngineHost.VibrateCount > vibrationsShown) sb.AppendLine("[vibrate]");
		return sb.ToString();
	}

	// Tree order; a hidden object (inactive, under a disabled panel, or at alpha 0) hides what is under it. A widget outside
	// the clip region of its clipping panels is culled, as NGUI does: not seen, not tappable; its children are judged alone.
	static void Walk(GameObject go, float alpha, UIPanel clip, List<GameObject> visible, List<string> lines, UILabel title, HashSet<UILabel> shownByInput)
	{
		if (!go.activeInHierarchy) return;
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null && !panel.enabled) return;
		if (panel != null) { alpha *= panel.alpha; clip = panel; }
		UIWidget widget = go.GetComponent<UIWidget>();
		if (widget != null && widget.enabled) alpha *= widget.alpha;
		if (alpha < 0.01f) return;
		bool seen = widget == null || !widget.enabled || clip == null || clip.IsVisible(widget);
		if (seen) visible.Add(go);
		if (seen && lines != null)
		{
			if (widget is UILabel label && label.enabled && label != title && label.text != "" && !shownByInput.Contains(label)) lines.Add(label.text);
			UIButton button = go.GetComponent<UIButton>();
			if (button != null && button.enabled) lines.Add("[button " + go.name + "]");
			UIInput field = go.GetComponent<UIInput>();
			if (field != null && field.enabled)
			{
				lines.Add("[input " + go.name + ": " + field.value + "]");
				if (field.value != "" && field.label != null) shownByInput.Add(field.label);
			}
		}
		foreach (Transform child in go.transform) Walk(child.gameObject, alpha, clip, visible, lines, title, shownByInput);
	}
}
