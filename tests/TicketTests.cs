/*
 * Drives the ticket-check scene through its dialogs and checks where each path ends. Each test
 * first stores a scenario sheet, label, deck id and ticket count in PlayerPrefs, then loads the
 * scene. The theory checks which scene or dialog that start reaches. The facts tap through the
 * ticket, confirmation, store and shop dialogs, then check the loaded scene, the server's item
 * state and the stored ticket count.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TicketTests : GameTest
{
	const string Canvas = "TicketCheckContext/TicketCheckCanvas/";

	/// <summary>
	/// The preferences are written before Load, so the scene starts with these values in place; the
	/// theory shows that the route depends on them.
	/// </summary>
	static void User (string sheet, string label, int tickets)
	{
		PlayerPrefs.SetString ("nowScenarioSheet", sheet);
		PlayerPrefs.SetString ("nextScenarioLabel", label);
		PlayerPrefs.SetString ("primaryDeckId", "3");
		PlayerPrefs.SetInt (BakumatsuManager.ticket_Key, tickets);
		Load ("TicketCheck");
	}

	[Theory]
	[InlineData ("tsv_Opening", "303_01", 0, "ScenarioPart")]
	[InlineData ("tsv_1", "303_01", 0, "ScenarioPart")]
	[InlineData ("tsv_3", "301_01", 0, "ScenarioPart")]
	[InlineData ("tsv_3", "31001_01", 0, "ScenarioPart")]
	[InlineData ("tsv_3", "302_01", 0, "ScenarioPart")]
	[InlineData ("tsv_3", "303_01", 0, "TicketCheck/StoreDialog")]
	[InlineData ("tsv_3", "303_01", 1, "TicketCheck/TicketDialog")]
	public void StartRoutes (string sheet, string label, int tickets, string reached)
	{
		User (sheet, label, tickets);
		// The expected value is a scene name, optionally followed by '/' and a dialog under the
		// canvas. For example, "TicketCheck/StoreDialog" splits into two parts, so the dialog must
		// also exist, while "ScenarioPart" gives one part and only the scene is checked.
		string[] scene = reached.Split ('/');
		Assert.Equal (scene [0], Application.loadedLevelName);
		if (scene.Length > 1)
			Assert.NotNull (GameObject.Find (Canvas + scene [1]));
	}

	[Fact]
	public void TicketUseTakesOneItemThatIsLeftOnADoubleTap ()
	{
		User ("tsv_3", "303_01", 2);
		// The first click is invoked directly and the second goes through Tap, so two uses are
		// attempted in a row; the asserts expect only one ticket spent, with the stored count
		// falling from 2 to 1.
		GameObject.Find (Canvas + "TicketDialog/YES").GetComponent<Button> ().onClick.Invoke ();
		Tap (Canvas + "TicketDialog/YES");
		Assert.Equal ("ScenarioPart", Application.loadedLevelName);
		// The item list is compared as an exact JSON string, so both order and formatting must
		// match.
		Assert.Equal ("[[\"1001\",0],[\"1000\",1]]", server.state ["items"].ToJsonString ());
		Assert.Equal (1, PlayerPrefs.GetInt (BakumatsuManager.ticket_Key));
	}

	[Fact]
	public void DeclinedTicketAsksThenLeavesOrStays ()
	{
		User ("tsv_3", "303_01", 1);
		Tap (Canvas + "TicketDialog/NO");
		// NO in the confirmation returns to the ticket dialog, so the same path can be tried again
		// and end with YES.
		Tap (Canvas + "TicketConfirmationDialog/NO");
		Assert.Null (GameObject.Find (Canvas + "TicketConfirmationDialog"));
		Tap (Canvas + "TicketDialog/NO");
		Tap (Canvas + "TicketConfirmationDialog/YES");
		Assert.Equal ("MyRoom", Application.loadedLevelName);
	}

	[Fact]
	public void StorePromptShowsTheShopOrAsksThenLeaves ()
	{
		User ("tsv_3", "303_01", 0);
		Tap (Canvas + "StoreDialog/NO");
		Tap (Canvas + "StoreTicketConfirmationDialog/NO");
		Assert.Null (GameObject.Find (Canvas + "StoreTicketConfirmationDialog"));
		Tap (Canvas + "StoreDialog/YES");
		Assert.NotNull (GameObject.Find (Canvas + "ShopList/PopupImage/Button1"));
		Assert.NotNull (GameObject.Find (Canvas + "ShopList/PopupImage/Button2"));
		Tap (Canvas + "ShopList/ReturnButton");
		Assert.Null (GameObject.Find (Canvas + "ShopList"));
		Tap (Canvas + "StoreDialog/NO");
		Tap (Canvas + "StoreTicketConfirmationDialog/YES");
		Assert.Equal ("MyRoom", Application.loadedLevelName);
	}

	[Fact]
	public void BuyingAddsTicketsOnlyWhenPaidAndRefusesADoubleTap ()
	{
		User ("tsv_3", "303_01", 0);
		Tap (Canvas + "StoreDialog/YES");
		Button buy = GameObject.Find (Canvas + "ShopList/PopupImage/Button2").GetComponent<Button> ();
		// Two direct invocations in a row must log the double-tap message. After Engine.Settle,
		// the store lock must be released and no tickets granted, because payment is off.
		buy.onClick.Invoke ();
		buy.onClick.Invoke ();
		Assert.Contains ("DubleTap", console.ToString ());
		Engine.Settle ();
		Assert.False (BakumatsuManager.store_lock);
		Assert.Equal (0, BakumatsuManager.ticket_count);
		// Billing.paid is a static flag, so it is reset in finally to keep a failing tap from
		// leaving it set for later tests.
		Billing.paid = true;
		try {
			Tap (Canvas + "ShopList/PopupImage/Button2");
		} finally {
			Billing.paid = false;
		}
		// One paid purchase through Button2 must raise the stored count from 0 to 5.
		Assert.Equal (5, PlayerPrefs.GetInt (BakumatsuManager.ticket_Key));
	}
}
