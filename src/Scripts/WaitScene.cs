/*
 * Waits one second after start, then loads MainScene. loadPlayScene is invoked by name string, so
 * renaming it breaks the call.
 */
using UnityEngine;

public class WaitScene : MonoBehaviour {


	private void Start ()
	{
		Invoke ("loadPlayScene", 1);
	}

	private void Update () 
	{
		
	}

	private void loadPlayScene() {
		Application.LoadLevel ("MainScene");
	}
}
