/*
 * A serializable record of one inventory item: its localization keys, prices, craft code, sounds,
 * colour and sprites. Every overloaded constructor chains into the twelve-argument one, filling in
 * what it lacks with string.Empty, Vector3.zero or a buy price of 0. That full constructor loads
 * the sound clips and icon sprites from Resources by name, and the parameterless constructor only
 * marks the item with id -1.
 */
using UnityEngine;
using SmartLocalization;

[System.Serializable]
public class Item{
	
	public enum ItemType{
		Consumable,
		Pot,
		Flower,
		Junk}
	;
	
	public string itemName;
	public int itemId;
	public string itemDesc;
	public string itemComment;
	public string potPseudolatin;
	
	/// <summary>
	/// Hue, saturation and brightness as x, y and z. ItemData averages these values to colour the
	/// potions.
	/// </summary>
	public Vector3 colorHSB;
	
	public Sprite itemIcon;
	public Sprite itemIconMask;
	
	public Sprite potInside;
	public Sprite potInsideMask;
	public Sprite potFront;
	public Sprite potFrontMask;
	
	public AudioClip takeSound;
	public AudioClip putSound;
	public AudioClip craftSound;
	
	public GameObject itemObject;
	public GameObject insideObject;
	public GameObject frontObject;
	
	public int itemSellPrice;
	public int itemBuyPrice;
	
	public bool container;
	public bool consumable;
	
	public ItemType itemType;
	
	/// <summary>
	/// One-character codes name ingredients. Longer codes list the codes of the ingredients they
	/// are made from, optionally with "_", and ItemData reads them that way in GetColorsFromRecipe.
	/// </summary>
	public string craftId;
	/// <summary>
	/// Not set by any constructor in this class. ItemData.ShufflePotInside loads the potInside
	/// sprite from Resources using this name.
	/// </summary>
	public string inside;
	
	/// <summary>
	/// This overload passes string.Empty as the craft code.
	/// </summary>
	public Item(int id, string name, string desc, string comment, int sellPrice, int buyPrice, string takeS, string putS, string craftS, ItemType type) : 
			this(id, name, desc, comment, Vector3.zero, sellPrice, buyPrice, takeS, putS, craftS, type, string.Empty){
	}
	
	public Item(int id, string name, string desc, string comment, int sellPrice, string takeS, string putS, string craftS, ItemType type) : 
			this(id, name, desc, comment, Vector3.zero, sellPrice, 0, takeS, putS, craftS, type, string.Empty){
	}
	
	public Item(int id, string name, string desc, int sellPrice, string takeS, string putS, string craftS, ItemType type, string craftId) : 
			this(id, name, desc, string.Empty, Vector3.zero, sellPrice, 0, takeS, putS, craftS, type, craftId){
	}
	
	public Item(int id, string name, string desc, Vector3 colorHSB, int sellPrice, string takeS, string putS, ItemType type, string craftId) : 
			this(id, name, desc, string.Empty, colorHSB, sellPrice, 0, takeS, putS, string.Empty, type, craftId){
	}
	
	public Item(int id, string name, string desc, string comment, int sellPrice, string takeS, string putS, string craftS, ItemType type, string craftId) : 
			this(id, name, desc, comment, Vector3.zero, sellPrice, 0, takeS, putS, craftS, type, craftId){
	}
	
	public Item(int id, string name, string desc, string comment, int sellPrice, string takeS, string putS, ItemType type, string craftId) : 
			this(id, name, desc, comment, Vector3.zero, sellPrice, 0, takeS, putS, string.Empty, type, craftId){
	}
	
	public Item(int id, string name, string desc, string comment, int sellPrice, int buyPrice,
		string takeS, string putS, ItemType type, string craftId) : 
			this(id, name, desc, comment, Vector3.zero, sellPrice, buyPrice, takeS, putS, string.Empty, type, craftId){
	}
	
	public Item(int id, string name, string desc, string comment, Vector3 colorHSB,
		int sellPrice, int buyPrice, string takeS, string putS, string craftS, ItemType type, string craftId){
		
		itemName = name;
		itemId = id;
		itemDesc = desc;
		itemComment = comment;
		
		this.colorHSB = colorHSB;
		
		itemSellPrice = sellPrice;
		itemBuyPrice = buyPrice;
		
		// Every item starts as a non-container and as consumable; only the "S" craft code below
		// clears consumable.
		container = false;
		consumable = true;
		
		potPseudolatin = string.Empty;
		
		// Only ids 52 and 53 receive a pseudolatin name; InventorySlot shows it in the hint
		// outside Shop mode.
		if (id == 52 || id == 53) {
			potPseudolatin = LanguageManagerOld.GetPseudolatin();
		}
		
		// A null or empty sound name leaves the clip null. Otherwise the name is appended to the
		// folder, so "take_apple" loads "Audio/Sfx/Inventory/take_apple".
		if (takeS != null && takeS.Length > 0) {
			takeSound = Resources.Load<AudioClip>("Audio/Sfx/Inventory/" + takeS);
		}
		if (putS != null && putS.Length > 0) {
			putSound = Resources.Load<AudioClip>("Audio/Sfx/Inventory/" + putS);
		}
		if (craftS != null && craftS.Length > 0) {
			craftSound = Resources.Load<AudioClip>("Audio/Sfx/Inventory/" + craftS);
		}
		
		this.craftId = craftId;
		
		itemType = type;
		
		// The icon and its mask come from "Inventory/<name>" and "Inventory/<name>_mask". For
		// example, "apple" loads "Inventory/apple" and "Inventory/apple_mask".
		itemIcon = Resources.Load<Sprite>("Inventory/" + name);
		itemIconMask = Resources.Load<Sprite>("Inventory/" + name + "_mask");
		
		if (craftId == "S") {
			consumable = false;
		}
	}
	
	public Item(){
		// An id of -1 matches none of the ids 0–59 that ItemData registers; every other field
		// keeps its default value.
		itemId = -1;
	}
}
