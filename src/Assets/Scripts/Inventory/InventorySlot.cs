/*
 * Each slot is a UI cell that takes a number from a static counter in Awake, stores its item count
 * in GameData under that number, and forwards left and right clicks to the shared Inventory
 * singleton. SlotSelected and SlotDeselected set the static aboveInventory flag and decide which
 * hint GameManager shows, depending on whether an item is being dragged and on the inventory's
 * mode. Sell slots take no number and keep their hint widgets as they are at start. Destroying a
 * slot returns any dragged item to the slot it came from and resets the counter to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SmartLocalization;

public class InventorySlot : MonoBehaviour, IPointerClickHandler {

	private Inventory inventory;
	
	Image currentImage;
	
	[HideInInspector]
	public int slotId;
	
	public bool shopSlot = false;
	public bool sellSlot = false;
	
	/// <summary>
	/// Shared by all slots and read by InventoryPanelController, which refuses to close while this
	/// is true.
	/// </summary>
	public static bool aboveInventory = false;
	
	//hints
	public GameObject priceSingleBG;
	public GameObject priceDoubleBG;
	public GameObject quantityBG;
	public Text quantityText;
	public Text priceText;

	/// <summary>
	/// Slot numbers follow the order in which Awake runs, starting from 0; they are used as indices
	/// into inventory.inventoryItems and inventory.slotsObjects.
	/// </summary>
	private static int slotCount = 0;
	
	int itemCount = 0;
	int itemPrice = 0;
	
	//number of items in slot
	public int ItemCount {
		get {
			// GameData is the source of truth, so every read reloads the count and overwrites the
			// cached field.
			itemCount = GameData.GetSlotItemCount(slotId);
			return itemCount;
		}
		set {
			itemCount = value;
			// The setter both persists the count and refreshes the label, so the two cannot drift
			// apart.
			GameData.SetSlotItemCount(slotId, itemCount);
			quantityText.text = itemCount.ToString();
		}
    }
	
	//default price
	public int ItemPrice {
		get {
			return itemPrice;
		}
		set {
			itemPrice = value;
			
			// Two-digit prices use the wider background: a price of 12 shows priceDoubleBG, and 9
			// shows priceSingleBG.
			if (itemPrice > 9) {
				priceSingleBG.SetActive(false);
				priceDoubleBG.SetActive(true);
			}
			else {
				priceSingleBG.SetActive(true);
				priceDoubleBG.SetActive(false);
			}
			
			priceText.text = itemPrice.ToString();
		}
    }
	
	void Awake() {
		inventory = Inventory.Instance;
		currentImage = GetComponent<Image>();
		
		// Sell slots do not consume a number, which keeps the numbers of the other slots
		// consecutive.
		if (!sellSlot) {
			slotId = slotCount;
			slotCount++;
		}
	}
	
	void Start() {
		if (!sellSlot) {
			if (shopSlot) {
				priceText.gameObject.SetActive(true);
				quantityBG.SetActive(true);
				// Going through the ItemCount getter loads the stored count from GameData.
				quantityText.text = ItemCount.ToString();
			}
			else {
				priceSingleBG.SetActive(false);
				priceText.gameObject.SetActive(false);
				quantityBG.SetActive(false);
			}
		}
	}
	
	void OnDestroy() {
		if (inventory == null) {
			return;
		}
		
		// When a slot disappears mid-drag, the cursor sprite is removed and the dragged item is
		// put back at its source index, dragFrom, so it is not lost.
		if (inventory.nowDragging) {
			inventory.mouseIconChanger.DetachSprite();
			inventory.AddItemByIndex(inventory.dragFrom, inventory.dragItemId);
			inventory.nowDragging = false;
		}
		
		// Resetting to zero lets the next set of slots created number themselves from 0 again.
		slotCount = 0;
	}
	
	public void OnPointerClick(PointerEventData data) {
        // Only the left and right buttons are handled; any other button does nothing.
        switch (data.button) {
        case PointerEventData.InputButton.Left:
			inventory.HandleLeftClick(this);
			break;
		case PointerEventData.InputButton.Right:
			inventory.HandleRightClick(this);
			break;
		}
    }
	
	public void OnMouseDown() {
		
	}
	
	public void SlotSelected() {
		aboveInventory = true;
		
		// Without a drag in progress, an empty slot or any sell slot shows no hint.
		if (inventory.nowDragging == false) {
			if (inventory.inventoryItems[slotId].itemName == null || sellSlot) {
				return;
			}
		}
		else if (!sellSlot) {
			// A drag that starts below slot 40 and ends at slot 40 or above shows no hint.
			if (inventory.dragFrom < 40 && slotId >= 40) {
				return;
			}
			
			// Shows the dragged item's description in Craft mode only; ShowCraftHint returns at
			// once in the other modes.
			ShowCraftHint();
			
			if (inventory.inventoryItems[slotId].itemName != null) {
				if (inventory.inventoryType != Inventory.InventoryType.Craft) {
					return;
				}
				// An occupied target counts only in Craft mode, and only when
				// CraftController.CanCombine reports a non-negative result for the two craft
				// codes.
				if (CraftController.CanCombine(inventory.inventoryItems[slotId].craftId, inventory.itemData.GetItemById(inventory.dragItemId).craftId) < 0) {
					return;
				}
			}
		}
		else {
			// For a sell slot, a drag from slot 40 or above shows nothing.
			if (inventory.dragFrom >= 40) {
				return;
			}
		}
		
		if (inventory.nowDragging == false) {
			ShowPriceHint();
		}
	}
	
	public void SlotDeselected() {
		// During a drag, the hint is left in place, so a craft hint stays visible until the drag
		// ends.
		if (inventory.nowDragging == false) {
			GameManager.instance.ResetLowerHintText();
		}
		
		aboveInventory = false;
	}
	
	void ShowPriceHint(){
		// In Shop mode, shop slots show the buy price and other slots show the sell price. In
		// every other mode the description is paired with potPseudolatin, which the Item
		// constructor fills only for items 52 and 53.
		if (inventory.inventoryType == Inventory.InventoryType.Shop) {
			if (shopSlot) {
				GameManager.instance.SetLowerHintText(LanguageManager.Instance.GetTextValue(inventory.inventoryItems[slotId].itemDesc), 
					string.Format(LanguageManager.Instance.GetTextValue("Herbalist.Shop.BuyFor"), LanguageManagerOld.GetCoinsCounter(inventory.inventoryItems[slotId].itemBuyPrice)),
					string.Empty);
			}
			else {
				GameManager.instance.SetLowerHintText(LanguageManager.Instance.GetTextValue(inventory.inventoryItems[slotId].itemDesc),
					string.Format(LanguageManager.Instance.GetTextValue("Herbalist.Shop.SellFor"), LanguageManagerOld.GetCoinsCounter(inventory.inventoryItems[slotId].itemSellPrice)),
					string.Empty);
			}
		}
		else {
			GameManager.instance.SetLowerHintText(LanguageManager.Instance.GetTextValue(inventory.inventoryItems[slotId].itemDesc),
					null,
					inventory.inventoryItems[slotId].potPseudolatin);
		}
	}
	
	public void ShowCraftHint() {
		if (inventory.inventoryType != Inventory.InventoryType.Craft) {
			return;
		}
		
		// Builds the dragged item's localized description followed by the localized "and" text.
		string hintText = LanguageManager.Instance.GetTextValue(inventory.itemData.GetItemById(inventory.dragItemId).itemDesc) + LanguageManager.Instance.GetTextValue("Herbalist.Hint.And");
		// Clears the hint first, then sets only the first line, passing null for the other two.
		GameManager.instance.ResetLowerHintText();
		GameManager.instance.SetLowerHintText(hintText, null, null);
	}
	
	//methods
	public void ShowSelected() {
		// Each inventory mode has its own highlighted tile sprite.
		switch (inventory.inventoryType) {
		case Inventory.InventoryType.Inventory:
			currentImage.sprite = inventory.emptyTileSelected;
			break;
		case Inventory.InventoryType.Craft:
			currentImage.sprite = inventory.craftTileSelected;
			break;
		case Inventory.InventoryType.Shop:
			currentImage.sprite = inventory.shopTileSelected;
			break;
		}
	}
	
	public void ShowDeselected() {
		switch (inventory.inventoryType) {
		case Inventory.InventoryType.Inventory:
			currentImage.sprite = inventory.emptyTile;
			break;
		case Inventory.InventoryType.Craft:
			currentImage.sprite = inventory.craftTile;
			break;
		case Inventory.InventoryType.Shop:
			// A sell slot in Shop mode keeps its current sprite when deselected.
			if (sellSlot) {
				return;
			}
			currentImage.sprite = inventory.shopTile;
			break;
		}
	}
    
	public void CancelDragItem() {
		// Takes the item image to be the first child of this slot's object, and makes it visible
		// again when the drag is cancelled.
		Image itemImage = inventory.slotsObjects[slotId].transform.GetChild(0).GetComponent<Image>();
		itemImage.enabled = true;
		inventory.nowDragging = false;
	}
}
