using UnityEngine;

public class WebView : MonoBehaviour
{
	// The page canvas last opened from the title screen.
	public static GameObject prefab;

	void Start ()
	{
		Application.OpenURL (WebAPI._url);
	}
}
