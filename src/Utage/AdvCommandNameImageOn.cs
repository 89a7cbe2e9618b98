/*
 * Scenario command that shows the message window's name image, found by the same path as the hide
 * command.
 */
using UnityEngine;

namespace Utage
{
	public class AdvCommandNameImageOn : AdvCommand
	{
		public AdvCommandNameImageOn(StringGridRow row) : base(row)
		{
		}
		
		//コマンドを実行
		public override void DoCommand(AdvEngine engine)
		{
			GameObject o = GameObject.Find("MessageWindowManager").gameObject;
			GameObject NameImage = o.transform.FindChild("MessageWindow" + "/RootChildren/MessageWindowCanvas/NameCanvas/NameImage").gameObject;

            // Visibility also depends on its parents being active.
            NameImage.SetActive(true);

        }
	}
}
