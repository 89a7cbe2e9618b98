using UnityEngine;

namespace bakumatsu.api
{
	public class UserDB
	{
		/// <summary>
		/// The saved user, read from PlayerPrefs under the names of its fields.
		/// </summary>
		public UserData getUser ()
		{
			UserData user = new UserData ();
			user.nowScenarioSheet = PlayerPrefs.GetString ("nowScenarioSheet");
			user.nextScenarioLabel = PlayerPrefs.GetString ("nextScenarioLabel");
			user.primaryDeckId = PlayerPrefs.GetString ("primaryDeckId");
			return user;
		}
	}
}
