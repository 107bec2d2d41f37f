/*
 * On enable, plays the screen's music if it has a SoundController with a clip, shows the chosen
 * inventory type and spawns the forest, each when its flag is set. OnDisable hides and clears them
 * again, skipping either manager when its instance is null.
 */
using UnityEngine;

// A game screen: does its setup when it opens and undoes it when it is hidden
public class ScreenController : MonoBehaviour {

	public bool showInventory;
	public Inventory.InventoryType inventoryType;
	public bool spawnForest;

	protected virtual void OnEnable() {
		SoundController soundController = GetComponent<SoundController>();
		if (soundController != null && soundController.musicClip != null) {
			SoundManager.instance.PlayMusic(soundController.musicClip);
		}

		if (showInventory) {
			Inventory.Instance.ShowInventory(inventoryType, false);
		}

		if (spawnForest) {
			GameManager.instance.forestScript.SpawnForest();
		}
	}

	protected virtual void OnDisable() {
		if (showInventory && Inventory.Instance != null) {
			Inventory.Instance.HideInventory(false);
		}

		if (spawnForest && GameManager.instance != null) {
			GameManager.instance.forestScript.ClearForest();
		}
	}
}
