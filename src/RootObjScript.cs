/*
 * On start, loads the scene named Start, handing control onward.
 */
using UnityEngine;

public class RootObjScript : MonoBehaviour
{
	void Start ()
	{
		Application.LoadLevel ("Start");
	}
}
