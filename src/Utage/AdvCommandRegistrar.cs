using UnityEngine;

namespace Utage
{
	/// <summary>
	/// Hooks the game's own commands into the story engine by name.
	/// </summary>
	public class AdvCommandRegistrar : MonoBehaviour
	{
		void Start ()
		{
			// The hook is static, so it outlives this object; rows played before this Start runs
			// find no custom command.
			AdvEngine.OnCreateCustomCommand = CreateCustomCommand;
		}

		static AdvCommand CreateCustomCommand (string id, StringGridRow row)
		{
			switch (id) {
			case "NameImageOn":
				return new AdvCommandNameImageOn (row);
			case "NameImageOff":
				return new AdvCommandNameImageOff (row);
			case "NameImageOnOff":
				return new AdvCommandNameImageOnOff (row);
			case "NativeStopBGM":
				return new AdvCommandNativeStopBGM (row);
			case "OpeningBGM":
				return new AdvCommandOpeningBGM (row);
			default:
				// Null makes the engine report the row as an unknown command.
				return null;
			}
		}
	}
}
