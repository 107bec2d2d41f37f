/*
 * Opens the inventory view whenever this dimmable panel is enabled and closes it through the base
 * class's DoAction event. While the inventory is open, the lower widget panel is hidden, and it is
 * restored on close only if it was visible beforehand.
 */
using UnityEngine;

public class InventoryPanelController : DimmablePanel {
	
	[SerializeField]
	AudioClip openInventoryClip;
	[SerializeField]
	AudioClip closeInventoryClip;
	
	bool restoreLowerWidget = false;
	
	protected override void OnEnable() {
		// Subscribed before base.OnEnable runs, so the close handler is in place before the base
		// class does its own enable work.
		DoAction += HideInventoryPanel;
		
		base.OnEnable();
		ShowInventory();
	}
	
	protected override void OnDisable() {
		base.OnDisable();
		
		// Unity's overloaded comparison treats a destroyed object as null, so the unsubscribe is
		// skipped once the component has been destroyed.
		if (this != null) {
			DoAction -= HideInventoryPanel;
		}
	}
	
	void ShowInventory() {
		if (GameManager.instance.lowerWidgetPanel.gameObject.activeInHierarchy) {
			GameManager.instance.lowerWidgetPanel.gameObject.SetActive(false);
			restoreLowerWidget = true;
		}
		
		SoundManager.instance.PlaySingle(openInventoryClip);
		Inventory.Instance.ShowInventory(Inventory.InventoryType.Inventory, false);
	} 
	
	void HideInventoryPanel() {
		// While the pointer rests over a slot (the flag InventorySlot.SlotSelected sets), the
		// close request is ignored.
		if (InventorySlot.aboveInventory) {
			return;
		}
		
		SoundManager.instance.PlaySingle(closeInventoryClip);
		
		if (restoreLowerWidget) {
			GameManager.instance.lowerWidgetPanel.gameObject.SetActive(true);
			restoreLowerWidget = false;
		}
		
		if (Inventory.Instance != null) {
			Inventory.Instance.HideInventory(false);
		}
		
		StartCoroutine(UndimPanel(dimTime));
	}
}
