/*
 * Decides at scene start whether the player goes straight to the ScenarioPart scene or must first
 * spend a ticket item, and runs the dialogs for that choice. Start reads the stored user's current
 * sheet and next label. Opening sheets and labels that ScenarioCheck accepts load the scenario at
 * once; any other label goes through UseTicketDialog, which asks the server through ReadCheck
 * whether the label was already read. From that answer and BakumatsuManager.ticket_count it loads
 * the scenario, shows the ticket dialog or shows the store dialog, and wires that dialog's buttons
 * at that moment. Each server call starts a WebAPI coroutine and then polls a static WebAPI flag
 * frame by frame, resetting the flag to false once it is seen.
 */
using UnityEngine;
using System.Collections;

public class TicketCheck : MonoBehaviour
{
	/// <summary>
	/// Shared flags: useTicketCheckFlg blocks repeated taps in OnClickTicketDialogYes, readCheckFlg
	/// stops UseTicketDialog once ReadCheck has finished, and useItemFlg records that
	/// UseTicketCheck found an item to spend.
	/// </summary>
	public bool playScenarioFlg = false;
	public bool buyFinishFlg = false;
	public bool useItemFlg = false;
	public bool useTicketCheckFlg = false;
	public bool readCheckFlg = false;
	/// <summary>
	/// Copied from the user's nowScenarioSheet in Start, compared there and only logged again after
	/// a ticket is spent.
	/// </summary>
	public string nowScenarioSeet = "";

	/// <summary>
	/// Each dialog reference may be set in the inspector; Init looks up any left empty under
	/// TicketCheckContext/TicketCheckCanvas.
	/// </summary>
	[SerializeField]
	private GameObject ticketDialogObject;				// 使用するチケットがあるかどうかを確認するダイアログ
	[SerializeField]
	private GameObject ticketConfirmationDialogObject;	// チケットを確認するダイアログ
	[SerializeField]
	private GameObject storeTicketConfirmationDialogObject;	// 使用するチケットがない時のストア表示を確認するダイアログ
	[SerializeField]
	private GameObject storeDialogObject;				// ストア画面
	[SerializeField]
	private GameObject shopListObject;					// リスト内容
	/// <summary>
	/// Local user record whose getUser result supplies the current sheet, the next label and
	/// primaryDeckId.
	/// </summary>
	private bakumatsu.api.UserDB user = new bakumatsu.api.UserDB();
	public bakumatsu.api.UserData getUserData() { return this.user.getUser(); }

	//=========================================================================
	// 起動時に1度だけ呼ばれる関数
	//=========================================================================
	void Start ()
	{
		Init ();

		nowScenarioSeet = getUserData().nowScenarioSheet;

		// The opening sheet and the first sheet play without any read check or ticket.
		if (nowScenarioSeet == "tsv_Opening" || nowScenarioSeet == "tsv_1") {
			Application.LoadLevel ("ScenarioPart");
		} else {
			string next_scenario_label_str = getUserData().nextScenarioLabel;
			// Labels accepted by ScenarioCheck load directly; every other label waits for the
			// server's read check before any dialog appears.
			if (ScenarioCheck(next_scenario_label_str)) {
				Application.LoadLevel ("ScenarioPart");
			} else {
				UseTicketDialog(next_scenario_label_str);
			}
		}
	}

