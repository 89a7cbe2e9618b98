// Stand-in for the Utage story-engine plug-in: only the members that the game's commands, its
// graphic factory and its intimacy points call. DefaultSoundManager stands in for the audio device.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Utage
{
	public enum AdvColumnName { Command, Arg1 }

	public interface AssetFile { }

	// A scenario row's cells, the command name first.
	public class StringGridRow
	{
		public string[] cells;
		public StringGridRow (params string[] cells) { this.cells = cells; }
	}

	public abstract class AdvCommand
	{
		protected StringGridRow RowData;
		public AdvCommand (StringGridRow row) { RowData = row; }
		public abstract void DoCommand (AdvEngine engine);
		public T ParseCell<T> (AdvColumnName name) { return (T)Convert.ChangeType (RowData.cells [(int)name], typeof (T)); }
	}

	public class AdvEngine : MonoBehaviour
	{
		// Makes the game's own command from a row's command name; null when the name is not its own.
		public delegate AdvCommand CreateCustomCommand (string id, StringGridRow row);
		public static CreateCustomCommand OnCreateCustomCommand;

		public void PlayRow (StringGridRow row)
		{
			string id = row.cells [(int)AdvColumnName.Command];
			AdvCommand command = OnCreateCustomCommand == null ? null : OnCreateCustomCommand (id, row);
			if (command == null)
				Debug.LogError ("Unknown command: " + id);
			else
				command.DoCommand (this);
		}

		public Component CreateGraphicObject (string fileType)
		{
			return new GameObject ("GraphicObject " + fileType).AddComponent (AdvGraphicObjectFactory.Create (fileType));
		}
	}

	public class DefaultSoundManager
	{
		public static DefaultSoundManager Instance = new DefaultSoundManager ();
		public string bgm;
		public List<string> played = new List<string> ();

		public void PlayBGM (string name) { bgm = name; Play ("BGM " + name); }
		public void StopBGM () { bgm = null; Play ("BGM stop"); }
		public void PlaySe (string name) { Play ("SE " + name); }

		void Play (string what)
		{
			played.Add (what);
			Console.WriteLine ("[sound] " + what);
		}
	}

	public class AdvParamManager
	{
		Dictionary<string, object> parameters = new Dictionary<string, object> ();
		public object GetParameter (string key) { return parameters.GetValueOrDefault (key); }
		public bool TrySetParameter (string key, object value) { parameters [key] = value; return true; }
		public byte[] ToSaveDataBuffer () { return JsonSerializer.SerializeToUtf8Bytes (parameters); }
	}

	public class AdvGraphicObject3DModel : MonoBehaviour { }
	public class AdvGraphicObject2DSprite : MonoBehaviour { }
}
