/*
 * Builds the fixed catalog of items in Awake. Items get ids 0 to 59 in the order they are added,
 * so each item's list index equals its id. Each craft code longer than one character is then
 * passed through CraftController.SortString. For a new game, PrepareNewGameItemData permutes
 * flower craft codes, pot insides and pot colours within fixed index ranges, then derives the
 * colours of potions 27–40 from the colours of their recipe ingredients. Lookups scan the list
 * linearly, match exactly and return the first hit, or null or -1 when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemData : MonoBehaviour {
	
	/// <summary>
	/// Index equals itemId after Awake. The shuffle methods rely on this by using item ids as list
	/// indices.
	/// </summary>
	public List<Item> items = new List<Item>();
	
	void Awake() {
		AddAllItems();
	}
	
	void AddAllItems() {
		// Single-letter codes such as "A" (apple) are the ones that combined codes like "AEFM"
		// (item 22) are built from.
		items.Add(new Item(0, "sponge", "Herbalist.Item.Sponge", string.Empty, 40, 50, "take_sponge", "put_sponge", Item.ItemType.Junk, "S"));
		items.Add(new Item(1, "apple", "Herbalist.Item.Apple", string.Empty, 4, 8, "take_apple", "put_apple", Item.ItemType.Junk, "A"));
		
		//VillageYard
		items.Add(new Item(2, "milk", "Herbalist.Item.Milk", Vector3.zero, 2, "take_jug", "put_jug", Item.ItemType.Junk, "M"));
		items.Add(new Item(3, "egg", "Herbalist.Item.Eggs", Vector3.zero, 2, "take_object", "put_eggs", Item.ItemType.Junk, "E"));
		items.Add(new Item(4, "flour", "Herbalist.Item.Flour", Vector3.zero, 2, "take_bowl", "put_bowl", Item.ItemType.Junk, "F"));
		
		//Healing garden
		items.Add(new Item(5, "cblue1", "Herbalist.Item.VoronGlaz", new Vector3(0f, 1f, 0f), 1, "take_herb", "put_herb", Item.ItemType.Flower, "1"));
		items.Add(new Item(6, "cblack1", "Herbalist.Item.Henbane", new Vector3(0f, 0f, -0.5f), 1, "take_herb", "put_herb", Item.ItemType.Flower, "2"));
		items.Add(new Item(7, "cred1", "Herbalist.Item.VolLyko", new Vector3(120f, 1f, 0f), 1, "take_herb", "put_herb", Item.ItemType.Flower, "3"));
		items.Add(new Item(8, "cyellow1", "Herbalist.Item.Tansy", new Vector3(180f, 1f, 0.7f), 1, "take_herb", "put_herb", Item.ItemType.Flower, "4"));
		items.Add(new Item(9, "cpink1", "Herbalist.Item.Clover", new Vector3(80f, 1f, 0.4f), 1, "take_herb", "put_herb", Item.ItemType.Flower, "5"));
		items.Add(new Item(10, "cwhite1", "Herbalist.Item.Daisy", new Vector3(0f, 0f, 0.8f), 1, "take_herb", "put_herb", Item.ItemType.Flower, "6"));
		items.Add(new Item(11, "cviolet1", "Herbalist.Item.Saffron", new Vector3(50f, 1f, 0f), 1, "take_herb", "put_herb", Item.ItemType.Flower, "7"));
		items.Add(new Item(12, "corange1", "Herbalist.Item.Globeflower", new Vector3(155f, 1f, 0.4f), 1, "take_herb", "put_herb", Item.ItemType.Flower, "8"));
		
		//Kitchen
		items.Add(new Pot(13, string.Empty, "Herbalist.Item.Bottle", 3, 5, "take_bottle", "put_bottle", "wash_bottle", "_"));
		items.Add(new Item(14, "pan_dirty", "Herbalist.Item.PanDirty", Vector3.zero, 1, "take_pan", "put_pan", Item.ItemType.Junk, "Z"));
		items.Add(new Item(15, "pan", "Herbalist.Item.Pan", "Herbalist.ItemComment.HardToClear", 5, "take_pan", "put_pan", "wash_bottle", Item.ItemType.Junk, "-"));
		items.Add(new Item(16, "kompot", "Herbalist.Item.Cider", "Herbalist.ItemComment.GreatForWinter", 10, "take_bottle", "put_bottle", "make_compote", Item.ItemType.Junk, "A_"));
		items.Add(new Item(17, "kvas", "Herbalist.Item.Kvass", "Herbalist.ItemComment.GreatForSummer", 15, "take_bottle", "put_bottle", "make_kvas", Item.ItemType.Junk, "AF_"));
		items.Add(new Item(18, "omlet0", "Herbalist.Item.BeatenEggs", "Herbalist.ItemComment.HopeItWorks", 1, "take_bowl", "put_bowl", "stir_egg", Item.ItemType.Junk, "EM"));
		items.Add(new Item(19, "dough1", "Herbalist.Item.MilkAndBeatenEggs", "Herbalist.ItemComment.HopeItWorks", 1, "take_bowl", "put_bowl", "break_egg", Item.ItemType.Junk, "EF"));
		items.Add(new Item(20, "blin0", "Herbalist.Item.Batter", "Herbalist.ItemComment.HopeItWorks", 1, "take_bowl", "put_bowl", "stir_egg", Item.ItemType.Junk, "FM"));
		items.Add(new Item(21, "dough", "Herbalist.Item.Pasty", "Herbalist.ItemComment.BatterIsReady", 1, "take_dough", "put_dough", "make_dough", Item.ItemType.Junk, "EFM"));
		items.Add(new Item(22, "piroz", "Herbalist.Item.Pasties", "Herbalist.ItemComment.GoodForLunch", 22, "take_object", "put_pirozhki", "bake_pirozhki", Item.ItemType.Junk, "AEFM"));
		items.Add(new Item(23, "yay", "Herbalist.Item.FriedEggs", "Herbalist.ItemComment.GoodSnack", 5, "take_plate_wooden", "put_plate_wooden", "make_eggs", Item.ItemType.Junk, "-E"));
		items.Add(new Item(24, "omlet", "Herbalist.Item.Omelet", "Herbalist.ItemComment.GoodForBreakfast", 12, "take_plate_wooden", "put_plate_wooden", "make_omelette", Item.ItemType.Junk, "-EM"));
		items.Add(new Item(25, "olad", "Herbalist.Item.ThickPancakes", "Herbalist.ItemComment.GoodForEvening", 15, "take_plate_ceramic", "put_plate_ceramic", "make_pancakes", Item.ItemType.Junk, "-EFM"));
		items.Add(new Item(26, "blin", "Herbalist.Item.Pancakes", "Herbalist.ItemComment.GoodForLunch", 11, "take_plate_ceramic", "put_plate_ceramic", "make_blini", Item.ItemType.Junk, "-FM"));
	
		//Laboratory
		items.Add(new Pot(27, "p-tier-1-1", "Herbalist.Item.HealPotion", 2, "take_bottle", "put_bottle", "wash_bottle", "_1"));
		items.Add(new Pot(28, "p-tier-1-1", "Herbalist.Item.ManaPotion", 2, "take_bottle", "put_bottle", "wash_bottle", "_2"));
		items.Add(new Pot(29, "p-tier-1-1", "Herbalist.Item.EnergyPotion", 2, "take_bottle", "put_bottle", "wash_bottle", "_3"));
		items.Add(new Pot(30, "p-tier-1-1", "Herbalist.Item.SpeedPotion", 2, "take_bottle", "put_bottle", "wash_bottle", "_4"));
		items.Add(new Pot(31, "p-tier-2-1", "Herbalist.Item.SightPotion", 4, "take_bottle", "put_bottle", "wash_bottle", "_12"));
		items.Add(new Pot(32, "p-tier-2-1", "Herbalist.Item.StoneskinPotion", 4, "take_bottle", "put_bottle", "wash_bottle", "_23"));
		items.Add(new Pot(33, "p-tier-2-1", "Herbalist.Item.AgilityPotion", 4, "take_bottle", "put_bottle", "wash_bottle", "_24"));
		items.Add(new Pot(34, "p-tier-2-1", "Herbalist.Item.StrengthPotion", 4, "take_bottle", "put_bottle", "wash_bottle", "_13"));
		items.Add(new Pot(35, "p-tier-2-1", "Herbalist.Item.StaminaPotion", 4, "take_bottle", "put_bottle", "wash_bottle", "_14"));
		items.Add(new Pot(36, "p-tier-2-1", "Herbalist.Item.KnowledgePotion", 4, "take_bottle", "put_bottle", "wash_bottle", "_34"));
		items.Add(new Pot(37, "p-tier-3-1", "Herbalist.Item.BlessingPotion", 8, "take_bottle", "put_bottle", "wash_bottle", "_134"));
		items.Add(new Pot(38, "p-tier-3-1", "Herbalist.Item.CursePotion", 8, "take_bottle", "put_bottle", "wash_bottle", "_123"));
		items.Add(new Pot(39, "p-tier-3-1", "Herbalist.Item.DefencePotion", 8, "take_bottle", "put_bottle", "wash_bottle", "_124"));
		items.Add(new Pot(40, "p-tier-3-1", "Herbalist.Item.AttackPotion", 8, "take_bottle", "put_bottle", "wash_bottle", "_234"));
		
		//bottom shelf
		items.Add(new Pot(41, "p-tier-4-1-1", "Herbalist.Item.Poison", new Vector3(0f, 0f, 0f), 16, "take_bottle", "put_bottle", "wash_bottle", "_1234"));
		items.Add(new Pot(42, "p-tier-4-1-2", "Herbalist.Item.Antidote", new Vector3(30f, 0.5f, 0f), 16, "take_bottle", "put_bottle", "wash_bottle", "_1134"));
		items.Add(new Pot(43, "p-tier-4-1-3", "Herbalist.Item.Ambrosia", new Vector3(60f, 0.5f, 0f), 16, "take_bottle", "put_bottle", "wash_bottle", "_1124"));
		items.Add(new Pot(44, "p-tier-4-1-4", "Herbalist.Item.LifeWater", new Vector3(90f, 0.5f, 0f), 16, "take_bottle", "put_bottle", "wash_bottle", "_1123"));
		items.Add(new Pot(45, "p-tier-4-1-6", "Herbalist.Item.DeathWater", new Vector3(120f, 0.5f, 0f), 16, "take_bottle", "put_bottle", "wash_bottle", "_2234"));
		items.Add(new Pot(46, "p-tier-4-1-8", "Herbalist.Item.FlightPotion", new Vector3(150f, 0.5f, 0f), 16, "take_bottle", "put_bottle", "wash_bottle", "_1223"));
		items.Add(new Pot(47, "p-tier-4-1-9", "Herbalist.Item.MalicePotion", new Vector3(180f, 0.5f, 0f), 16, "take_bottle", "put_bottle", "wash_bottle", "_1224"));
		items.Add(new Pot(48, "p-tier-4-1-1", "Herbalist.Item.UnderwaterBreathPotion", new Vector3(210f, 0.5f, 0f), 16, "take_bottle", "put_bottle", "wash_bottle", "_2334"));
		items.Add(new Pot(49, "p-tier-4-1-9", "Herbalist.Item.AbsoluteHealingPotion", new Vector3(240f, 0.5f, 0f), 16, "take_bottle", "put_bottle", "wash_bottle", "_1334"));
		items.Add(new Pot(50, "p-tier-4-1-5", "Herbalist.Item.InvisibilityPotion", new Vector3(270f, 0.5f, 0f), 16, "take_bottle", "put_bottle", "wash_bottle", "_1233"));
		items.Add(new Pot(51, "p-tier-4-1-7", "Herbalist.Item.HypnoticPotion", new Vector3(300f, 0.5f, 0f), 16, "take_bottle", "put_bottle", "wash_bottle", "_2344"));
		// Items 52 and 53 are plain Items rather than Pots, and the Item constructor gives them a
		// pseudolatin name because of their ids.
		items.Add(new Item(52, "nekopot", "Herbalist.Item.NekomorphPotion", 16, "take_bottle", "put_bottle", "wash_bottle", Item.ItemType.Junk, "_1344"));
		items.Add(new Item(53, "tentakl128", "Herbalist.Item.TentaclePotion", 16, "take_bottle", "put_bottle", "wash_bottle", Item.ItemType.Junk, "_1244"));
		items.Add(new Pot(54, "dirty12", "Herbalist.Item.WhatThe", new Vector3(340f, 1f, -0.35f), 1, "take_bottle", "put_bottle", "wash_bottle", "X"));
		items.Add(new Item(55, "pump1", "Herbalist.Item.Pumpkin", 1, "take_object", "put_apple", "wash_bottle", Item.ItemType.Junk, "P"));
		items.Add(new Item(56, "pump2", "Herbalist.Item.CarvedPumpkin", 8, "take_object", "put_apple", "make_dough", Item.ItemType.Junk, "PK"));
		items.Add(new Item(57, "pump3", "Herbalist.Item.JackOLantern", 16, "take_object", "put_apple", "dry_clay_dish", Item.ItemType.Junk, "PKW"));
		items.Add(new Item(58, "knife", "Herbalist.Item.Knife", Vector3.zero, 5, "take_clay_dish", "put_eggs", Item.ItemType.Junk, "K"));
		items.Add(new Item(59, "candle", "Herbalist.Item.Candle", Vector3.zero, 5, "take_object", "put_apple", Item.ItemType.Junk, "W"));

		// Single-character codes are left as they are. Only longer codes go through SortString,
		// and this happens before any shuffle.
		for (int i = 0; i < items.Count; i++) {
			if (items[i].craftId.Length > 1) {
				items[i].craftId = CraftController.SortString(items[i].craftId);
			}
		}
	}
	
	//change items combine formulas
	public void PrepareNewGameItemData() {
		// Order matters here. Flower codes are permuted first, so GenerateColors finds each potion
		// ingredient by its new code. If code "1" moves to item 9 (hue 80), potion "_1" is
		// coloured from item 9 instead of item 5.
		ShuffleCraftId(5, 12);
		ShufflePotInside(41, 49);
		ShufflePotColors(41, 51);
		GenerateColors();
	}
	
	/// <summary>
	/// Copies the codes in the inclusive index range into a pool, then gives each index a random
	/// code that is still left in the pool. The result is a permutation: no code is lost or
	/// duplicated. Both bounds must be valid list indices.
	/// </summary>
	public void ShuffleCraftId(int startId, int endId) {
		List<string> ids = new List<string>();
		
		//add to list
		for (int i = startId; i <= endId; i++) {
			ids.Add(items[i].craftId);
		}
		
		//get random id and set it
		for (int i = startId; i <= endId; i++) {
			// Unity's integer Random.Range excludes its upper bound, so the index is always inside
			// the shrinking pool.
			int index = Random.Range(0, ids.Count);
			items[i].craftId = ids[index];
			ids.RemoveAt(index);
		}
	}
	
	//change potions insides
	public void ShufflePotInside(int startId, int endId) {
		List<string> insidesList = new List<string>();
		
		//add to list
		for (int i = startId; i <= endId; i++) {
			insidesList.Add(items[i].inside);
		}
		
		//get random id and set it
		for (int i = startId; i <= endId; i++) {
			int index = Random.Range(0, insidesList.Count);
			items[i].inside = insidesList[index];
			insidesList.RemoveAt(index);
			// The sprite is reloaded after the new name is assigned, so potInside always matches
			// inside.
			items[i].potInside = Resources.Load<Sprite>("Inventory/" + items[i].inside);
		}
	}
	
	//change potions hsb colors
	public void ShufflePotColors(int startId, int endId) {
		List<Vector3> colorsList = new List<Vector3>();
		
		//add to list
		for (int i = startId; i <= endId; i++) {
			colorsList.Add(items[i].colorHSB);
		}
		
		//get random id and set it
		for (int i = startId; i <= endId; i++) {
			int index = Random.Range(0, colorsList.Count);
			items[i].colorHSB = colorsList[index];
			colorsList.RemoveAt(index);
		}
	}
	
	public void GenerateColors() {
		//potions 27-40
		for (int i = 27; i <= 40; i++) {
			Item item = GetItemById(i);
			Vector3[] itemColors = GetColorsFromRecipe(item);
			item.colorHSB = GenerateNewColor(itemColors); //set to item HSB
		}
	}
	
	//hue = saturation-weighted average, saturation and brightness = average
	private Vector3 GenerateNewColor(Vector3[] inputColors) {
		float n = 0;
		float s = 0;
		
		Vector3 result = Vector3.zero;
		for (int i = 0; i < inputColors.Length; i++) {	//get sum of all colors
			Vector3 curItemColor = inputColors[i];
			
			// A colour of exactly (0,0,0) is skipped entirely and does not count in n, so it does
			// not dilute the averages. (0,0,-0.5) still counts: it adds nothing to hue but adds to
			// the brightness average. For example, (0,1,0) and (0,0,-0.5) give hue 0, saturation
			// 0.5 and brightness -0.25.
			if (curItemColor != Vector3.zero) {
				// Hue is weighted by saturation. Inputs (0,1,0) and (120,1,0) give (0·1 + 120·1) /
				// 2 = 60.
				result.x = result.x + curItemColor.x * curItemColor.y;
				result.y = result.y + curItemColor.y;
				result.z = result.z + curItemColor.z;
				n++;
				s += curItemColor.y;
			}
		}
		
		// If every counted colour has zero saturation, the hue stays 0. If no colour is counted at
		// all, the whole result stays zero.
		if (s > 0.0f) {
			result.x = result.x / s;
		}
		
		if (n > 0.0f) {
			result.y = result.y / n;
			result.z = result.z / n;
		}
		
		return result;
	}
	
	//getItemsColors
	Vector3[] GetColorsFromRecipe(Item item) {
		// Strips "_" and treats each remaining character as a craft code. Every character must
		// match some item, because the lookup result is used without a null check. A repeated code
		// such as "1" in "_1134" is counted twice and so weighs double in the blend.
		string sourceString = item.craftId.Replace("_", string.Empty);
		Vector3[] result = new Vector3[sourceString.Length];
		
		for (int i = 0; i < sourceString.Length; i++) {
			result[i] = GetItemByCraftId(sourceString[i].ToString()).colorHSB;
		}
		
		return result;
	}
	
	//methods
	public Item GetItemByName(string name) {
		for (int i = 0; i < items.Count; i++) {
			if (items[i].itemName == name) {
				return items[i];
			}
		}

		return null;
	}
	
	/// <summary>
	/// Same first-match rule as GetItemByName, but returns the list position.
	/// </summary>
	public int GetItemIndexByName(string name) {
		for (int i = 0; i < items.Count; i++) {
			if (items[i].itemName == name) {
				return i;
			}
		}
			
		return -1;
	}

	/// <summary>
	/// Returns null for ids outside 0–59, such as the -1 of an empty Item.
	/// </summary>
	public Item GetItemById(int id) {
		for (int i = 0; i < items.Count; i++) {
			if (items[i].itemId == id) {
				return items[i];
			}
		}

		return null;
	}
	
	/// <summary>
	/// The comparison is exact and case-sensitive. Because longer codes were stored after
	/// SortString, a lookup must pass the code in that same form to match.
	/// </summary>
	public Item GetItemByCraftId(string id) {
		for (int i = 0; i < items.Count; i++) {
			if (string.Equals(items[i].craftId, id)) {
				return items[i];
			}
		}

		return null;
	}
	
	/// <summary>
	/// Returns -1 when no item has this id; after Awake, a found index equals the id.
	/// </summary>
	public int GetItemIndexById(int id) {
		for (int i = 0; i < items.Count; i++) {
			if (items[i].itemId == id) {
				return i;
			}
		}
			
		return -1;
	}
	
	/// <summary>
	/// Returns null both when the id is unknown and when the item's name itself is null; an empty
	/// name such as item 13's comes back as string.Empty.
	/// </summary>
	public string GetItemNameById(int id) {
		for (int i = 0; i < items.Count; i++) {
			if (items[i].itemId == id) {
				return items[i].itemName;
			}
		}
		
		return null;
	}
}