	/// <summary>
	/// Returns true when the label is the first chapter of the primary deck or contains "1001"
	/// anywhere. Example: with primaryDeckId 3 the built label is "301_01", so "301_01" passes and
	/// "401_02" fails.
	/// </summary>
	private bool ScenarioCheck (string nextScenarioLabel)
	{
		bool ret = false;
		string scenarioLabel = getUserData().primaryDeckId + "01_01";
		if (scenarioLabel == nextScenarioLabel) {
			ret = true;
		} else if ((nextScenarioLabel.IndexOf ("1001")) >= 0) {
			ret = true;
		} else {
			ret = false;
		}
		return ret;
	}
	//=========================================================================
	// 毎フレーム呼ばれる関数
	//=========================================================================
	void Update ()
	{
		
	}
	private void Init ()
	{
		// TicketCheckContext must exist in the scene, or the .gameObject access on the Find result
		// throws.
		GameObject ticketCheckContext = GameObject.Find ("TicketCheckContext").gameObject;
		if (ticketDialogObject == null) {
			ticketDialogObject = ticketCheckContext.transform.FindChild ("TicketCheckCanvas/TicketDialog").gameObject;
		}
		// Every dialog starts hidden so nothing shows before ReadCheck chooses one.
		ticketDialogObject.SetActive (false);
		
		if (ticketConfirmationDialogObject == null) {
			ticketConfirmationDialogObject = ticketCheckContext.transform.FindChild ("TicketCheckCanvas/TicketConfirmationDialog").gameObject;
		}
		ticketConfirmationDialogObject.SetActive (false);
		
		if (storeDialogObject == null) {
			storeDialogObject = ticketCheckContext.transform.FindChild ("TicketCheckCanvas/StoreDialog").gameObject;
		}
		storeDialogObject.SetActive (false);
		
		if (storeTicketConfirmationDialogObject == null) {
			storeTicketConfirmationDialogObject = ticketCheckContext.transform.FindChild ("TicketCheckCanvas/StoreTicketConfirmationDialog").gameObject;
		}
		storeTicketConfirmationDialogObject.SetActive (false);
		
		if (shopListObject == null) {
			shopListObject = ticketCheckContext.transform.FindChild ("TicketCheckCanvas/ShopList").gameObject;
		}
		shopListObject.SetActive (false);
	}


	/// <summary>
	/// 使用するチケットがあるかどうかを確認するダイアログを表示
	/// </summary>
	public void UseTicketDialog (string nextScenarioLabel)
	{
		// Once ReadCheck has completed and set readCheckFlg, further calls do nothing.
		if (!readCheckFlg) {
			StartCoroutine (ReadCheck (nextScenarioLabel));
		}
	}

	/// <summary>
	/// ストア購入のダイアログを出すか出さないかのボタン
	/// </summary>
	public void StoreDialogSetup ()
	{
		//購入ダイアログ
		storeDialogObject.transform.FindChild ("YES").GetComponent<UnityEngine.UI.Button> ().onClick.RemoveAllListeners ();
		// Listeners are removed before adding so that repeating this setup never stacks duplicate
		// handlers on one button.
		storeDialogObject.transform.FindChild ("YES").GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (() => OnClickStoreDialogYes ());
		
		storeDialogObject.transform.FindChild ("NO").GetComponent<UnityEngine.UI.Button> ().onClick.RemoveAllListeners ();
		storeDialogObject.transform.FindChild ("NO").GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (() => OnClickStoreDialogNo ());
		
		storeTicketConfirmationDialogObject.transform.FindChild ("YES").GetComponent<UnityEngine.UI.Button> ().onClick.RemoveAllListeners ();
		// YES on the no-ticket confirmation reuses the ticket confirmation handler and leaves for
		// MyRoom.
		storeTicketConfirmationDialogObject.transform.FindChild ("YES").GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (() => OnClickConfirmationTicketDialogYes ());
		
		storeTicketConfirmationDialogObject.transform.FindChild ("NO").GetComponent<UnityEngine.UI.Button> ().onClick.RemoveAllListeners ();
		storeTicketConfirmationDialogObject.transform.FindChild ("NO").GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (() => OnClickConfirmationStoreTicketDialogNo ());

		//表示
		storeDialogObject.SetActive (true);
	}

	/// <summary>
	/// 使用するチケット確認ボタン
	/// </summary>
	public void TicketDialogSetup ()
	{
		// OKONOボタンの実装
		ticketDialogObject.transform.FindChild ("YES").GetComponent<UnityEngine.UI.Button> ().onClick.RemoveAllListeners ();
		ticketDialogObject.transform.FindChild ("YES").GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (() => OnClickTicketDialogYes ());
		ticketDialogObject.transform.FindChild ("NO").GetComponent<UnityEngine.UI.Button> ().onClick.RemoveAllListeners ();
		ticketDialogObject.transform.FindChild ("NO").GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (() => OnClickTicketDialogNo ());

		// OKONOボタンの実装
		ticketConfirmationDialogObject.transform.FindChild ("YES").GetComponent<UnityEngine.UI.Button> ().onClick.RemoveAllListeners ();
		ticketConfirmationDialogObject.transform.FindChild ("YES").GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (() => OnClickConfirmationTicketDialogYes ());
		
		ticketConfirmationDialogObject.transform.FindChild ("NO").GetComponent<UnityEngine.UI.Button> ().onClick.RemoveAllListeners ();
		ticketConfirmationDialogObject.transform.FindChild ("NO").GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (() => OnClickConfirmationTicketDialogNo ());

		//表示
		storeDialogObject.SetActive (false);
		// The store dialog is hidden in case it was shown before the ticket dialog appears.
		ticketDialogObject.SetActive (true);
	}

