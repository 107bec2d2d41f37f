/*
 * Shows the rank ladder. On enable it greys all five labels, subscribes the hide handler to the
 * shared DoAction event, then at the end of the frame highlights the label for GameData.Rank in
 * white and moves the pointer to that label's height.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RankPanelController : DimmablePanel {

	public Image pointerImage;
	public Text noviceText;
	public Text schoolgirlText;
	public Text herbalistText;
	public Text wisewomanText;
	public Text witchText;

	protected override void OnEnable()
	{
		DimmablePanel.DoAction += HideRankPanel;
		ResetColors ();
		base.OnEnable();
		StartCoroutine(UpdateRank());
	}

	void HideRankPanel()
	{
		StartCoroutine(UndimPanel(dimTime));
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (this != null) {
			DimmablePanel.DoAction -= HideRankPanel;
		}
	}

	IEnumerator UpdateRank()
	{
		yield return new WaitForEndOfFrame();
		// Rank 0 to 4 maps from novice to witch; any other value leaves every label grey and the
		// pointer where it was.
		switch (GameData.Rank) {
		case 0:
			noviceText.color = Color.white;
			// Only the label's y is copied; the pointer's x is always reset to 0.
			pointerImage.rectTransform.anchoredPosition = new Vector2(0.0f, noviceText.rectTransform.anchoredPosition.y);
			break;
			case 1:
			schoolgirlText.color = Color.white;
			pointerImage.rectTransform.anchoredPosition = new Vector2(0.0f, schoolgirlText.rectTransform.anchoredPosition.y);
			break;
			case 2:
			herbalistText.color = Color.white;
			pointerImage.rectTransform.anchoredPosition = new Vector2(0.0f, herbalistText.rectTransform.anchoredPosition.y);
			break;
			case 3:
			wisewomanText.color = Color.white;
			pointerImage.rectTransform.anchoredPosition = new Vector2(0.0f, wisewomanText.rectTransform.anchoredPosition.y);
			break;
			case 4:
			witchText.color = Color.white;
			pointerImage.rectTransform.anchoredPosition = new Vector2(0.0f, witchText.rectTransform.anchoredPosition.y);
			break;
		}
	}

	void ResetColors()
	{
		noviceText.color = Color.grey;
		schoolgirlText.color = Color.grey;
		herbalistText.color = Color.grey;
		wisewomanText.color = Color.grey;
		witchText.color = Color.grey;
	}
}
