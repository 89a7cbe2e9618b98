using UnityEngine;
using Utage;

public class BakumatsuManager : SingletonMonoBehaviour<BakumatsuManager>
{
	public static int ticket_count = 0;
	public static string ticket_Key = "ticket_count";
	public static bool store_lock = false;

	void Start ()
	{
		ticket_count = PlayerPrefs.GetInt (ticket_Key, 0);
	}

	public void Tap_effect ()
	{
		DefaultSoundManager.Instance.PlaySe ("tap");
	}

	/// <summary>
	/// Buys the product through the store; when paid, the tickets are added and saved.
	/// </summary>
	public void storeTicket (string num, string item, int cnt, string google)
	{
		if (Billing.Purchase (google)) {
			ticket_count += cnt;
			PlayerPrefs.SetInt (ticket_Key, ticket_count);
			PlayerPrefs.Save ();
		}
		store_lock = false;
	}
}
