/*
 * Scenario command that flips the message window's name image between shown and hidden, based on
 * its current state.
 */
using UnityEngine;

namespace Utage
{
	public class AdvCommandNameImageOnOff : AdvCommand
	{
		public AdvCommandNameImageOnOff(StringGridRow row) : base(row)
		{
		}
		
		//コマンドを実行
		public override void DoCommand(AdvEngine engine)
		{
			GameObject o = GameObject.Find("MessageWindowManager").gameObject;
			GameObject NameImage = o.transform.FindChild("MessageWindow" + "/RootChildren/MessageWindowCanvas/NameCanvas/NameImage").gameObject;

           // activeSelf reads the object's own flag and ignores whether its parents are active.
           if (NameImage.activeSelf)
           {

               NameImage.SetActive(false);
           }

           else
           {
               NameImage.SetActive(true);
           }
		
		}
	}
}
