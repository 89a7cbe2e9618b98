/*
 * Scenario command that hides the name image of the message window, looking it up again each time
 * it runs.
 */
using UnityEngine;

namespace Utage
{
	public class AdvCommandNameImageOff : AdvCommand
	{
		public AdvCommandNameImageOff(StringGridRow row) : base(row)
		{
		}
		
		//コマンドを実行
		public override void DoCommand(AdvEngine engine)
		{
			GameObject o = GameObject.Find("MessageWindowManager").gameObject;
			// The path is relative to the MessageWindowManager object.
			GameObject NameImage = o.transform.FindChild("MessageWindow" + "/RootChildren/MessageWindowCanvas/NameCanvas/NameImage").gameObject;

            NameImage.SetActive(false);
		}
	}
}
