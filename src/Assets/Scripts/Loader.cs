using UnityEngine;

public class Loader : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The scene is loaded by name, so "SplashScreen" must be in the build settings.
		Application.LoadLevel ("SplashScreen");
	}
}
