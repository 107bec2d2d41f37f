/*
 * Switches the previous, close and next buttons between interactable and blocked through the
 * CanvasGroup on each button. Each button needs a CanvasGroup, or GetComponent returns null and
 * the call throws.
 */
using UnityEngine;
using UnityEngine.UI;

public class LowerWidget : MonoBehaviour {

	public Text prevText;
	public Text closeText;
	public Text nextText;

	public Button prevButton;
	public Button closeButton;
	public Button nextButton;

	//Disable mouse input during dialogue
	public void DisableLowerWidget()
	{
		// When the widget is inactive in the hierarchy the call does nothing, so a change
		// requested before activation is lost.
		if (this.gameObject.activeInHierarchy) {
			prevButton.GetComponent<CanvasGroup> ().interactable = false;
			closeButton.GetComponent<CanvasGroup> ().interactable = false;
			nextButton.GetComponent<CanvasGroup> ().interactable = false;
		}
	}

	//Enable mouse input
	public void EnableLowerWidget()
	{
		if (this.gameObject.activeInHierarchy) {
			prevButton.GetComponent<CanvasGroup> ().interactable = true;
			closeButton.GetComponent<CanvasGroup> ().interactable = true;
			nextButton.GetComponent<CanvasGroup> ().interactable = true;
		}
	}
}
