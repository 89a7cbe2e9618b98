using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WebAPI : SingletonMonoBehaviour<WebAPI>
{
	public static string _url = "";
	public static string Session = "";
	public string UserID = "";
	public string AppVersion = "1.0";
	// The game server's address; each call adds its act.
	public string serverUrl = "";

	/// <summary>
	/// Each *_bool turns true once its call's answer has been read; nothing here turns one back to
	/// false.
	/// </summary>
	public static bool checkReadScenario_bool = false;
	public static bool scenarioRead_bool = false;
	public static bool itemlist_bool = false;
	public static List<string[]> item_list = new List<string[]> ();
	public static bool itemUse_bool = false;
	public static bool info_bool = false;
	public static Dictionary<int, ShopInfo> shop_list = new Dictionary<int, ShopInfo> ();

	public class ShopInfo
	{
		public string item;
		public int cnt;
		public string google;
	}

	private WWW Post (string act, WWWForm form)
	{
		// Every call carries the user, session and version fields. The address is serverUrl plus
		// act, for example "...api?act=" + "itemList".
		form.AddField ("userID", UserID);
		form.AddField ("key", Session);
		form.AddField ("appVer", AppVersion);
		return new WWW (serverUrl + act, form);
	}

	private JSONObject Answer (WWW www)
	{
		// An error is only logged. The body is still parsed, so the caller reads whatever the
		// answer holds.
		if (www.error != null) {
			Debug.LogError (www.error);
		}
		return new JSONObject (www.text);
	}

	public IEnumerator CheckReadScenario (string label)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("label", label);
		WWW www = Post ("checkReadScenario", form);
		yield return www;
		// The answer's "read" is "1" for a scenario already read.
		scenarioRead_bool = Answer (www) ["read"].str == "1";
		checkReadScenario_bool = true;
	}

	public IEnumerator Item_List ()
	{
		WWW www = Post ("itemList", new WWWForm ());
		yield return www;
		JSONObject items = Answer (www) ["items"];
		item_list = new List<string[]> ();
		for (int i = 0; i < items.Count; i++) {
			// Each item is a pair [id, count]. A numeric count comes back as its raw text.
			item_list.Add (new string[] { items [i] [0].str, items [i] [1].str });
		}
		itemlist_bool = true;
	}

	public IEnumerator Item_Use (string itemId)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("itemID", itemId);
		WWW www = Post ("itemUse", form);
		yield return www;
		// An answer without "cnt" leaves both the count and the flag as they were.
		if (Answer (www) ["cnt"] != null) {
			BakumatsuManager.ticket_count--;
			itemUse_bool = true;
		}
	}

	public IEnumerator Player_Data ()
	{
		WWW www = Post ("playerData", new WWWForm ());
		yield return www;
		JSONObject shop = Answer (www) ["shop"];
		shop_list = new Dictionary<int, ShopInfo> ();
		// Only shop entries "1" and "2" are read. A cnt that is not an integer makes int.Parse
		// throw and leaves info_bool false.
		for (int num = 1; num <= 2; num++) {
			JSONObject entry = shop [num.ToString ()];
			shop_list [num] = new ShopInfo { item = entry ["item"].str, cnt = int.Parse (entry ["cnt"].str), google = entry ["google"].str };
		}
		info_bool = true;
	}
}
