/*
 * Dimmable panel that announces a newly obtained item. It fills the localized name, pseudo-Latin,
 * sell price and comment, then clones an icon prefab with masked and tinted materials. While
 * enabled, HideNewItemPanel is subscribed to the static DimmablePanel.DoAction event and starts
 * the undim. On disable it destroys the cloned icon and unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization;

public class NewItemPanelController : DimmablePanel {

	GameObject itemImageObject;

	public Text itemNameRuneText;
	public Text itemNameText;
	public Text pseudolatinText;
	public Text sellPriceText;
	public Text commentText;

	// Subscribe to events
	protected override void OnEnable()
	{
		DimmablePanel.DoAction += HideNewItemPanel;

		base.OnEnable();
	}

	void HideNewItemPanel()
	{
		StartCoroutine(UndimPanel(dimTime));
	}

	// Unsubscribe from events
	protected override void OnDisable()
	{
		base.OnDisable();
		// Destroying the clone keeps icons from stacking when the panel is shown again.
		if (itemImageObject != null) {
			Destroy(itemImageObject);
		}
		if (this != null) {
			DimmablePanel.DoAction -= HideNewItemPanel;
		}
	}

	IEnumerator UpdateWindow()
	{
		yield return new WaitForEndOfFrame();
	}

	public void SetNewItemInfo(Item newItem, GameObject itemPrefab)
	{
		// A null item or prefab leaves the panel unchanged.
		if (newItem == null)
			return;

		if (itemPrefab == null)
			return;

		itemNameRuneText.text = LanguageManager.Instance.GetTextValue(newItem.itemDesc).ToUpperInvariant();
		pseudolatinText.text = newItem.potPseudolatin;
		// The localized template receives the counted coin phrase, e.g. 3 in Russian becomes "3"
		// plus the Coins2 form.
		sellPriceText.text = string.Format(LanguageManager.Instance.GetTextValue("Herbalist.NewItem.YouCanSellFor"),
		                                                                               LanguageManagerOld.GetCoinsCounter(newItem.itemSellPrice));

		// The item's own comment key wins; otherwise ids 14 and 56 to 59 draw a random
		// "craft_comment_got" template and all others a random "craft_comment" template, both
		// given the localized description as {0}.
		if (!string.IsNullOrEmpty(newItem.itemComment)) {
			commentText.text = LanguageManager.Instance.GetTextValue(newItem.itemComment);
		}
		else if (newItem.itemId == 14 ||
		         newItem.itemId == 56 ||
		         newItem.itemId == 57 ||
		         newItem.itemId == 58 ||
		         newItem.itemId == 59)
		{
			commentText.text = string.Format(DialogueManager.instance.GetRandomEnumItem("craft_comment_got"),
			                                 LanguageManager.Instance.GetTextValue(newItem.itemDesc));
		}
		else {
			commentText.text = string.Format(DialogueManager.instance.GetRandomEnumItem("craft_comment"),
			                                 LanguageManager.Instance.GetTextValue(newItem.itemDesc));
		}
		// Must run after the texts are set, because it hides every field whose text is empty.
		ChangeFieldsState();

		itemImageObject = Instantiate(itemPrefab);
		InventoryItemPrefab itemPrefS = itemImageObject.GetComponent<InventoryItemPrefab>();

		// itemIconMask is read whenever itemIcon is set, so it must not be null then.
		if (newItem.itemIcon != null) {
			itemImageObject.GetComponent<Image>().sprite = newItem.itemIcon;
			itemPrefS.itemImageMat=new Material(GameManager.instance.alphaMaskMat);
			itemPrefS.itemImageMat.SetTexture("_AlphaTex",newItem.itemIconMask.texture);
			itemImageObject.GetComponent<Image>().material=itemPrefS.itemImageMat;
		}
		else {
			Debug.LogError("Item '" + newItem.itemName + "' itemIcon is missing.");
		}

		if (newItem.itemType == Item.ItemType.Pot) {
			// The cast relies on a Pot item type only ever belonging to a Pot instance; an empty
			// inside string leaves the interior layer as the prefab has it.
			Pot newPot = (Pot)newItem;

			if (newPot.inside.Length > 0) {
				Image potInsideSprite = itemPrefS.potInside.GetComponent<Image>();
				itemPrefS.potInside.SetActive(true);
				potInsideSprite.sprite = newPot.potInside;
				itemPrefS.potInsideMat=new Material(GameManager.instance.hSBRenpyMat);
				itemPrefS.potInsideMat.SetFloat("_HueShift",newPot.colorHSB.x);
				itemPrefS.potInsideMat.SetFloat("_Sat",   newPot.colorHSB.y);
				itemPrefS.potInsideMat.SetFloat("_Val",   newPot.colorHSB.z);
				itemPrefS.potInsideMat.SetTexture("_AlphaTex",newPot.potInsideMask.texture);
				potInsideSprite.material=itemPrefS.potInsideMat;
			}

			itemPrefS.potFront.SetActive(true);
			itemPrefS.potFront.GetComponent<Image>().sprite = newPot.potFront;
			itemPrefS.potFrontMat=new Material(GameManager.instance.alphaMaskMat);
			itemPrefS.potFrontMat.SetTexture("_AlphaTex",newPot.potFrontMask.texture);
			itemPrefS.potFront.GetComponent<Image>().material=itemPrefS.potFrontMat;
		}

		// With worldPositionStays false the clone keeps its prefab-local layout under the first
		// child and is then placed 230 units above the anchor.
		itemImageObject.transform.SetParent(transform.GetChild(0), false);
		itemImageObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 230.0f);
	}

	void ChangeFieldsState()
	{
		// The plain name field is always hidden; only the rune-styled name shows.
		itemNameText.gameObject.SetActive(false);

		if (string.IsNullOrEmpty(pseudolatinText.text)) {
			pseudolatinText.gameObject.SetActive(false);
		}
		else {
			pseudolatinText.gameObject.SetActive(true);
		}

		if (string.IsNullOrEmpty(sellPriceText.text)) {
			sellPriceText.gameObject.SetActive(false);
		}
		else {
			sellPriceText.gameObject.SetActive(true);
		}

		if (string.IsNullOrEmpty(commentText.text)) {
			commentText.gameObject.SetActive(false);
		}
		else {
			commentText.gameObject.SetActive(true);
		}
	}
}
