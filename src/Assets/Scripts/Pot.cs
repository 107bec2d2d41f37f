/*
 * Serializable Item subtype for a pot holding some content. The three shorter constructors chain
 * to the full one, defaulting colorHSB to zero and the buy price to 0. The full constructor sets
 * the item fields, loads optional sounds and loads the icon, interior and front sprites with their
 * masks from Resources.
 */
using UnityEngine;
using System;

[Serializable]
public class Pot : Item {	
	public Pot(int id, string inside, string desc, int sellPrice, string takeS, string putS, string craftS, string craftId) : this(id, inside, desc, Vector3.zero, sellPrice, 0, takeS, putS, craftS, craftId) {	}
	public Pot(int id, string inside, string desc, Vector3 colorHSB, int sellPrice, string takeS, string putS, string craftS, string craftId) : this(id, inside, desc, colorHSB, sellPrice, 0, takeS, putS, craftS, craftId) { }

	public Pot(int id, string inside, string desc, int sellPrice, int buyPrice, string takeS, string putS, string craftS, string craftId) : this(id, inside, desc, Vector3.zero, sellPrice, buyPrice, takeS, putS, craftS, craftId) {	}

	public Pot(int id, string inside, string desc, Vector3 colorHSB, int sellPrice, int buyPrice, string takeS, string putS, string craftS, string craftId) {
		this.itemName = "pot";
		this.itemId = id;
		this.itemDesc = desc;
		this.colorHSB = colorHSB;
		this.itemSellPrice = sellPrice;
		this.itemBuyPrice = buyPrice;
		this.container = true;
		this.itemType = ItemType.Pot;
		this.inside = inside;
		this.craftId = craftId;
		// Ids 54 and 13 get no pseudo-Latin name, so the new-item panel hides that line for them.
		if (id != 54 && id != 13) {
			this.potPseudolatin = LanguageManagerOld.GetPseudolatin();
		}

		// A null or empty sound name leaves that sound unset.
		if (takeS != null && takeS.Length > 0) {
			this.takeSound = Resources.Load<AudioClip>("Audio/Sfx/Inventory/"+takeS);
		}

		if (putS != null && putS.Length > 0) {
			this.putSound =  Resources.Load<AudioClip>("Audio/Sfx/Inventory/"+putS);
		}

		if (craftS != null && craftS.Length > 0) {
			this.craftSound = Resources.Load<AudioClip>("Audio/Sfx/Inventory/"+craftS);
		}

		this.itemIcon = Resources.Load<Sprite>("Inventory/p-tier-2-2");
		this.itemIconMask = Resources.Load<Sprite>("Inventory/p-tier-2-2_mask");
		// The interior paths come from inside: an inside of "x" loads "Inventory/x" and
		// "Inventory/x_mask".
		this.potInside = Resources.Load<Sprite>("Inventory/" + inside);
		this.potInsideMask = Resources.Load<Sprite>("Inventory/" + inside + "_mask");
		// Id 54 uses the dirty front sprite instead of the standard pot front.
		if (id != 54) {
			this.potFront = Resources.Load<Sprite>("Inventory/p-tier-2-0");
			this.potFrontMask = Resources.Load<Sprite>("Inventory/p-tier-2-0_mask");
		}
		else {
			this.potFront = Resources.Load<Sprite>("Inventory/dirty0");
			this.potFrontMask = Resources.Load<Sprite>("Inventory/dirty0_mask");
		}
	}

	public Pot() {
		// Leaves every field at its default except an id of -1.
		this.itemId = -1;
	}
}
