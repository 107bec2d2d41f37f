/*
 * Tracks a barn screen's five collectible slots and the ingredient objects spawned under a holder
 * transform, and lets another component save and restore both. GetActiveAmbarItems and
 * SetActiveAmbarItems move slot state to and from a five-entry bool array. GetSpawnedAmbarItems
 * and SetSpawnedAmbarItems turn the holder's children into type-and-position records and rebuild
 * them by instantiating the matching prefab. ResetItems clears the holder, resets every slot and
 * clears five daily flags in GameData.
 */
using UnityEngine;

public class AmbarScreenController : ScreenController {
	public GameObject flour;
	public GameObject eggs;
	public GameObject milk;
	public GameObject candle;
	public Transform ambarItemsHolder;

	[SerializeField] AmbarItem ambarItem1;
	[SerializeField] AmbarItem ambarItem2;
	[SerializeField] AmbarItem ambarItem3;
	[SerializeField] AmbarItem ambarItem4;
	[SerializeField] AmbarItem ambarItem5;

	protected override void OnEnable() {
		base.OnEnable ();
	}

	public void ResetItems() {
		if (ambarItemsHolder.gameObject != null) {
			foreach (Transform child in ambarItemsHolder) {
				// Destroy is deferred to the end of the frame, so the children are still counted
				// if GetSpawnedAmbarItems runs later in the same frame.
				Destroy(child.gameObject);
			}
		}

		ambarItem1.ResetItem();
		ambarItem2.ResetItem();
		ambarItem3.ResetItem();
		ambarItem4.ResetItem();
		ambarItem5.ResetItem();

		foreach (string flag in new[] { "ambar_F_today", "ambar_E_today", "ambar_M_today", "ambar_Z_today", "ambar_none_today" }) {
			GameData.ResetFlag(flag);
		}
	}

	public void GetActiveAmbarItems(ref bool[] items) {
		// A new array replaces the caller's reference; index 0 to 4 maps to ambarItem1 to
		// ambarItem5, and true means the slot has not been collected yet.
		items = new bool[5];
		items [0] = !ambarItem1.ItemCollected;
		items [1] = !ambarItem2.ItemCollected;
		items [2] = !ambarItem3.ItemCollected;
		items [3] = !ambarItem4.ItemCollected;
		items [4] = !ambarItem5.ItemCollected;
	}

	public void SetActiveAmbarItems(ref bool[] items) {
		// The array needs at least five entries; each element is passed by reference, so SetItem
		// can write back into the caller's array.
		ambarItem1.SetItem(ref items[0]);
		ambarItem2.SetItem(ref items[1]);
		ambarItem3.SetItem(ref items[2]);
		ambarItem4.SetItem(ref items[3]);
		ambarItem5.SetItem(ref items[4]);
	}

	public void GetSpawnedAmbarItems(ref SpawnedItem[] spawnedItems) {
		if (ambarItemsHolder.gameObject == null) {
			return;
		}
		// Children whose names contain none of the four keys keep the default type. Matching stops
		// at the first hit in the order Milk, Egg, Flour, Candle, so a name such as
		// "EggsBasket(Clone)" becomes "eggs".
		spawnedItems = new SpawnedItem[ambarItemsHolder.childCount];
		for (int i = 0; i < ambarItemsHolder.childCount; i++) {
			spawnedItems[i] = new SpawnedItem();
			Transform spawnedItemTransform = ambarItemsHolder.GetChild(i);
			if (spawnedItemTransform.gameObject.name.Contains("Milk")) {
				spawnedItems[i].type = "milk";
			}
			else if (spawnedItemTransform.gameObject.name.Contains("Egg")) {
				spawnedItems[i].type = "eggs";
			}
			else if (spawnedItemTransform.gameObject.name.Contains("Flour")) {
				spawnedItems[i].type = "flour";
			}
			else if (spawnedItemTransform.gameObject.name.Contains("Candle")) {
				spawnedItems[i].type = "candle";
			}
			spawnedItems[i].V3 = spawnedItemTransform.position;
		}
	}

	public void SetSpawnedAmbarItems(ref SpawnedItem[] spawnedItems) {
		if (ambarItemsHolder.gameObject == null) {
			return;
		}
		for (int i = 0; i < spawnedItems.Length; i++) {
			GameObject go = null;
			// Types are matched by lowercase substring; a record whose type matches no prefab
			// leaves go null and is skipped.
			if (spawnedItems[i].type.Contains("milk")) {
				go = Instantiate(milk, spawnedItems[i].V3, Quaternion.identity) as GameObject;
			}
			else if (spawnedItems[i].type.Contains("eggs")) {
				go = Instantiate(eggs, spawnedItems[i].V3, Quaternion.identity) as GameObject;
			}
			else if (spawnedItems[i].type.Contains("flour")) {
				go = Instantiate(flour, spawnedItems[i].V3, Quaternion.identity) as GameObject;
			}
			else if (spawnedItems[i].type.Contains("candle")) {
				go = Instantiate(candle, spawnedItems[i].V3, Quaternion.identity) as GameObject;
			}
			if (go != null) {
				// Parenting to the holder lets GetSpawnedAmbarItems and ResetItems find the object
				// later.
				go.transform.SetParent(ambarItemsHolder);
			}
		}
	}
}
