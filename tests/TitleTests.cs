/*
 * Checks the title scene: booting into it, the WebAPI singleton lookup across reloads, the terms
 * and privacy pages, and the agree, decline and ok buttons of the terms panel. Tests load a scene,
 * tap buttons by their hierarchy path, then check the loaded scene, the objects found, the opened
 * URL and the sounds played.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;
using Xunit;

public class TitleTests : GameTest
{
	const string Panel = "TitleContext/TitleCanvas/TermsPanel/";
	const string Dialog = "TitleContext/TitleCanvas/PrivacyDialog";

	[Fact]
	public void BootLoadsTheTitle ()
	{
		Load ("Boot");
		Assert.Equal ("Start", Application.loadedLevelName);
		Assert.NotNull (GameObject.Find ("TitleContext/TitleCanvas"));
	}

	[Fact]
	public void SingletonFindsTheActiveInstanceAfterEachLoad ()
	{
		// Each MyRoom load must yield a new WebAPI that Instance returns. Once that object is
		// deactivated, Instance must give null and log a message.
		Load ("MyRoom");
		WebAPI first = SingletonMonoBehaviour<WebAPI>.Instance;
		Assert.Same (GameObject.Find ("WebAPI").GetComponent<WebAPI> (), first);
		Load ("MyRoom");
		Assert.Same (GameObject.Find ("WebAPI").GetComponent<WebAPI> (), SingletonMonoBehaviour<WebAPI>.Instance);
		Assert.NotSame (first, SingletonMonoBehaviour<WebAPI>.Instance);
		Load ("MyRoom");
		GameObject.Find ("WebAPI").SetActive (false);
		Assert.Null (SingletonMonoBehaviour<WebAPI>.Instance);
		Assert.Contains ("WebAPIis nothing", console.ToString ());
	}

	[Theory]
	[InlineData ("Terms", "kiyaku", "terms_of_use_title")]
	[InlineData ("Privacy", "pp", "privacy_policy_title")]
	public void PageOpensUnderTheTitle (string button, string act, string title)
	{
		Load ("Start");
		Tap (Panel + button);
		// The page is a cloned canvas. Its width must be 1136, its title sprite must match the
		// tapped button, and the opened URL must end with the matching act value.
		GameObject page = GameObject.Find ("TitleContext/WebViewCanvas(Clone)");
		Assert.Equal (1136, page.GetComponent<RectTransform> ().sizeDelta.x);
		Assert.Equal (title, page.transform.Find ("BackGround/WebVIew_title").GetComponent<Image> ().sprite.name);
		Assert.Equal ("https://app.example/qstatic?act=" + act, Application.openedURL);
	}

	[Fact]
	public void AgreeStartsTheScenarioOnlyWhileTheSwitchIsOn ()
	{
		Load ("Start");
		// With button_switch off, tapping agree must leave the title scene loaded. The static
		// switch is turned back on before the next tap, which must then start the scenario.
		Button_Manager.button_switch = false;
		Tap (Panel + "Terms_Yes");
		Button_Manager.button_switch = true;
		Assert.Equal ("Start", Application.loadedLevelName);
		Tap (Panel + "Terms_Yes");
		Assert.Equal ("ScenarioPart", Application.loadedLevelName);
	}

	[Fact]
	public void DeclineShowsTheDialogThatEachButtonCloses ()
	{
		Load ("Start");
		Tap (Panel + "Terms_No");
		Tap (Panel + "Terms_No");
		// After two taps on Terms_No, a dialog is still open. The sound count is taken first so
		// the YES tap can be shown to play exactly one sound.
		int sounds = DefaultSoundManager.Instance.played.Count;
		Tap (Dialog + "/Privacy_Dialog_YES");
		Assert.Equal (sounds + 1, DefaultSoundManager.Instance.played.Count);
		Assert.Null (GameObject.Find (Dialog));
		Tap (Panel + "Terms_No");
		Tap (Dialog + "/Privacy_Dialog_NO");
		Assert.Null (GameObject.Find (Dialog));
	}

	[Fact]
	public void OkClosesThePanel ()
	{
		Load ("Start");
		Tap (Panel + "Terms_Ok");
		// Ok must remove only the terms panel; the title canvas stays.
		Assert.Null (GameObject.Find ("TitleContext/TitleCanvas/TermsPanel"));
		Assert.NotNull (GameObject.Find ("TitleContext/TitleCanvas"));
	}
}
