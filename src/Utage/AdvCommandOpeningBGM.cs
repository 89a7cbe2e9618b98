/*
 * Scenario command that starts background music by passing the fixed key "main" to
 * DefaultSoundManager.
 */
using UnityEngine;

namespace Utage
{
	internal class AdvCommandOpeningBGM : AdvCommand
	{
		AssetFile file;
		float fadeInTime;
		float fadeOutTime;


		public AdvCommandOpeningBGM(StringGridRow row)
			: base(row)
		{
			// Reads the first argument column of the scenario row as text.
			string bgmName = this.ParseCell<string>(AdvColumnName.Arg1);
		}

		//コマンドを実行
		public override void DoCommand(AdvEngine engine)
		{
			DefaultSoundManager.Instance.PlayBGM("main");

		}
	}
}
