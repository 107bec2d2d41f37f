/*
 * Keeps the current and previous screen objects. OpenScreen either switches at once or runs
 * FadeToScreen, which fades an overlay in, switches and fades it out. The static fading flag lets
 * other code, such as Host.Busy, wait for it. SwitchScreen deactivates the old screen, sets up the
 * widgets and activates the new one last.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// Shows one screen at a time, with the widgets on game screens
public class ScreenManager : MonoBehaviour {

	public static ScreenManager instance = null;
	public static bool IsFading { get { return isFading; } }
	/// <summary>
	/// Static, so it is shared by all instances. Every Awake, duplicates included, resets it to
	/// false.
	/// </summary>
	static bool isFading;

	public Image fadeImage;
	public float fadeTime = 0.5f;
	[SerializeField] GameObject currentScreen;

	GameObject prevScreen;

	public string CurrentScreenName {
		get { return currentScreen != null ? currentScreen.name : string.Empty; }
	}

	void Awake() {
		// The first instance stays; a later duplicate destroys its own GameObject.
		if (instance == null) {
			instance = this;
		}
		else if (instance != this) {
			Destroy(gameObject);
		}
		isFading = false;
	}

	public void OpenScreen(GameObject screen) {
		OpenScreen(screen, false);
	}

	public void OpenScreen(GameObject screen, bool immediate) {
		if (immediate) {
			SwitchScreen(screen);
		}
		else {
			StartCoroutine(FadeToScreen(screen));
		}
	}

	/// <summary>
	/// Does nothing before the first switch. prevScreen then takes the current screen, so going
	/// from A to B and calling this twice goes back to A, then to B.
	/// </summary>
	public void OpenPrevScreen(bool immediate) {
		if (prevScreen != null) {
			OpenScreen(prevScreen, immediate);
		}
	}

	public void HideCurrent() {
		if (currentScreen != null) {
			currentScreen.SetActive(false);
		}
	}

	/// <summary>
	/// Re-runs the switch on the same screen: prevScreen is kept, the widgets are refreshed and the
	/// screen is reactivated.
	/// </summary>
	public void ShowCurrent() {
		if (currentScreen != null) {
			SwitchScreen(currentScreen);
		}
	}

	public void HideWidgets() {
		GameManager.instance.upperWidgetPanel.gameObject.SetActive(false);
		GameManager.instance.lowerWidgetPanel.gameObject.SetActive(false);
	}

	public void DisableWidgets() {
		GameManager.instance.upperWidgetPanel.GetComponent<CanvasGroup>().interactable = false;
		GameManager.instance.lowerWidgetPanel.GetComponent<LowerWidget>().DisableLowerWidget();
	}

	public void EnableWidgets() {
		GameManager.instance.upperWidgetPanel.GetComponent<CanvasGroup>().interactable = true;
		GameManager.instance.lowerWidgetPanel.GetComponent<LowerWidget>().EnableLowerWidget();
	}

	void SwitchScreen(GameObject screen) {
		// Opening the current screen again leaves prevScreen unchanged.
		if (currentScreen != screen) {
			prevScreen = currentScreen;
			if (currentScreen != null) {
				currentScreen.SetActive(false);
			}
			currentScreen = screen;
		}

		// Widgets are shown on game screens only; the screen is activated after them, so that a dialogue its OnEnable starts disables them
		bool gameScreen = screen != GameManager.instance.mainMenuObject && screen.name != "Debug Panel";
		// Every screen except the main menu object and the one named "Debug Panel" counts as a
		// game screen.
		GameManager.instance.upperWidgetPanel.gameObject.SetActive(gameScreen);
		GameManager.instance.lowerWidgetPanel.gameObject.SetActive(gameScreen);
		if (gameScreen) {
			LowerWidget lowerWidget = GameManager.instance.lowerWidgetPanel.GetComponent<LowerWidget>();
			// The next button shows only on the forest screen.
			lowerWidget.nextButton.gameObject.SetActive(screen == GameManager.instance.forestObject);
			EnableWidgets();
			GameManager.instance.UpdateUpperWidget();
			GameManager.instance.UpdateLowerWidget();
		}
		screen.SetActive(true);
	}

	IEnumerator FadeToScreen(GameObject screen) {
		isFading = true;
		fadeImage.gameObject.SetActive(true);
		// Waits for the nested fade to finish, so the switch happens under a fully opaque overlay.
		yield return StartCoroutine(Fade(0, 1));
		SwitchScreen(screen);
		yield return StartCoroutine(Fade(1, 0));
		fadeImage.gameObject.SetActive(false);
		isFading = false;
	}

	IEnumerator Fade(float from, float to) {
		Color color = fadeImage.color;
		// Alpha moves linearly with elapsed time. With fadeTime 0.5 and 0.1 s frames it steps 0,
		// 0.2, 0.4, 0.6, 0.8, then the end value is set exactly.
		for (float time = 0; time < fadeTime; time += Time.deltaTime) {
			color.a = from + (to - from) * time / fadeTime;
			fadeImage.color = color;
			yield return null;
		}
		color.a = to;
		fadeImage.color = color;
	}
}
