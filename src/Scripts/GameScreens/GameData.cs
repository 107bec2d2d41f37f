/*
 * Holds the whole game state in static fields and moves it to and from a binary save file in the
 * persistent data path. On save, helper methods first copy live scene data (forest grid,
 * inventory, ambar items) into static snapshot fields, then every field is copied into a SaveData
 * object and serialized. Loading runs the same path backwards, deserializing through a binder that
 * admits only known types and then pushing the snapshots back into the scene objects. Gameplay
 * methods change counters and flags, and most of them call UpdateEventFlags, which turns groups of
 * flags and counters into event flags. SetNewGameValues resets all progress for a new game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class GameData
{
    /// <summary>
    /// Snapshots filled only during save and load, carrying inventory contents between the scene's
    /// Inventory and SaveData.
    /// </summary>
    private static int[] inventoryItemsId;
    private static InventoryItemData[] inventoryItemData;
    public static int[] catPrices = { -10, -5, 5, 15, 25 };

    // Default values for new game
    private const int DEFAULT_DAY = 1;
    private const int DEFAULT_APPLE = 1;
    private const int DEFAULT_ENERGY = 100;
    private const int DEFAULT_MONEY = 5;

    // Default language code
    // language can be undefined before start value is read from save data
    private const string DEFAULT_LANGUAGE = "ru";

    /// <summary>
    /// Stays null until a save is loaded or the setter is called; readers should go through
    /// Language.
    /// </summary>
    private static string language;

    public static bool musicEnabled = true;
    public static bool soundEnabled = true;

    // Spawned items in forest scene
    // Used for spawn items after forest reloads
    public static SpawnedItem[] forestSpawnedItems = new SpawnedItem[300];
    /// <summary>
    /// Fixed-size slot arrays where a null entry is a free slot; unused tail slots are still saved
    /// as nulls.
    /// </summary>
    public static SpawnedItem[] forestGridPositions = new SpawnedItem[150];

    // Information flags
    private static Dictionary<string, bool> flags = new Dictionary<string, bool>();

    // result flags for reaching proper ending
    private static Dictionary<string, bool> eventFlags = new Dictionary<string, bool>();

    // custom tags for saved slot items count 
    private static Dictionary<int, int> slotItemCount = new Dictionary<int, int>();

    /// <summary>
    /// Recipe lists are kept sorted after every insert and hold each ingredient pair at most once.
    /// </summary>
    private static List<CraftRecipe> craftRecipes = new List<CraftRecipe>();

    // all failed recipes created
    private static List<CraftRecipe> badRecipes = new List<CraftRecipe>();

    // all uniq potions created
    // completing all new potions is requred for successfull game
    private static List<int> unicPotions = new List<int>();

    private static int failedPotions = 0;

    // current game day from 1
    private static int day = DEFAULT_DAY;
    // count of apples
    private static int apples = DEFAULT_APPLE;
    // count of energy
    private static int energy = DEFAULT_ENERGY;
    // count of money
    private static int money = DEFAULT_MONEY;
    // days of tiedness of cat
    private static int tiredOfCat = 0;

    /// <summary>
    /// Consecutive-day counters updated by SetNextDay; at most one of the two hunger counters is
    /// nonzero.
    /// </summary>
    public static int hungryDayInARow = 0;
    public static int notHungryDayInARow = 0;
    public static int catPlayed = 0;

    /// <summary>
    /// Returns the live list, so changes by callers alter the saved state directly.
    /// </summary>
    public static List<CraftRecipe> CraftRecipes {
        get {
            return craftRecipes;
        }
    }

    public static List<CraftRecipe> BadRecipes {
        get {
            return badRecipes;
        }
    }

    /// <summary>
    /// Counts distinct result ids from 27 to 53 found through successful crafts, so the maximum is
    /// 27.
    /// </summary>
    public static int UnicPotionsCount {
        get {
            return unicPotions.Count;
        }
    }

    public static int FailedPotions {
        get {
            return failedPotions;
        }
    }

    /// <summary>
    /// Falls back to the default when unset or empty, so setting an empty string also makes reads
    /// return the default.
    /// </summary>
    public static string Language {
        get {
            if (string.IsNullOrEmpty(language)){
                return DEFAULT_LANGUAGE;
            } else {
                return language;
            }
        }
        set {
            language = value;
        }
    }

    public static int Day {
        get { return day; }
    }

    /// <summary>
    /// Reads the count from the inventory on every access and caches it in apples, overwriting
    /// changes made by AddApple or RemoveApple.
    /// </summary>
    public static int Apples {
        get
        {
            apples = Inventory.Instance.AppleCount();
            return apples;
        }
    }

    /// <summary>
    /// Negative values are ignored without error; accepted values refresh the upper widget.
    /// </summary>
    public static int Energy {
        get { return energy; }
        set {
            if (value >= 0) {
                energy = value;
                GameManager.instance.UpdateUpperWidget();
            }          
        }
    }

    public static int Money {
        get { return money; }
        set {
            if (value >= 0) {
                money = value;
                GameManager.instance.UpdateUpperWidget();
            }        
        }
    }

    public static int TiredOfCat {
        get { return tiredOfCat; }
    }

    public static bool saveDataLoaded = false;

    /// <summary>
    /// Counts how many of the four unlock flags are true, giving a value from 0 to 4.
    /// </summary>
    public static int Rank {
        get {
            int rank = 0;
            if (GetFlag("event_1_unlocked")){
               rank++;
            }
            if (GetFlag("event_2_unlocked")){
                rank++;
            }
            if (GetFlag("event_3_unlocked")){
                rank++;
            }
            if (GetFlag("event_4_unlocked")){
                rank++;
            }
            return rank;
        }
    }

    /// <summary>
    /// Returns false when no file exists or deserialization yields null; after a successful load
    /// saveDataLoaded becomes true.
    /// </summary>
    public static bool LoadGameData() {
        
        if (File.Exists(Application.persistentDataPath + "/gamedata.dat")) {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = null;
            SaveData data = null;

            try {
                file = File.Open(Application.persistentDataPath + "/gamedata.dat", FileMode.Open);
                // A failed read, including the binder's SerializationException for a disallowed
                // type, propagates out after the finally block closes the file.
                data = (SaveData)bf.Deserialize(file);
            } finally {
                if (file != null){
                    file.Close();
                }
            }
            
            if (data == null) {
                return false;
            }

            // Set game variables from saved data
            language = data.language;
            musicEnabled = data.musicEnabled;
            soundEnabled = data.soundEnabled;
            // The deserialized collections are assigned by reference, so they become the live
            // state objects.
            flags = data.flags;
            eventFlags = data.eventFlags;
            slotItemCount = data.slotItemCount;
            craftRecipes = data.craftRecipes;
            badRecipes = data.badRecipes;
            unicPotions = data.unicPotions;
            failedPotions = data.failedPotions;
            day = data.day;
            // This value is replaced as soon as Apples is read, since that getter recounts from
            // the inventory.
            apples = data.apples;
            energy = data.energy;
            money = data.money;
            tiredOfCat = data.tiredOfCat;
            hungryDayInARow = data.hungryDayInARow;
            notHungryDayInARow = data.notHungryDayInARow;
            catPlayed = data.catPlayed;
            forestSpawnedItems = data.forestSpawnedItems;
            forestGridPositions = data.forestGridPositions;
            
            inventoryItemsId = data.inventoryItemsId;
            inventoryItemData = data.inventoryItemData;

            // The ambar controller receives its item flags and spawned items straight from the
            // save, without passing through static fields.
            SpawnedItem[] ambarSpawnedItems = data.ambarSpawnedItems;
            AmbarScreenController ambarContorller = GameManager.instance.ambarObject.GetComponent<AmbarScreenController>();
            ambarContorller.SetActiveAmbarItems(ref data.ambarItems);
            ambarContorller.SetSpawnedAmbarItems(ref ambarSpawnedItems);

            // These must run after the snapshot fields above are assigned, because they read
            // forestGridPositions, inventoryItemsId and inventoryItemData.
            SetForestGridPositions();
            SetInventoryItems();
            SetInventoryItemData();

            saveDataLoaded = true;

            return true;
        } else {
            return false;
        }
    }
    
    /// <summary>
    /// Captures live scene state first, then copies every static field into a new SaveData and
    /// overwrites the file.
    /// </summary>
    public static bool SaveGameData() {

        BinaryFormatter bf = new BinaryFormatter();
        SaveData data = new SaveData();
        // Starts as an empty array and is replaced through the ref parameter by the ambar
        // controller.
        SpawnedItem[] ambarSpawnedItems = new SpawnedItem[0];

        // Save only not empty items in ambar
        AmbarScreenController ambarContorller = GameManager.instance.ambarObject.GetComponent<AmbarScreenController>();
        ambarContorller.GetActiveAmbarItems(ref data.ambarItems);
        ambarContorller.GetSpawnedAmbarItems(ref ambarSpawnedItems);

        // Refreshes the snapshot fields from the scene so the save reflects current grid positions
        // and inventory.
        GetForestGridPositions();
        GetInventoryItemsId();
        GetInventoryItemData();

        data.language = language;
        data.musicEnabled = musicEnabled;
        data.soundEnabled = soundEnabled;
        data.flags = flags;
        data.eventFlags = eventFlags;
        data.slotItemCount = slotItemCount;
        data.craftRecipes = craftRecipes;
        data.badRecipes = badRecipes;
        data.unicPotions = unicPotions;
        data.failedPotions = failedPotions;
        data.day = day;
        data.apples = apples;
        data.energy = energy;
        data.money = money;
        data.tiredOfCat = tiredOfCat;
        data.hungryDayInARow = hungryDayInARow;
        data.notHungryDayInARow = notHungryDayInARow;
        data.catPlayed = catPlayed;
        data.ambarSpawnedItems = ambarSpawnedItems;
        data.forestSpawnedItems = forestSpawnedItems;
        data.forestGridPositions = forestGridPositions;

        data.inventoryItemsId = inventoryItemsId;
        data.inventoryItemData = inventoryItemData;

        FileStream file = null;

        try {
            // FileMode.Create truncates an existing save, so the previous file contents are
            // replaced, not appended to.
            file = File.Open(Application.persistentDataPath + "/gamedata.dat", FileMode.Create); // saving game data
            bf.Serialize(file, data);
        } finally {
            if (file != null){
                file.Close();
                // The flag is set whenever the file was opened, which also happens if Serialize
                // throws after opening.
                saveDataLoaded = true;
            }
        }

        // Failures come out as exceptions from Open or Serialize rather than as a false result.
        return true;
    }

    /// <summary>
    /// Removes only the file; in-memory state and saveDataLoaded stay as they are.
    /// </summary>
    public static void DeleteSaveData() {
        string filePath = Application.persistentDataPath + "/gamedata.dat";
        if (File.Exists(filePath)) {
            File.Delete(filePath);
        }
    }

    /// <summary>
    /// Fills the first null slot; when all 300 slots are taken the item is not recorded.
    /// </summary>
    public static void AddForestSpawnedItem(String itemType, Vector3 itemPos) {
        for (int i = 0; i < forestSpawnedItems.Length; i++) {
            if (forestSpawnedItems[i] == null) {
                forestSpawnedItems[i] = new SpawnedItem();
                forestSpawnedItems[i].type = itemType;
                forestSpawnedItems[i].V3 = itemPos;
                break;
            }
        }
    }

    public static void ResetForestSpawnedItems() {
        forestSpawnedItems = new SpawnedItem[300];
    }

    // Fill list with actual grid positions of forest
    private static void GetForestGridPositions() {
        // Positions are stored in order from index 0, so gridPositions must hold no more than 150
        // entries to fit.
        forestGridPositions = new SpawnedItem[150];
        for (int i = 0; i < GameManager.instance.forestScript.gridPositions.Count; i++) {
            forestGridPositions[i] = new SpawnedItem();
            forestGridPositions[i].V3 = GameManager.instance.forestScript.gridPositions[i];
        }
    }

    // Refill grid list with not empty values
    private static void SetForestGridPositions() {
        // Empties the live list and then adds only non-null saved slots, skipping the unused tail
        // of the array.
        GameManager.instance.forestScript.gridPositions.Clear();
        GameManager.instance.forestScript.gridPositions.TrimExcess();

        for (int i = 0; i < forestGridPositions.Length; i++) {
            if (forestGridPositions[i] != null) {
                GameManager.instance.forestScript.gridPositions.Add(forestGridPositions[i].V3);
            }
        }
    }

    private static void GetInventoryItemsId() {
        int length = Inventory.Instance.inventoryItems.Count;
        inventoryItemsId = new int[length];
        for (int i = 0; i < length; i++) {
            inventoryItemsId[i] = Inventory.Instance.inventoryItems[i].itemId;
        }
    }

    /// <summary>
    /// Clears the inventory and re-adds each saved id at its original index, keeping slot order.
    /// </summary>
    private static void SetInventoryItems() {
        Inventory.Instance.RemoveAllItems();

        int length = inventoryItemsId.Length;

        for (int i = 0; i < length; i++) {
            Inventory.Instance.AddItemByIndex(i, inventoryItemsId[i]);
        }
    }

    private static void GetInventoryItemData() {
        int length = Inventory.Instance.itemData.items.Count;
        inventoryItemData = new InventoryItemData[length];
        for (int i = 0; i < length; i++) {
            inventoryItemData[i] = new InventoryItemData();
            inventoryItemData[i].id = Inventory.Instance.itemData.items[i].itemId;
            inventoryItemData[i].inside = Inventory.Instance.itemData.items[i].inside;
            inventoryItemData[i].pseudolatin = Inventory.Instance.itemData.items[i].potPseudolatin;
            inventoryItemData[i].craftId = Inventory.Instance.itemData.items[i].craftId;
            inventoryItemData[i].V3 = Inventory.Instance.itemData.items[i].colorHSB;
        }
        
    }

    /// <summary>
    /// Writes saved values onto existing item entries by index, so itemData.items must already hold
    /// at least as many entries as were saved.
    /// </summary>
    private static void SetInventoryItemData() {
        int length = inventoryItemData.Length;
        for (int i = 0; i < length; i++) {
            Inventory.Instance.itemData.items[i].itemId = inventoryItemData[i].id;
            Inventory.Instance.itemData.items[i].inside = inventoryItemData[i].inside;

            Inventory.Instance.itemData.items[i].potPseudolatin = inventoryItemData[i].pseudolatin;
            Inventory.Instance.itemData.items[i].craftId = inventoryItemData[i].craftId;
            Inventory.Instance.itemData.items[i].colorHSB = inventoryItemData[i].V3;

            // Only items with ids 41 to 49 inclusive get a sprite, loaded from Resources under
            // "Inventory/" plus the saved inside value.
            if (Inventory.Instance.itemData.items[i].itemId >= 41 && Inventory.Instance.itemData.items[i].itemId <= 49) {
                Inventory.Instance.itemData.items[i].potInside = Resources.Load<Sprite>("Inventory/" + Inventory.Instance.itemData.items[i].inside);
            }
            
        }

        // Runs after every entry is restored so colors are built from the loaded colorHSB values.
        Inventory.Instance.itemData.GenerateColors();
    }

    /// <summary>
    /// Increments by one and re-checks flags at once, so the exact-count check in UpdateEventFlags
    /// fires on the twentieth failure.
    /// </summary>
    public static void PotionFailed() {
        failedPotions++;
        UpdateEventFlags();
    }

    public static void ResetFailedPotions() {
        failedPotions = 0;
    }

    /// <summary>
    /// Advances the day, lowers cat tiredness toward zero, updates hunger streaks and clears forest
    /// spawns; it does not call UpdateEventFlags.
    /// </summary>
    public static void SetNextDay() {
        day++;
        if (tiredOfCat > 0) {
            tiredOfCat--;
        }

        // Uses the live inventory count: with no apples on three days running, hungryDayInARow
        // ends at 3 and notHungryDayInARow at 0.
        if (Apples == 0) {
            notHungryDayInARow = 0;
            hungryDayInARow++;
        } else {
            notHungryDayInARow++;
            hungryDayInARow = 0;
        }

        // Reset spawned items in forest
        ResetForestSpawnedItems();        
    }

    public static void ResetDay(){
        day = DEFAULT_DAY;
    }

    /// <summary>
    /// Only the cached field changes, and the next read of Apples overwrites it from the inventory.
    /// </summary>
    public static void AddApple(){
        apples++;
    }

    public static void RemoveApple(){
        apples--;
    }

    public static void AddEnergy(int value) {
        if (value >= 0) {
            energy += value;
            GameManager.instance.UpdateUpperWidget();
        }
    }

    /// <summary>
    /// Spends only when the full amount is available; with energy 10, UseEnergy(15) returns false
    /// and energy stays 10.
    /// </summary>
    public static bool UseEnergy(int value) {
        if (energy >= value) {
            energy -= value;
            GameManager.instance.UpdateUpperWidget();
            return true;
        } else {
            return false;
        }        
    }

    public static void AddMoney(int value) {
        if (value >= 0) {
            money += value;
            GameManager.instance.UpdateUpperWidget();
        }
    }

    /// <summary>
    /// Same rule as UseEnergy: money 5 and UseMoney(8) returns false with no change.
    /// </summary>
    public static bool UseMoney(int value) {
        if (money >= value) {
            money -= value;
            GameManager.instance.UpdateUpperWidget();
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Raises both the lifetime play count and tiredness, then re-checks flags so the play-count
    /// event fires on the twentieth play.
    /// </summary>
    public static void PlayCat() {
        catPlayed++;
        tiredOfCat++;
        UpdateEventFlags();
    }

    /* Set template values for new game */
    public static void SetNewGameValues(){
        // New collections replace the old ones; language, sound settings, saveDataLoaded and scene
        // inventory are left untouched.
        flags = new Dictionary<string, bool>();
        eventFlags = new Dictionary<string, bool>();
        slotItemCount = new Dictionary<int, int>();
        craftRecipes = new List<CraftRecipe>();
        badRecipes = new List<CraftRecipe>();
        unicPotions = new List<int>();
        failedPotions = 0;
        day = DEFAULT_DAY;
        apples = DEFAULT_APPLE;
        energy = DEFAULT_ENERGY;        
        money = DEFAULT_MONEY;
        tiredOfCat = 0;
        hungryDayInARow = 0;
        notHungryDayInARow = 0;
        catPlayed = 0;

        forestSpawnedItems = new SpawnedItem[300];
        forestGridPositions = new SpawnedItem[150];

        // Must run after slotItemCount is replaced, since it fills the current dictionary.
        FillSlotItemCount();
    }

    /* Set initial values for ambar slot items */
    public static void FillSlotItemCount() {
        // Clearing first avoids the exception Dictionary.Add throws on an existing key.
        slotItemCount.Clear();
        slotItemCount.Add(40, 8);
        slotItemCount.Add(41, 1);
        slotItemCount.Add(42, 4);
        slotItemCount.Add(43, 4);
    }

    /// <summary>
    /// Unknown slots read as zero.
    /// </summary>
    public static int GetSlotItemCount(int slotId) {
        int itemCount = 0;
        if (slotItemCount.TryGetValue(slotId, out itemCount)){
            return itemCount;
        } else {
            return 0;
        }
    }

    /// <summary>
    /// Replaces any existing count for the slot, so repeated calls keep one entry per slot.
    /// </summary>
    public static void SetSlotItemCount(int slotId, int itemCount) {
        if (slotItemCount.ContainsKey(slotId)){
            slotItemCount.Remove(slotId);
        }
        slotItemCount.Add(slotId, itemCount);
    }

    /// <summary>
    /// Null or empty names are ignored; a named flag is stored as true and event flags are
    /// re-evaluated.
    /// </summary>
    public static void SetFlag(string name) {
        if (name == null) {
            return;
        }

        if (name.Length == 0) {
            return;
        }

        if (flags.ContainsKey(name)){
            flags.Remove(name);
        }
        flags.Add(name, true);

        UpdateEventFlags();
    }

    /// <summary>
    /// Stores false explicitly rather than removing the key, and does not re-evaluate event flags.
    /// </summary>
    public static void ResetFlag(string name) {                
        if (name == null) {
            return;
        }

        if (name.Length == 0) {
            return;
        }

        if (flags.ContainsKey(name)) {
            flags.Remove(name);
        }
        flags.Add(name, false);
    }

    /// <summary>
    /// Missing, null and empty names all read as false, the same as a flag stored false.
    /// </summary>
    public static bool GetFlag(string name) {

        if (name == null) {
            return false;
        }

        if (name.Length == 0) {
            return false;
        }

        bool state = false;
        if (flags.TryGetValue(name, out state)){
            return state;
        } else {
            return false;
        }
    }

    public static void ClearFlags() {
        flags.Clear();
    }


    /// <summary>
    /// Reads the device's local clock, so the result follows device time and time zone.
    /// </summary>
    public static bool HalloweenEventActive() {
        DateTime realDateTime = DateTime.Now;
        // event from 29.10 to 15.11
        if ((realDateTime.Day >= 29 && realDateTime.Month == 10)||(realDateTime.Day <= 15 && realDateTime.Month == 11)) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Only ever sets event flags to true, so once reached they stay set until ClearEventFlags or a
    /// new game.
    /// </summary>
    public static void UpdateEventFlags() {
        if (GetFlag("crafted_id27")
            && GetFlag("crafted_id28")
            && GetFlag("crafted_id29")
            && GetFlag("crafted_id30")) {
            SetEventFlag("eventflag_1");
        }

        if (GetFlag("crafted_id31")
            && GetFlag("crafted_id32")
            && GetFlag("crafted_id33")
            && GetFlag("crafted_id34")
            && GetFlag("crafted_id35")
            && GetFlag("crafted_id36")) {
            SetEventFlag("eventflag_2");
        }

        if (GetFlag("crafted_id37")
            && GetFlag("crafted_id38")
            && GetFlag("crafted_id39")
            && GetFlag("crafted_id40")) {
            SetEventFlag("eventflag_3");
        }

        if (GetFlag("crafted_id41")
            && GetFlag("crafted_id42")
            && GetFlag("crafted_id43")
            && GetFlag("crafted_id44")
            && GetFlag("crafted_id45")
            && GetFlag("crafted_id46")
            && GetFlag("crafted_id47")
            && GetFlag("crafted_id48")
            && GetFlag("crafted_id49")
            && GetFlag("crafted_id50")
            && GetFlag("crafted_id51")) {
            SetEventFlag("eventflag_4");
        }

        if (GetFlag("crafted_id52")) {
            SetEventFlag("eventflag_5");
        }

        if (GetFlag("crafted_id50")) {
            SetEventFlag("eventflag_6");
        }

        if (GetFlag("crafted_id53")) {
            SetEventFlag("eventflag_7");
        }

        if (GetFlag("crafted_id51")) {
            SetEventFlag("eventflag_8");
        }

        // SetNextDay changes these counters without calling this method, so these checks take
        // effect on the next call from elsewhere.
        if (hungryDayInARow >= 6) {
            SetEventFlag("eventflag_9");
        }

        if (notHungryDayInARow >= 10) {
            SetEventFlag("eventflag_10");
        }

        // Exact equality means the flag is set only when a call sees exactly 20; PotionFailed
        // supplies that call.
        if (failedPotions == 20) {
            SetEventFlag("eventflag_11");
        }

        if (catPlayed == 20) {
            SetEventFlag("eventflag_12");
        }

        // The 27 distinct results from 27 to 53 plus every food flag from 16 to 26 are all needed
        // for this flag.
        if (unicPotions.Count == 27 && AllFoodCrafted()) {
            SetEventFlag("eventflag_end");
        }

        if (GetFlag("crafted_id57")) {
            SetEventFlag("eventflag_helloween");
        }
    }

    // Set result state of game after ending
    public static void SetEventFlag(string name) {

        if (name == null) {
            return;
        }

        if (name.Length == 0) {
            return;
        }

        // Stored as true, replacing any existing entry.
        if (eventFlags.ContainsKey(name)) {
            eventFlags.Remove(name);
        }
        eventFlags.Add(name, true);
    }

    /// <summary>
    /// Missing, null and empty names read as false.
    /// </summary>
    public static bool GetEventFlag(string name) {
        if (name == null) {
            return false;
        }

        if (name.Length == 0) {
            return false;
        }

        bool state = false;
        if (eventFlags.TryGetValue(name, out state)) {
            return state;
        } else {
            return false;
        }
    }

    public static void ClearEventFlags() {
        eventFlags.Clear();
    }

    /// <summary>
    /// Orders ingredients so the larger id comes first; for (3, 7) the stored pair is first 7,
    /// second 3.
    /// </summary>
    public static void AddCraftRecipe(int sortId, int firstIngredientId, int secondIngredientId, int resultId) {
        if (firstIngredientId < secondIngredientId) {
            SwitchReceipe(ref firstIngredientId, ref secondIngredientId);
        }

        // Only a pair not yet known is added; its result counts toward unique potions only when
        // between 27 and 53 and not already counted.
        if (!FindReceipe(craftRecipes, firstIngredientId, secondIngredientId)) {
            CraftRecipe recipe = new CraftRecipe(sortId, firstIngredientId, secondIngredientId, resultId);
            craftRecipes.Add(recipe);
            // Sort relies on CraftRecipe's default comparison and keeps the list ordered after
            // each insert.
            craftRecipes.Sort();

            //store uniq result of craft for hardest achievement
            if (!unicPotions.Exists(x => x == resultId) && (resultId >= 27 && resultId <= 53)) {
                unicPotions.Add(resultId);
            }
        }
    }

    /// <summary>
    /// Same pair normalization and duplicate check as AddCraftRecipe, but unique potions are not
    /// affected.
    /// </summary>
    public static void AddBadRecipe(int sortId, int firstIngredientId, int secondIngredientId, int resultId) {
        if (firstIngredientId < secondIngredientId) {
            SwitchReceipe(ref firstIngredientId, ref secondIngredientId);
        }

        if (!FindReceipe(badRecipes, firstIngredientId, secondIngredientId)) {
            CraftRecipe recipe = null;
            // apple or mushrooms sorting
            if (firstIngredientId >= 9 && firstIngredientId <= 12) {
                // An ingredient id from 9 to 12 replaces sortId, checked on the first ingredient
                // before the second; for (10, 3) with sortId 99 the recipe sorts as 10.
                recipe = new CraftRecipe(firstIngredientId, firstIngredientId, secondIngredientId, resultId);
            } else if (secondIngredientId >= 9 && secondIngredientId <= 12) {
                recipe = new CraftRecipe(secondIngredientId, firstIngredientId, secondIngredientId, resultId);
            } else {
                recipe = new CraftRecipe(sortId, firstIngredientId, secondIngredientId, resultId);
            }
            badRecipes.Add(recipe);
            badRecipes.Sort();
        }
    }

    /// <summary>
    /// Matches a pair in either order, so lookups work whether or not the stored pair was
    /// normalized.
    /// </summary>
    private static bool FindReceipe(List<CraftRecipe> recipes, int firstIngredientId, int secondIngredientId) {
        foreach (CraftRecipe item in recipes) {
            if ((item.firstIngredientId == firstIngredientId && item.secondIngredientId == secondIngredientId)
                || (item.firstIngredientId == secondIngredientId && item.secondIngredientId == firstIngredientId)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Swaps the two values through a temporary variable.
    /// </summary>
    private static void SwitchReceipe(ref int first, ref int second) {
        int rememberSecond = second;
        second = first;
        first = rememberSecond;
    }

    /// <summary>
    /// True only when every food flag from 16 to 26 is set.
    /// </summary>
    private static bool AllFoodCrafted() {
        if (GetFlag("crafted_id16")
            && GetFlag("crafted_id17")
            && GetFlag("crafted_id18")
            && GetFlag("crafted_id19")
            && GetFlag("crafted_id20")
            && GetFlag("crafted_id21")
            && GetFlag("crafted_id22")
            && GetFlag("crafted_id23")
            && GetFlag("crafted_id24")
            && GetFlag("crafted_id25")
            && GetFlag("crafted_id26")) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Mirrors each static field so the whole state is written as one object graph; every type it
    /// references must be serializable.
    /// </summary>
    [Serializable]
    private class SaveData
    {        
        public string language;
        public bool musicEnabled;
        public bool soundEnabled;

        public Dictionary<string, bool> flags;
        public Dictionary<string, bool> eventFlags;
        public Dictionary<int, int> slotItemCount;
        public List<CraftRecipe> craftRecipes;
        public List<CraftRecipe> badRecipes;
        public List<int> unicPotions;
        public int failedPotions;

        public int day;
        public int apples;
        public int energy;        
        public int money;
        public int tiredOfCat;
        public int hungryDayInARow;
        public int notHungryDayInARow;
        public int catPlayed;

        /// <summary>
        /// Exists only in the save and is passed by ref to and from the ambar controller.
        /// </summary>
        public bool[] ambarItems;
        public int[] inventoryItemsId;
        public SpawnedItem[] ambarSpawnedItems;
        public SpawnedItem[] forestSpawnedItems;
        public SpawnedItem[] forestGridPositions;
        public InventoryItemData[] inventoryItemData;

    }

    // Binds only the types a save holds, so a save file that was altered can't have other objects made
    private class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Dictionary serialization also writes its key comparer and an array of key-value pairs,
        /// so those types must be allowed too.
        /// </summary>
        static readonly Type[] saveTypes = {
            typeof(SaveData), typeof(CraftRecipe), typeof(SpawnedItem), typeof(InventoryItemData),
            typeof(List<CraftRecipe>), typeof(List<int>), typeof(Dictionary<string, bool>), typeof(Dictionary<int, int>),
            typeof(KeyValuePair<string, bool>), typeof(KeyValuePair<int, int>),
            Type.GetType("System.Collections.Generic.GenericEqualityComparer`1[System.String]"),
            Type.GetType("System.Collections.Generic.GenericEqualityComparer`1[System.Int32]")
        };

        /// <summary>
        /// Type.GetType returns null for an unknown name, and null is not in the list, so unknown
        /// names throw as well.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (Array.IndexOf(saveTypes, type) < 0) {
                throw new SerializationException(typeName + " is not part of a save");
            }
            return type;
        }
    }
}
