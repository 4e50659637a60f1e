using UnityEngine;
using System.Collections;

public class SplashScene : MonoBehaviour {

	// Use this for initialization
	public void Start () {

		StartCoroutine(WaitAndGotoFirstScene());
	}

	public void LoadFirstScreen() {
		// The start scene "Open", the one the game returns to.
		Application.LoadLevel("Open");
	}

	public IEnumerator WaitAndGotoFirstScene()
	{
		//Wait a frame to allow camera as well as UI elements to load
		yield return new WaitForEndOfFrame();

		// The delay starts after the first frame has rendered.
		yield return new WaitForSeconds(0.4f);

		LoadFirstScreen();
	}
}
