// The example that does the engine's part: it builds the scenes and the WebViewCanvas prefab, starts
// the game server stand-in, loads Boot, runs frames, then reads typed commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utage;

/// <summary>
/// Builds each scene's objects under the names and paths that the game's scripts and the tests look
/// up, so renaming an object here breaks those lookups.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Set by Setup. Every scene's Managers reads its url, so Setup has to run before any scene is
	/// built.
	/// </summary>
	static GameServer server;

	// Registers the scenes and the prefab, keeps the saved data in prefs, and starts the server on data.
	public static GameServer Setup (string data, string prefs)
	{
		// Setting the path drops the cached prefs, so the next read comes from this file. It goes
		// first so that nothing reads the old storage.
		PlayerPrefs.path = prefs;
		Engine.scenes ["Boot"] = () => new GameObject ("RootObj", typeof (RootObjScript));
		Engine.scenes ["Start"] = Start;
		Engine.scenes ["TicketCheck"] = TicketCheck;
		Engine.scenes ["ScenarioPart"] = ScenarioPart;
		Engine.scenes ["MyRoom"] = Managers;
		// Built once here. Register takes it off the scene roots, so a scene load never destroys
		// it and Find never sees it until a copy is instantiated.
		GameObject page = new GameObject ("WebViewCanvas", typeof (RectTransform), typeof (WebView));
		Child (Child (page, "BackGround"), "WebVIew_title", typeof (Image));
		Resources.Register ("Prefab/title_option/WebViewCanvas", page);
		return server = new GameServer (data);
	}

	static void Managers ()
	{
		new GameObject ("BakumatsuManager", typeof (BakumatsuManager));
		// Every scene load destroys the old WebAPI object, so each new one needs the address
		// again.
		new GameObject ("WebAPI", typeof (WebAPI)).GetComponent<WebAPI> ().serverUrl = server.url;
	}

	static GameObject Child (GameObject parent, string name, params Type[] types)
	{
		GameObject child = new GameObject (name, types);
		// The object is born a root; SetParent moves it off the roots list and under the parent.
		child.transform.SetParent (parent.transform, false);
		return child;
	}

	static void Button (GameObject parent, string name, Action onClick = null)
	{
		GameObject button = Child (parent, name, typeof (Button));
		// With no listener, a tap still finds the button but does nothing.
		if (onClick != null)
			button.GetComponent<Button> ().onClick.AddListener (onClick);
	}

	static void Start ()
	{
		Managers ();
		GameObject canvas = Child (new GameObject ("TitleContext"), "TitleCanvas", typeof (RectTransform));
		// The title canvas is 1136 x 640.
		canvas.GetComponent<RectTransform> ().sizeDelta = new Vector2 (1136, 640);
		GameObject panel = Child (canvas, "TermsPanel", typeof (Terms_Button));
		Terms_Button terms = panel.GetComponent<Terms_Button> ();
		Button (panel, "Terms", terms.Terms);
		Button (panel, "Privacy", terms.Privacy);
		Button (panel, "Terms_Yes", terms.Terms_Yes);
		Button (panel, "Terms_No", terms.Terms_No);
		Button (panel, "Terms_Ok", terms.Terms_Ok);
		GameObject dialog = Child (canvas, "PrivacyDialog");
		Button (dialog, "Privacy_Dialog_YES");
		Button (dialog, "Privacy_Dialog_NO");
		// Starts inactive, so taps on its buttons report no active object until something
		// activates it.
		dialog.SetActive (false);
	}

	static void TicketCheck ()
	{
		Managers ();
		GameObject canvas = Child (new GameObject ("TicketCheckContext", typeof (TicketCheck)), "TicketCheckCanvas");
		foreach (string name in new [] { "TicketDialog", "TicketConfirmationDialog", "StoreDialog", "StoreTicketConfirmationDialog" }) {
			GameObject dialog = Child (canvas, name);
			Button (dialog, "YES");
			Button (dialog, "NO");
		}
		GameObject shop = Child (canvas, "ShopList");
		GameObject popup = Child (shop, "PopupImage");
		Button (popup, "Button1");
		Button (popup, "Button2");
		Button (shop, "ReturnButton");
	}

	static void ScenarioPart ()
	{
		Managers ();
		GameObject o = new GameObject ("MessageWindowManager");
		// Each name nests under the previous one, so o ends at NameImage, the path that the story
		// tests call Plate.
		foreach (string name in "MessageWindow/RootChildren/MessageWindowCanvas/NameCanvas/NameImage".Split ('/'))
			o = Child (o, name);
		// AdvCommandRegistrar sets the custom command hook only in its Start, so adv commands work
		// only after a frame has run.
		new GameObject ("AdvEngine", typeof (AdvEngine), typeof (AdvCommandRegistrar));
	}
}

