namespace bakumatsu.api
{
	public class UserData
	{
		/// <summary>
		/// Filled from PlayerPrefs by UserDB.getUser, with the empty string for keys never saved.
		/// </summary>
		public string nowScenarioSheet;
		public string nextScenarioLabel;
		public string primaryDeckId;
	}
}
