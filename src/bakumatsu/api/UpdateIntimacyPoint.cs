/*
 * Keeps per-character choice points in PlayerPrefs under keys of the form "c" + character number +
 * "s" + choice number, covering 10 characters by 100 choices. The InitData overloads reset keys to
 * "0", and UpdatePoint copies values from the Utage parameter manager into PlayerPrefs.
 * CharacterPointLoadToParam packs all 1000 values into a WWWForm for sending, and
 * CharacterPointParamToSave writes a JSON reply back over them. UpdateUtagePoint pushes the stored
 * values into Utage parameters, and AllPoint totals one character's values. Each writing method
 * ends with PlayerPrefs.Save so the changes persist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using bakumatsu.api;

namespace bakumatsu.api
{
	public class UpdateIntimacyPoint : UserData
	{
		/// <summary>
		/// These two bounds set the key range, c1s1 through c10s100, for every loop in the class,
		/// so changing them changes the size of the form that is sent and which keys are reset.
		/// </summary>
		const int AdvMaxCharacterCnt = 10;
		const int AdvMaxChoiseCnt = 100;

		//
		// 親密度ポイントの初期化
		//
		public bool finishInit = false;


		// WebAPI用のポインとデータ構造
		private Dictionary<string,string> intimacyPointDict = new Dictionary<string, string>();

		public UpdateIntimacyPoint ()
		{
		}


		/// <summary>
		/// 親密度ポイントの初期化（すべてクリア）を行います。
		/// </summary>
		public IEnumerator InitData ()
		{
			// finishInit is true only after every key has been written and saved.
			finishInit = false;
			int characterCnt = 1;
			while (characterCnt <= AdvMaxCharacterCnt) {
				int choisCnt = 1;
				while (choisCnt <= AdvMaxChoiseCnt) {
					Debug.Log ("SetKey:c" + characterCnt + "s" + choisCnt);
					// For example, character 3 and choice 12 give the key "c3s12".
					string key = "c" + characterCnt + "s" + choisCnt;
					string val = "0";
					PlayerPrefs.SetString (key, val);

					choisCnt++;
				}

				characterCnt++;
			}

			PlayerPrefs.Save ();

			finishInit = true;
			yield return finishInit;
		}

		/// <summary>
		/// 親密度ポイントの初期化（指定キャラクタークリア）を行います。
		/// </summary>
		public IEnumerator InitData (string characterId)
		{
			finishInit = false;
				// characterId is inserted as given, so "2" resets only c2s1 through c2s100 and
				// leaves other characters untouched.
				int choisCnt = 1;
				while (choisCnt <= AdvMaxChoiseCnt) {
					Debug.Log ("SetKey:c" + characterId + "s" + choisCnt);
					string key = "c" + characterId  + "s" + choisCnt;
					string val = "0";
					PlayerPrefs.SetString (key, val);
					
					choisCnt++;
				}
			
			PlayerPrefs.Save ();
			
			finishInit = true;
			yield return finishInit;
		}

		/// <summary>
		/// HTTP送信時のパラメータに値を詰める
		/// </summary>
		/// <returns>The parameter to save.</returns>
		/// <param name="wwwform">Wwwform.</param>
		public WWWForm CharacterPointLoadToParam(WWWForm wwwform){

			wwwform.AddField ("userID", SingletonMonoBehaviour<WebAPI>.Instance.UserID);
			wwwform.AddField ("key", WebAPI.Session);
			wwwform.AddField ("appVer", SingletonMonoBehaviour<WebAPI>.Instance.AppVersion);

			wwwform.AddField ("ticket", BakumatsuManager.ticket_count);
			for (int a = 1; a <= AdvMaxCharacterCnt; a++) {
				for (int b = 1; b <= AdvMaxChoiseCnt; b++) {
					string key = "c" + a + "s" + b;
					string val = "0";

					// A missing key is sent as "0", so the form always carries all 1000 fields.
					if (PlayerPrefs.HasKey (key)) {
						val = PlayerPrefs.GetString (key);
					}
					Debug.Log ("SetKey:" + key + " value:" + val);
					wwwform.AddField (key, val);
				}
			}

			return  wwwform;
		}

		/// <summary>
		/// SaveDataで戻ってきた値を保存する。
		/// JSON 形式
		/// </summary>
		/// <param name="json">Json.</param>
		public void CharacterPointParamToSave(JSONObject json){

			for (int a = 1; a <= AdvMaxCharacterCnt; a++) {
				for (int b = 1; b <= AdvMaxChoiseCnt; b++) {

					string key = "c" + a + "s" + b;
					// A key absent from the JSON overwrites the local value with "0", so the reply
					// replaces the whole local set rather than merging into it.
					if(json[key] != null){
						Debug.Log ("Trans Code Input key :"+key+ " Value :"+json [key].str);
						PlayerPrefs.SetString (key, json [key].str);

					}else{
						Debug.Log ("Trans Code Input key :"+key+ " NoValue : zero");
						PlayerPrefs.SetString (key, "0");
					}
				}
			}


			PlayerPrefs.Save ();
		}



		/// <summary>
		/// 親密度ポイントの更新を行います。
		/// </summary>
		/// <param name="advParamManager">Adv parameter manager.</param>
		/// <param name="selectCharacterNo">Select character no.</param>
		public void UpdatePoint (Utage.AdvParamManager advParamManager, string selectCharacterNo)
		{
			for (int choisCnt = 1; choisCnt <= AdvMaxChoiseCnt; choisCnt++) {
				Debug.Log ("Get:c" + selectCharacterNo + "s" + choisCnt);
				string key = "c" + selectCharacterNo + "s" + choisCnt;
				// Only keys the manager has a parameter for are copied; the stored values for
				// other choices stay as they were.
				if (advParamManager.GetParameter (key) != null) {
					string val = advParamManager.GetParameter (key).ToString ();
					PlayerPrefs.SetString (key, val);
				}
			}

			PlayerPrefs.Save ();

		}

		/// <summary>
		/// PlayerPrefsに保存します。
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="val">Value.</param>
		public void UpdatePoint (string key, string val)
		{
			// Writes and saves at once, with no check that the key follows the c/s pattern.
			PlayerPrefs.SetString (key, val);
			PlayerPrefs.Save ();
		}



		/// <summary>
		/// 個別の親密度ポイントを一括で更新します。　サーバーからの受領したデータで上書きを行う場合
		/// </summary>
		/// <param name="advParam">Adv parameter manager.</param>
		public void UpdateUtagePoint (Utage.AdvParamManager advParam)
		{
			Debug.Log ("UpdateUtagePoint");
			for (int characterCnt = 1; characterCnt <= AdvMaxCharacterCnt; characterCnt++) {
				for (int choisCnt = 1; choisCnt <= AdvMaxChoiseCnt; choisCnt++) {
					
					string setkey = "c" + characterCnt + "s" + choisCnt;

					// Keys that are absent, or whose stored string is not an integer, are skipped,
					// so the matching Utage parameter keeps its current value.
					if (PlayerPrefs.HasKey (setkey)) {
						int result;
						if (int.TryParse (PlayerPrefs.GetString (setkey,"0"), out result)) {
							Debug.Log ("[result : " + result + "]");
							Debug.Log ("Before UtageParam key:" + setkey + " / Value:" + advParam.GetParameter (setkey));

							advParam.TrySetParameter (setkey, result);

							Debug.Log ("After UtageParam key:" + setkey + " / Value:" + advParam.GetParameter (setkey));




						} else {
							// After a failed TryParse, result is 0, so this cast always logs 0.
							Debug.Log("[result(byte) : "+(byte)result+"]");
							// If we get here, there is likely an error message displayed.
							Debug.Log ("String could not be parsed.");
						}
						Debug.Log ("advParam : "+ advParam.GetParameter (setkey));
					} else {
						Debug.Log ("PlayerPrefsにKey: " + setkey + "がない。");
					}
				}
			}
			// Called once, after all parameters have been set.
			advParam.ToSaveDataBuffer ();
		}

		public void DebugLogic ()
		{
			for (int a = 1; a <= AdvMaxCharacterCnt; a++) {
				for (int b = 1; b <= AdvMaxChoiseCnt; b++) {
					string chaStr = "c" + a;
					string charaSelectCount = "s" + b;
					string key = chaStr + charaSelectCount;
					// For a missing key, GetString with no default returns an empty string, so the
					// log shows an empty value.
					Debug.Log ("key:" + key + " value:" + PlayerPrefs.GetString (key));
				}
			}
		}

		public string AllPoint (string characterId)
		{
			Debug.Log ("AllPoint");
			int val = 0;
	
			for (int b = 1; b <= AdvMaxChoiseCnt; b++) {
				string chaStr = "c" + characterId;
				string charaSelectCount = "s" + b;
				string key = chaStr + charaSelectCount;
				Debug.Log ("key:" + key + " value:" + PlayerPrefs.GetString (key));
				// For example, if c1s1 is "3", c1s2 is "5" and the rest are missing or
				// non-numeric, AllPoint("1") returns "8".
				if (PlayerPrefs.HasKey (key)) {
					int result;
					if (int.TryParse (PlayerPrefs.GetString (key,"0"), out result)) {
						Debug.Log ("[result:" + result + "]");
						val += result;
					} else {
						Debug.Log("[result(byte) : "+(byte)result+"]");
						// If we get here, there is likely an error message displayed.
						Debug.Log ("String could not be parsed.");
					}
				} else {
					Debug.Log ("PlayerPrefsにKey: " + key + "がない。");
				}
			}
			

			return val.ToString ();
		}

	}
}
