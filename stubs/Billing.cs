// Stand-in for the app store's billing: every purchase answers unpaid; only a test's own call sets paid.
using UnityEngine;

public static class Billing
{
	internal static bool paid = false;

	public static bool Purchase (string productId)
	{
		Debug.Log ("[store] " + productId + (paid ? ": paid" : ": unpaid"));
		return paid;
	}
}
