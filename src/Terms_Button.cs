/*
 * Handles title-screen buttons. Terms and Privacy each open a web view canvas under TitleContext,
 * sized to TitleCanvas, and set the shared WebAPI._url. Terms_Yes leads from Start to
 * ScenarioPart, Terms_No opens a privacy dialog, and Terms_Ok hides this object.
 */
using UnityEngine;
using UnityEngine.UI;
using bakumatsu.api;

public class Terms_Button : MonoBehaviour {

	UserDB user = new UserDB();

	public int cnt =0;
	/// <summary>
	/// Set false while Terms or Privacy runs and set back to true at its end.
	/// </summary>
	public bool touchFlg = true;

	public UserData getUserData()
	{
		return user.getUser ();
	}

	public void Terms ()
	{
		if( touchFlg ){
			touchFlg = false;
			Vector2 rectSize = GameObject.Find("TitleCanvas").GetComponent<RectTransform>().sizeDelta;
			
			BakumatsuManager.Instance.Tap_effect ();
			
			// Stored in the static WebView.prefab, so each call overwrites any earlier reference
			// there.
			WebView.prefab = Instantiate (Resources.Load<GameObject> ("Prefab/title_option/WebViewCanvas")) as GameObject;
			WebView.prefab.transform.SetParent(GameObject.Find ("TitleContext").transform, false);

			// The page key is appended to the base address from getServerDomain.
			WebAPI._url = getServerDomain () + "kiyaku";

			// Matches the title canvas size, so the web view covers the same area.
			WebView.prefab.GetComponent<RectTransform>().sizeDelta = rectSize;

			WebView.prefab.transform.FindChild ("BackGround/WebVIew_title").GetComponent<Image>().sprite 
			            = Resources.Load<Sprite>("Sprite/Start/terms_of_use_title");			

			touchFlg = true;
		}
	}

	public void Privacy ()
	{
		if( touchFlg ){
			touchFlg = false;
			Vector2 rectSize = GameObject.Find("TitleCanvas").GetComponent<RectTransform>().sizeDelta;

			BakumatsuManager.Instance.Tap_effect ();

			WebView.prefab = Instantiate (Resources.Load<GameObject> ("Prefab/title_option/WebViewCanvas")) as GameObject;
			WebView.prefab.transform.SetParent(GameObject.Find ("TitleContext").transform, false);
			
			WebAPI._url = getServerDomain () + "pp";

			WebView.prefab.GetComponent<RectTransform>().sizeDelta = rectSize;

			WebView.prefab.transform.FindChild ("BackGround/WebVIew_title").GetComponent<Image>().sprite 
				= Resources.Load<Sprite>("Sprite/Start/privacy_policy_title");

			touchFlg = true;
		}

	}

	public void Terms_Yes ()
	{
		BakumatsuManager.Instance.Tap_effect ();

		// The tap effect still plays when button_switch is off; only the scene change is skipped.
		if (!Button_Manager.button_switch) 
		{
			return;
		}
		
		// Changes scene only when called from the Start scene.
		if (Application.loadedLevelName == "Start") 
		{
			Application.LoadLevel ("ScenarioPart");
		}
	}

	public void Terms_No ()
	{
		BakumatsuManager.Instance.Tap_effect ();

		GameObject titleCanvas = GameObject.Find ("TitleContext/TitleCanvas").gameObject;
		GameObject privacyDialogObj = titleCanvas.transform.Find ("PrivacyDialog").gameObject;
		privacyDialogObj.SetActive (true);
		
		// Old listeners are removed first, so repeated calls don't stack handlers on these
		// buttons.
		GameObject.Find ("Privacy_Dialog_YES").GetComponent<Button>().onClick.RemoveAllListeners ();
		GameObject.Find ("Privacy_Dialog_NO").GetComponent<Button>().onClick.RemoveAllListeners ();
		
		GameObject.Find ("Privacy_Dialog_YES").GetComponent<Button>().onClick.AddListener (() => {
		
			BakumatsuManager.Instance.Tap_effect ();
			privacyDialogObj.SetActive (false);
		});

		// Both dialog buttons just play the tap effect and hide the dialog.
		GameObject.Find ("Privacy_Dialog_NO").GetComponent<Button>().onClick.AddListener (() => {

			BakumatsuManager.Instance.Tap_effect ();
			privacyDialogObj.SetActive (false);
		});
	}

	public void Terms_Ok ()
	{
		BakumatsuManager.Instance.Tap_effect ();

		// Hides the GameObject this component is attached to.
		gameObject.SetActive(false);
	}

	public string getServerDomain()
	{
		return "https://app.example/qstatic?act=";
	}
}