public static class Program
{
	public static void Main (string[] args)
	{
		using GameServer server = Scenes.Setup (Setting (args, "--data", Path.Combine (AppContext.BaseDirectory, "gameserver.json")), Setting (args, "--prefs", PlayerPrefs.path));
		// The server is disposed when Main returns, through the using declaration above.
		Application.LoadLevel ("Boot");
		// Runs frames until nothing starts, no coroutine is left and no load is pending, up to 100
		// frames.
		Engine.Settle ();
		Console.WriteLine ("scene: " + Application.loadedLevelName);
		string line;
		while ((line = Console.ReadLine ()) != null) {
			// Blank and all-space lines are skipped without an echo.
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			Console.WriteLine ("> " + line);
			try {
				// A lone command gets null as arg. An error thrown by any command is logged and
				// the loop goes on.
				Run (words [0], words.Length > 1 ? words [1] : null, words);
			} catch (Exception e) {
				Debug.LogError (e.GetBaseException ().Message);
			}
			// Lets the taps' coroutines and any requested load finish before the scene name is
			// printed.
			Engine.Settle ();
			Console.WriteLine ("scene: " + Application.loadedLevelName);
		}
	}

	static string Setting (string[] args, string name, string fallback)
	{
		int i = Array.IndexOf (args, name);
		// A flag given as the last argument, with no value after it, falls back too.
		return i >= 0 && i + 1 < args.Length ? args [i + 1] : fallback;
	}

	static void Run (string command, string arg, string[] words)
	{
		switch (command) {
		case "tap":
			GameObject target = GameObject.Find (arg);
			if (target == null)
				Debug.LogError ("no active object " + arg);
			else
				target.GetComponent<Button> ().onClick.Invoke ();
			break;
		case "load":
			Application.LoadLevel (arg);
			break;
		case "adv":
			// The cells after "adv", command name first; "adv NameImageOn" plays one cell.
			StoryEngine ().PlayRow (new StringGridRow (words.Skip (1).ToArray ()));
			break;
		case "graphic":
			Console.WriteLine (StoryEngine ().CreateGraphicObject (arg).GetType ().Name);
			break;
		case "tree":
			// Roots that are inactive, and their subtrees, are left out by Tree.
			Engine.roots.ForEach (root => Tree (root.transform, ""));
			break;
		default:
			Console.WriteLine ("commands: tap PATH, load SCENE, adv CELLS, graphic TYPE, tree");
			break;
		}
	}

	static AdvEngine StoryEngine ()
	{
		// Null in a scene with no AdvEngine, so "adv" and "graphic" then end in a caught error.
		return (AdvEngine)UnityEngine.Object.FindObjectOfType (typeof (AdvEngine));
	}

	static void Tree (Transform t, string indent)
	{
		if (!t.gameObject.activeSelf)
			return;
		Console.WriteLine (indent + t.gameObject.name);
		for (int i = 0; i < t.childCount; i++)
			Tree (t.GetChild (i), indent + "  ");
	}
}
