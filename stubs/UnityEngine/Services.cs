// Stand-in for the Unity engine's services: scenes, resources, the device's storage and web view,
// the console, HTTP and the UI components, with only the members that the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static string openedURL;

		// Replaces every object by the named scene at the end of the frame.
		public static void LoadLevel (string name) { Engine.nextLevel = name; }

		// The device's web view: prints and keeps the address.
		public static void OpenURL (string url)
		{
			openedURL = url;
			Console.WriteLine ("[web view] " + url);
		}
	}

	public static class Resources
	{
		public static string root = Path.Combine (AppContext.BaseDirectory, "Resources");
		static Dictionary<string, Object> prefabs = new Dictionary<string, Object> ();

		// A sprite when <path>.png is among the resources, a prefab that the host registered, else null.
		public static T Load<T> (string path) where T : Object
		{
			if (typeof (T) == typeof (Sprite))
				return File.Exists (Path.Combine (root, path + ".png")) ? new Sprite { name = Path.GetFileName (path) } as T : null;
			return prefabs.GetValueOrDefault (path) as T;
		}

		public static void Register (string path, GameObject prefab)
		{
			Engine.roots.Remove (prefab);
			prefabs [path] = prefab;
		}
	}

	// The device's storage, kept in a file; Save writes it.
	public static class PlayerPrefs
	{
		static string file = Path.Combine (AppContext.BaseDirectory, "PlayerPrefs.json");
		static Dictionary<string, string> prefs;

		// Setting the file reads what it holds.
		public static string path { get { return file; } set { file = value; prefs = null; } }
		static Dictionary<string, string> Prefs { get { return prefs ??= File.Exists (file) ? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (file)) : new Dictionary<string, string> (); } }

		public static void SetString (string key, string value) { Prefs [key] = value; }
		public static string GetString (string key, string defaultValue = "") { return Prefs.GetValueOrDefault (key, defaultValue); }
		public static void SetInt (string key, int value) { SetString (key, value.ToString ()); }
		public static int GetInt (string key, int defaultValue = 0) { return int.TryParse (GetString (key, null), out int value) ? value : defaultValue; }
		public static bool HasKey (string key) { return Prefs.ContainsKey (key); }
		public static void Save () { File.WriteAllText (file, JsonSerializer.Serialize (Prefs)); }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogError (object message) { Console.WriteLine ("ERROR: " + message); }
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();
		public void AddField (string fieldName, string value) { fields.Add (new KeyValuePair<string, string> (fieldName, value)); }
		public void AddField (string fieldName, int i) { AddField (fieldName, i.ToString ()); }
	}

	// Posts the form at once; a coroutine that yields it goes on the next frame.
	public class WWW
	{
		static HttpClient client = new HttpClient ();
		public string text;
		public string error;

		public WWW (string url, WWWForm form)
		{
			try {
				HttpResponseMessage answer = client.Send (new HttpRequestMessage (HttpMethod.Post, url) { Content = new FormUrlEncodedContent (form.fields) });
				text = new StreamReader (answer.Content.ReadAsStream ()).ReadToEnd ();
				if (!answer.IsSuccessStatusCode)
					error = (int)answer.StatusCode + " " + text;
			} catch (HttpRequestException e) {
				error = e.Message;
			}
		}
	}

	public class Sprite : Object { }
	public class WaitForEndOfFrame { }
	public class SerializeField : Attribute { }
}

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}

	public class Button : MonoBehaviour
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();

		public class ButtonClickedEvent
		{
			List<Action> listeners = new List<Action> ();
			public void AddListener (Action call) { listeners.Add (call); }
			public void RemoveAllListeners () { listeners.Clear (); }
			public void Invoke () { new List<Action> (listeners).ForEach (call => call ()); }
		}
	}
}
