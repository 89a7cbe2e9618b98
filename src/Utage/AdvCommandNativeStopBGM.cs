/*
 * Scenario command that stops the background music through the shared DefaultSoundManager
 * instance.
 */
using UnityEngine;

namespace Utage
{
	internal class AdvCommandNativeStopBGM : AdvCommand
	{
		string param;

		public AdvCommandNativeStopBGM(StringGridRow row) : base(row)
		{
		}

		//コマンドを実行
		public override void DoCommand(AdvEngine engine)
		{
			DefaultSoundManager.Instance.StopBGM();
		}
	}
}