	private IEnumerator ReadCheck (string nextScenarioLabel)
	{
		// The request runs as a coroutine on this object; completion comes only through the static
		// checkReadScenario_bool, which is cleared afterwards so the next request waits again.
		StartCoroutine(SingletonMonoBehaviour<WebAPI>.Instance.CheckReadScenario (nextScenarioLabel));
		while (!WebAPI.checkReadScenario_bool) {
			yield return new WaitForEndOfFrame();
		}
		WebAPI.checkReadScenario_bool = false;

		// A label already read resumes without spending; otherwise a count below one shows the
		// store and one or more shows the ticket dialog.
		if (WebAPI.scenarioRead_bool) {
			// 読んでるので続きから再生
			Application.LoadLevel ("ScenarioPart");
		} else if (BakumatsuManager.ticket_count < 1) {
			// ストア表示
			StoreDialogSetup();
		} else {
			// チケットダイアログ表示
			TicketDialogSetup();
		}
		readCheckFlg = true;

		yield break;
	}
	public void OnClickTicketDialogYes ()
	{
		// Ignores taps while a spend is in progress; UseTicketCheck clears this guard only when no
		// item row is found.
		if (useTicketCheckFlg) {
			return;
		}
		useTicketCheckFlg = true;
		SingletonMonoBehaviour<BakumatsuManager>.Instance.Tap_effect ();
		StartCoroutine (UseTicketCheck ());
	}

