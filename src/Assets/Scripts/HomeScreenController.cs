using UnityEngine;

public class HomeScreenController : MonoBehaviour {

	// Turn off the highlights of the clickable elements
	public static void ResetHighlights()
	{
		ClickableElementController[] elements = FindObjectsOfType(typeof(ClickableElementController)) as ClickableElementController[];
		foreach (ClickableElementController element in elements) {
			element.highlightSprite.enabled = false;
		}
	}
}
