/*
 * Keeps the loading indicator alive across scene loads and deactivates it as soon as the scene
 * with build index 1 finishes loading.
 */
using UnityEngine;

public class LoadingIndicator : MonoBehaviour {

	[SerializeField] Animator nowLoadingAnimator;

	// Use this for initialization
	void Awake () {
		GameObject.DontDestroyOnLoad(this.gameObject);
	}

	private void OnLevelWasLoaded(int level) {
		if (level == 1) {
			HideLoadingIndicator ();
		}
	}

	private void ShowLoadingIndicator() {
		nowLoadingAnimator.enabled = true;
	}

	private void HideLoadingIndicator() {
		this.gameObject.SetActive (false);
	}
}
