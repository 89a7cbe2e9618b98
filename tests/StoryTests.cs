using System;
using System.Collections.Generic;
using bakumatsu.api;
using UnityEngine;
using UnityEngine.UI;
using Utage;
using Xunit;

public class StoryTests : GameTest
{
	/// <summary>
	/// The chain of names that ScenarioPart builds.
	/// </summary>
	const string Plate = "MessageWindowManager/MessageWindow/RootChildren/MessageWindowCanvas/NameCanvas/NameImage";

	static AdvEngine Engine ()
	{
		return (AdvEngine)UnityEngine.Object.FindObjectOfType (typeof (AdvEngine));
	}

	[Fact]
	public void NamePlateCommands ()
	{
		// Load settles frames, so AdvCommandRegistrar's Start has set the command hook.
		Load ("ScenarioPart");
		Engine ().PlayRow (new StringGridRow ("NameImageOff"));
		// Find skips inactive objects, so null here means the plate was hidden.
		Assert.Null (GameObject.Find (Plate));
		Engine ().PlayRow (new StringGridRow ("NameImageOnOff"));
		Assert.NotNull (GameObject.Find (Plate));
		Engine ().PlayRow (new StringGridRow ("NameImageOnOff"));
		Assert.Null (GameObject.Find (Plate));
		Engine ().PlayRow (new StringGridRow ("NameImageOn"));
		Assert.NotNull (GameObject.Find (Plate));
	}

	[Fact]
	public void BgmCommands ()
	{
		Load ("ScenarioPart");
		Engine ().PlayRow (new StringGridRow ("OpeningBGM", "title"));
		Assert.Equal ("main", DefaultSoundManager.Instance.bgm);
		Engine ().PlayRow (new StringGridRow ("NativeStopBGM"));
		Assert.Null (DefaultSoundManager.Instance.bgm);
		// A name with no custom command is only logged, not thrown.
		Engine ().PlayRow (new StringGridRow ("PlayBGMNowhere"));
		Assert.Contains ("Unknown command: PlayBGMNowhere", console.ToString ());
	}

	[Fact]
	public void GraphicObjectType ()
	{
		Load ("ScenarioPart");
		Assert.IsType<AdvGraphicObject3DModel> (Engine ().CreateGraphicObject ("3D"));
		Assert.IsType<AdvGraphicObject2DSprite> (Engine ().CreateGraphicObject ("2D"));
		Assert.IsType<AdvGraphicObject2DSprite> (Engine ().CreateGraphicObject ("Live2D"));
		Assert.IsType<AdvGraphicObject2DSprite> (Engine ().CreateGraphicObject (null));
		// The callback is tried for every type. Leaving type null falls back to the built-in
		// choice, as the "3D" check shows.
		AdvGraphicObjectFactory.CallbackCreateCustom = (string fileType, ref Type type) => type = fileType == "Custom" ? typeof (Image) : null;
		try {
			Assert.IsType<Image> (Engine ().CreateGraphicObject ("Custom"));
			Assert.IsType<AdvGraphicObject3DModel> (Engine ().CreateGraphicObject ("3D"));
		} finally {
			// The callback is static, so it is reset even on failure to keep other tests
			// unaffected.
			AdvGraphicObjectFactory.CallbackCreateCustom = null;
		}
	}

	[Fact]
	public void IntimacyPointsRoundTrip ()
	{
		Load ("ScenarioPart");
		UpdateIntimacyPoint points = new UpdateIntimacyPoint ();
		// Runs InitData only up to its first yield.
		points.InitData ().MoveNext ();
		Assert.Equal ("0", PlayerPrefs.GetString ("c10s100"));
		AdvParamManager param = new AdvParamManager ();
		param.TrySetParameter ("c2s1", 3);
		param.TrySetParameter ("c2s7", 4);
		points.UpdatePoint (param, "2");
		points.UpdatePoint ("c2s9", "x");
		// 3 + 4 gives 7; the value "x" under c2s9 leaves the sum at 7.
		Assert.Equal ("7", points.AllPoint ("2"));
		Assert.Contains (new KeyValuePair<string, string> ("c2s7", "4"), points.CharacterPointLoadToParam (new WWWForm ()).fields);

		// The answer holds only c1s1, yet c2s7 reads "0" afterwards.
		points.CharacterPointParamToSave (new JSONObject ("{\"c1s1\":\"5\"}"));
		Assert.Equal ("5", PlayerPrefs.GetString ("c1s1"));
		Assert.Equal ("0", PlayerPrefs.GetString ("c2s7"));
		points.UpdatePoint ("c1s2", "x");
		points.UpdateUtagePoint (param);
		Assert.Equal (5, param.GetParameter ("c1s1"));
		// The value "x" under c1s2 becomes no parameter at all.
		Assert.Null (param.GetParameter ("c1s2"));
		Assert.Equal (0, param.GetParameter ("c2s7"));
		points.InitData ("1").MoveNext ();
		// Character "1" goes back to a sum of "0" after a fresh InitData.
		Assert.Equal ("0", points.AllPoint ("1"));
	}
}