	private IEnumerator UseTicketCheck ()
	{
		StartCoroutine (SingletonMonoBehaviour<WebAPI>.Instance.Item_List ());
		while (!WebAPI.itemlist_bool) {
			yield return new WaitForEndOfFrame ();
		}
		WebAPI.itemlist_bool = false;

		// Recounts tickets from the server list, where each row is [id, count] and the counts of
		// ids 1000 and 1001 are added. Example: rows ["1000","2"] and ["1001","1"] give
		// ticket_count 3; int.Parse throws on a count that is not a number.
		BakumatsuManager.ticket_count = 0;
		for (int i = 0; i < WebAPI.item_list.Count; i++) {
			if (WebAPI.item_list [i] [0] == "1000" || WebAPI.item_list [i] [0] == "1001") {
				BakumatsuManager.ticket_count += int.Parse (WebAPI.item_list [i] [1]);
			}
		}
		
		// Spends one item, chosen by the first row whose id is 1000 or 1001: that id if its count
		// is not "0", otherwise the other id. Example: a first matching row ["1001","0"] spends
		// 1000. Item_Use is started by name on the WebAPI singleton, so it runs on that object.
		for (int i = 0; i < WebAPI.item_list.Count; i++) {
			if (WebAPI.item_list [i] [0] == "1001") {
				if (WebAPI.item_list [i] [1] != "0") {
					//omajinai
					SingletonMonoBehaviour<WebAPI>.Instance.StartCoroutine ("Item_Use", "1001");
					useItemFlg = true;
					break;
				} else {
					//tickets
					SingletonMonoBehaviour<WebAPI>.Instance.StartCoroutine ("Item_Use", "1000");
					useItemFlg = true;
					break;
				}
			} else if (WebAPI.item_list [i] [0] == "1000") {
				if (WebAPI.item_list [i] [1] != "0") {
					//tickets
					SingletonMonoBehaviour<WebAPI>.Instance.StartCoroutine ("Item_Use", "1000");
					useItemFlg = true;
					break;
				} else {
					//omajinai
					SingletonMonoBehaviour<WebAPI>.Instance.StartCoroutine ("Item_Use", "1001");
					useItemFlg = true;
					break;
				}
			}
		}
		// With neither id in the list nothing is spent, the tap guard is cleared and the dialog
		// stays open for another try.
		if (!useItemFlg) {
			useTicketCheckFlg = false;
			yield break;
		}

		// Waits for Item_Use to raise itemUse_bool, then clears it for the next request.
		while (!WebAPI.itemUse_bool) {
			yield return new WaitForEndOfFrame ();
		}
		WebAPI.itemUse_bool = false;

		// Stores the recounted ticket_count under ticket_Key and writes PlayerPrefs to disk before
		// the scene changes.
		PlayerPrefs.SetInt (BakumatsuManager.ticket_Key, BakumatsuManager.ticket_count);
		PlayerPrefs.Save ();
		Debug.Log ("Save Success!!");
		Debug.Log (nowScenarioSeet);
		ticketDialogObject.SetActive (false);
		Application.LoadLevel ("ScenarioPart");
	}
	public void OnClickTicketDialogNo ()
	{
		SingletonMonoBehaviour<BakumatsuManager>.Instance.Tap_effect ();
		// NO opens a confirmation over the ticket dialog; its YES goes to MyRoom and its NO only
		// closes it.
		ticketConfirmationDialogObject.SetActive (true);
	}
	public void OnClickConfirmationTicketDialogYes ()
	{
		SingletonMonoBehaviour<BakumatsuManager>.Instance.Tap_effect ();
		Application.LoadLevel ("MyRoom");
	}
	public void OnClickConfirmationTicketDialogNo ()
	{
		SingletonMonoBehaviour<BakumatsuManager>.Instance.Tap_effect ();
		ticketConfirmationDialogObject.SetActive (false);
	}
	public void OnClickStoreDialogYes ()
	{
		SingletonMonoBehaviour<BakumatsuManager>.Instance.Tap_effect ();
		// Wires the two purchase buttons to slots 1 and 2 of the shop list and the return button
		// to hiding the list.
		shopListObject.transform.Find ("PopupImage/Button1").GetComponent<UnityEngine.UI.Button> ().onClick.RemoveAllListeners ();
		shopListObject.transform.Find ("PopupImage/Button1").GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (() => OnClickBuyTicket (1));
		shopListObject.transform.Find ("PopupImage/Button2").GetComponent<UnityEngine.UI.Button> ().onClick.RemoveAllListeners ();
		shopListObject.transform.Find ("PopupImage/Button2").GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (() => OnClickBuyTicket (2));

		shopListObject.transform.Find ("ReturnButton").GetComponent<UnityEngine.UI.Button> ().onClick.RemoveAllListeners ();
		shopListObject.transform.Find ("ReturnButton").GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (() => OnClickBuyBack ());		
		
		shopListObject.SetActive (true);
	}
	public void OnClickStoreDialogNo ()
	{
		SingletonMonoBehaviour<BakumatsuManager>.Instance.Tap_effect ();
		storeTicketConfirmationDialogObject.SetActive (true);
	}
	public void OnClickConfirmationStoreTicketDialogNo ()
	{
		SingletonMonoBehaviour<BakumatsuManager>.Instance.Tap_effect ();
		storeTicketConfirmationDialogObject.SetActive (false);
	}

	public void OnClickBuyTicket (int num)
	{
		// While the static store_lock is true, taps are only logged; it is set before the purchase
		// coroutine starts so a double tap cannot begin a second purchase.
		if (!BakumatsuManager.store_lock) {
			SingletonMonoBehaviour<BakumatsuManager>.Instance.Tap_effect ();
			BakumatsuManager.store_lock = true;
			StartCoroutine (ChkUserData (num));
		} else {
			Debug.Log ("<color=red>DubleTap</color>");
		}
	}
	public void OnClickBuyBack ()
	{
		SingletonMonoBehaviour<BakumatsuManager>.Instance.Tap_effect ();
		shopListObject.SetActive (false);
	}

	private IEnumerator ChkUserData (int num)
	{
		// Refreshes player data first, waiting on info_bool and clearing it when done.
		StartCoroutine (SingletonMonoBehaviour<WebAPI>.Instance.Player_Data ()); 
		while (!WebAPI.info_bool) {
			yield return new WaitForEndOfFrame ();
		}
		WebAPI.info_bool = false;
		SingletonMonoBehaviour<BakumatsuManager>.Instance.Tap_effect ();

		// The slot number picks the shop entry, and storeTicket receives that number as text with
		// the entry's item, cnt and google fields.
		WebAPI.ShopInfo info = WebAPI.shop_list [num];
		SingletonMonoBehaviour<BakumatsuManager>.Instance.storeTicket (num.ToString (),
		                                                               info.item,
		                                                               info.cnt,
		                                                               info.google);
	}
}
