using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts on an empty device storage and a fresh server stand-in, with the host's scenes.
public class GameTest : IDisposable
{
	protected GameServer server;
	protected StringWriter console = new StringWriter ();

	public GameTest ()
	{
		server = Scenes.Setup (Path.Combine (AppContext.BaseDirectory, "gameserver.json"), Path.Combine (Path.GetTempPath (), Guid.NewGuid () + ".json"));
		Console.SetOut (console);
	}

	protected static void Load (string scene)
	{
		Application.LoadLevel (scene);
		Engine.Settle ();
	}

	protected static void Tap (string path)
	{
		GameObject.Find (path).GetComponent<Button> ().onClick.Invoke ();
		Engine.Settle ();
	}

	public void Dispose ()
	{
		server.Dispose ();
	}
}
