/*
 * Holds the player's items and a shop shelf in one indexed list, and builds Unity UI slot and icon
 * objects that mirror that list while the panel is open. Entries below the inventory count belong
 * to the player and the rest to the shop. slotsObjects is filled in the same index order, so one
 * index addresses both an item and its slot object. InventorySlot clicks drive a drag state kept
 * in the drag fields: a click picks an item up, and a second click drops, sells, buys or crafts
 * depending on the open mode. While the panel is closed, changes only touch the list, and
 * ShowInventory rebuilds the icons from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
public class Inventory : MonoBehaviour 
{
    // Inventory prefab contains this script with slot prefab, item prefab, materials and sprites

    public static Inventory Instance;
    /// <summary>
    /// Used to release the sprite that follows the cursor whenever a drag ends by a drop, craft or
    /// cancel.
    /// </summary>
    public MouseIconChanger mouseIconChanger;
    /// <summary>
    /// Item database; every add looks items up here by name or id, and crafting also indexes its
    /// items list directly with a result code.
    /// </summary>
    public ItemData itemData;
    /// <summary>
    /// Activated by ShowNewItemPanel to announce an item crafted for the first time.
    /// </summary>
    public GameObject newItemPanel;
    public GameObject inventoryPanel;           // Panel with inventory slots (Panel with shop slots is the part of this panel)
    public GameObject shopInventoryPanel;       // Panel with shop slots
    public GameObject slotPrefab;
    public GameObject itemPrefab;
    public Sprite emptyTile;
    public Sprite craftTile;
    public Sprite shopTile;
    public Sprite emptyTileSelected;
    public Sprite craftTileSelected;
    public Sprite shopTileSelected;
    public Material potMaterial;
    public AudioClip[] buyItemClip;
    public AudioClip[] sellItemClip;
    public AudioClip[] goodPotionClip;
    public AudioClip[] badPotionClip;
    public AudioClip newPotClip;
    public AudioClip badCombination;

    /// <summary>
    /// True only between a full ShowInventory and a full HideInventory; while it is false, add and
    /// remove calls change inventoryItems and create or destroy no icons.
    /// </summary>
    [HideInInspector] public bool inventoryOpen;
    /// <summary>
    /// Snapshot of the picked-up item, taken by DragItem; the drop, cancel and craft paths read
    /// these values instead of the slot, which may change meanwhile.
    /// </summary>
    [HideInInspector] public string dragItemName;
    [HideInInspector] public int dragItemId;
    /// <summary>
    /// Slot index the current drag started from; the hard-coded 40 is used throughout as the
    /// boundary, with values of 40 and above treated as shop shelf slots.
    /// </summary>
    [HideInInspector] public int dragFrom;
    /// <summary>
    /// Prices copied from the dragged item by DragItem, and overwritten by right-click buying and
    /// selling before money changes hands.
    /// </summary>
    [HideInInspector] public int buyPrice;
    [HideInInspector] public int sellPrice;
    /// <summary>
    /// Central drag flag; HandleLeftClick and HandleRightClick branch on it first, and each path
    /// that ends a drag resets it to false.
    /// </summary>
    [HideInInspector] public bool nowDragging;

    /// <summary>
    /// Chooses the tile sprite, the panel position, whether shop slots are built, and what clicking
    /// one filled slot onto another does.
    /// </summary>
    public enum InventoryType { Inventory, Shop, Craft };
    public InventoryType inventoryType;

    /// <summary>
    /// Computed by scanning the list on each read; it becomes true when FindEmptySlot finds no free
    /// player slot, and it ignores free shop slots.
    /// </summary>
    [HideInInspector] public bool IsFull
    {
        get
        {
            int emptySlotIndex = FindEmptySlot();
            if (emptySlotIndex >= 0)
                return false;
            else
                return true;
        }
    }

    /// <summary>
    /// One entry per slot, player slots first and shop slots after them. The list is never shrunk
    /// below totalSlotCount, and a slot counts as empty when its itemName is null.
    /// </summary>
    public List<Item> inventoryItems = new List<Item>();
    /// <summary>
    /// Slot GameObjects in the same index order as inventoryItems. The list is filled only while
    /// the panel is built, so it is empty when the panel is closed and holds no shop entries
    /// outside Shop mode.
    /// </summary>
    public List<GameObject> slotsObjects = new List<GameObject>();
    /// <summary>
    /// Slot the drag began on, used to deselect it and to adjust its ItemCount after the drop.
    /// </summary>
    private InventorySlot dragFromSlot;
    /// <summary>
    /// Result code whose new-item panel is pending until an event dialogue ends, or -1 when nothing
    /// is pending.
    /// </summary>
    private int resultToShow;


    /// <summary>
    /// Grid sizes read once in Awake. With these defaults there are 8*6 = 48 player slots and 2*2 =
    /// 4 shop slots, 52 in all.
    /// </summary>
    public int columns = 8;
    public int rows = 6;
    public int columnsShop = 2;
    public int rowsShop = 2;

    private int totalSlotCount; // Shop table + inventory + recipe book
    private int inventorySlotCount; // Only inventory, no shop items

    /// <summary>
    /// Keeps one persistent instance and sizes the item list once. Later code indexes
    /// inventoryItems by slot without bounds checks, so the list must hold totalSlotCount entries
    /// before any add or remove call.
    /// </summary>
    void Awake() 
    {
        // The first instance becomes the shared Instance; a later copy destroys its own
        // GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
            
        DontDestroyOnLoad(gameObject);

        // Counts are fixed here, so changing columns or rows after Awake does not resize
        // inventoryItems.
        totalSlotCount = (columns * rows) + (columnsShop * rowsShop);
        inventorySlotCount = columns * rows;

        for (int i = 0; i < totalSlotCount; i++)
        {
            inventoryItems.Add(new Item());
        }

        // Nothing is pending to show at start.
        resultToShow = -1;
    }

    void Start()
    {

    }

    /// <summary>
    /// Counts occupied player slots only; ShowInventory uses a count of zero to stop crafting and
    /// start the "craft_needmore" dialogue.
    /// </summary>
    private int CountItems()
    {
        int n = 0;
        for (int i = 0; i < inventorySlotCount; i++)
        {
            if (inventoryItems[i].itemName != null)
                n++;
        }
        return n;

    }

    /// <summary>
    /// Builds the empty slot grid for a mode. Slots are added in index order, so slotsObjects[i]
    /// matches inventoryItems[i]; shop slots come last and are built only in Shop mode.
    /// </summary>
    void CreateInventoryDesk(InventoryType type)
    {
        Sprite tile = null;

        inventoryType = type;

        switch (type)
        {
            case InventoryType.Inventory:
                tile = emptyTile;
                // Inventory and Craft keep the panel centred; Shop shifts it 250 units left to
                // make room for the shelf panel.
                inventoryPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -50f);
                break;
            case InventoryType.Craft:
                tile = craftTile;
                inventoryPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -50f);
                break;
            case InventoryType.Shop:
                tile = shopTile;
                inventoryPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-250f, -50f);
                shopInventoryPanel.SetActive(true);
                break;
        }

        for (int i = 0; i < inventorySlotCount; i++)
        {
            AddSlot(tile, false);
        }

        if (type == InventoryType.Shop)
        {
            for (int i = inventorySlotCount; i < totalSlotCount; i++)
            {
                AddSlot(tile, true);
            }
        }
    }

    /// <summary>
    /// Instantiates one slot with the mode's tile sprite and parents it without keeping world
    /// position, so the panel's layout places it. Shop slots are flagged so their InventorySlot can
    /// tell itself apart.
    /// </summary>
    void AddSlot(Sprite invSprite, bool shopSlot)
    {
        GameObject newSlot = Instantiate(slotPrefab);
        newSlot.GetComponent<Image>().sprite = invSprite;

        if (shopSlot)
        {
            newSlot.GetComponent<InventorySlot>().shopSlot = true;
            newSlot.transform.SetParent(shopInventoryPanel.transform, false);
        }
        else
        {
            newSlot.transform.SetParent(inventoryPanel.transform, false);
        }

        // Appending is what keeps the slot index aligned with the item index, so callers must add
        // slots in index order.
        slotsObjects.Add(newSlot);
    }

    /// <summary>
    /// Creates icons only for occupied player slots; an empty slot keeps just its tile.
    /// </summary>
    void FillInvenoryDesk()
    {
        for (int i = 0; i < inventorySlotCount; i++)
        {
            if (inventoryItems[i].itemName != null)
            {
                CreateItemInSlot(inventoryItems[i], i);
            }
        }
    }

    /// <summary>
    /// Same as FillInvenoryDesk for the shelf range. It is called only in Shop mode, because
    /// slotsObjects has shop entries only then.
    /// </summary>
    void FillShopDesk()
    {
        for (int i = inventorySlotCount; i < totalSlotCount; i++)
        {
            if (inventoryItems[i].itemName != null)
            {
                CreateItemInSlot(inventoryItems[i], i);
            }
        }
    }

    /// <summary>
    /// With showWithoutInitialization true, only the existing panel is re-enabled and nothing is
    /// rebuilt. Otherwise the slots and icons are built from scratch, so that call must be paired
    /// with a full HideInventory or slots pile up.
    /// </summary>
    public void ShowInventory(InventoryType type, bool showWithoutInitialization)
    {
        if (showWithoutInitialization)
        {
            if (inventoryPanel != null)
                inventoryPanel.SetActive(true);
        }
        else
        {
            // Set before the desk is filled, so adds made during the open create icons
            // immediately.
            inventoryOpen = true;
            inventoryPanel.SetActive(true);
            inventoryType = type;
            CreateInventoryDesk(type);
            FillInvenoryDesk();
            // Opening the craft table with no player items starts a dialogue and sets
            // restoreInventory on the DialogueManager.
            if (type == InventoryType.Craft && CountItems() == 0)
            {
                DialogueManager.instance.restoreInventory = true;
                StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("craft_needmore", true));
            }
            // Shelf icons are created after the player icons because FillShopDesk relies on the
            // shop slots that CreateInventoryDesk added in Shop mode.
            if (type == InventoryType.Shop)
            {
                FillShopDesk();
            }
            if (resultToShow != -1)  // Something was crafted before inventory show, mark it as crafted
            {
                // This call only sets the crafted flag and drops its result; the panel itself is
                // shown by CraftItem, which finds resultToShow back at -1 after this reset.
                NewItemCrafted(resultToShow);
                resultToShow = -1;
            }
            
        }
    }

    /// <summary>
    /// With hideWithoutClear true, only the panel is hidden and slots, icons and open state stay.
    /// Otherwise every slot object is destroyed and the open state is cleared.
    /// </summary>
    public void HideInventory(bool hideWithoutClear)
    {
        if (hideWithoutClear)
        {
            if (inventoryPanel != null)
                inventoryPanel.SetActive(false);
        }
        else
        {
            // The panel is activated first because FindGameObjectsWithTag finds only active
            // objects, so slots under a hidden panel would survive the clear.
            if (inventoryPanel != null)
            {
                if (!inventoryPanel.activeSelf)
                {
                    inventoryPanel.SetActive(true);
                }
            }
            GameObject[] objects = GameObject.FindGameObjectsWithTag("InventorySlot");

            // Cleared before the destroys run, so no later index lookup can reach a slot that is
            // being destroyed.
            slotsObjects.Clear();
            slotsObjects.TrimExcess();

            foreach (GameObject go in objects)
            {
                if (go != null)
                    Destroy(go);
            }

            // Closing ends direct icon updates; later adds only change inventoryItems.
            inventoryOpen = false;
            if (shopInventoryPanel != null)
                shopInventoryPanel.SetActive(false);
            if (inventoryPanel != null)
                inventoryPanel.SetActive(false);
            GameManager.instance.ResetLowerHintText();
        }

    }
 
    /// <summary>
    /// Places the named database item in the first free player slot, never in a shop slot. An
    /// unknown name or a full inventory only logs and leaves the list unchanged.
    /// </summary>
    public void AddItem(string name)
    {
        Item itemToAdd = itemData.GetItemByName(name);

        if (itemToAdd == null)
        {
            Debug.Log("Item '" + name + "' not found in the database.");
            return;
        }

        // The lowest free index wins; for example, with slots 0–2 filled the item goes to slot 3.
        int emptySlotIndex = FindEmptySlot();

        if (emptySlotIndex >= 0)
            inventoryItems[emptySlotIndex] = itemToAdd;
        else
        {
            Debug.Log("Inventory is full.");
            return;
        }

        // An icon is created only while the panel is open; otherwise the next ShowInventory draws
        // it.
        if (inventoryOpen)
            CreateItemInSlot(itemToAdd, emptySlotIndex);
    }

    /// <summary>
    /// Id-based twin of AddItem(string). An id of -1 is ignored without logging, so callers can
    /// pass "no result" directly.
    /// </summary>
    public void AddItem(int id)
    {
        if (id == -1)
            return;
        
        Item itemToAdd = itemData.GetItemById(id);

        if (itemToAdd == null)
        {
            Debug.Log("Item with id '" + id + "' not found in the database.");
            return;
        }

        int emptySlotIndex = FindEmptySlot();

        if (emptySlotIndex >= 0)
            inventoryItems[emptySlotIndex] = itemToAdd;
        else
        {
            Debug.Log("Inventory is full.");
            return;
        }

        if (inventoryOpen)
            CreateItemInSlot(itemToAdd, emptySlotIndex);
    }

    /// <summary>
    /// Fills the first free shelf slot from the database by name; a full shelf only logs.
    /// </summary>
    void AddShopItem(string name)
    {
        Item itemToAdd = itemData.GetItemByName(name);

        if (itemToAdd == null)
        {
            Debug.Log("Item '" + name + "' not found in the database.");
            return;
        }

        // Searches only indices from inventorySlotCount upward, so player slots stay untouched.
        int emptySlotIndex = FindEmptyShopSlot();

        if (emptySlotIndex >= 0)
            inventoryItems[emptySlotIndex] = itemToAdd;
        else
        {
            Debug.Log("Shop inventory is full.");
            return;
        }

        if (inventoryOpen)
            CreateItemInSlot(itemToAdd, emptySlotIndex);
    }

    /// <summary>
    /// Places an item at an exact slot with no colour mixing.
    /// </summary>
    public void AddItemByIndex(int slotIndex, int id)
    {
        AddItemByIndex(slotIndex, id, null);

    }

    /// <summary>
    /// Puts an item at a given index if that slot is empty; an occupied slot only logs. When
    /// colorsHSB is given, the item's colour is replaced by the average from GenerateNewColor
    /// before it is stored.
    /// </summary>
    public void AddItemByIndex(int slotIndex, int id, Vector3[] colorsHSB)
    {

        // -1 means no item and returns silently, matching AddItem(int).
        if (id == -1)
        {
            return;
        }
        else if (inventoryItems[slotIndex].itemName == null)
        {
            Item newItem = itemData.GetItemById(id);

            if (newItem == null)
            {
                Debug.Log("Item with id '" + id + "' not found in the database.");
                return;
            }

            if (colorsHSB != null)
            {
                newItem.colorHSB = GenerateNewColor(colorsHSB);
            }
            inventoryItems[slotIndex] = newItem;

            if (inventoryOpen)
                CreateItemInSlot(newItem, slotIndex);
        }
        else
        {
            Debug.Log("Inventory slot with index " + slotIndex + " is not empty.");
        }

    }

    /// <summary>
    /// Rebuilds the list from scratch with totalSlotCount fresh entries, so the index layout
    /// survives. Existing icons are not destroyed here.
    /// </summary>
    public void RemoveAllItems()
    {
        inventoryItems.Clear();
        inventoryItems.TrimExcess();

        for (int i = 0; i < totalSlotCount; i++)
            inventoryItems.Add(new Item());
    }

    /// <summary>
    /// Clears one slot by storing a fresh Item. While the panel is open it also destroys the slot's
    /// first child, which CreateItemInSlot always makes the icon; an already empty slot only logs.
    /// </summary>
    public void RemoveItemByIndex(int slotIndex)
    {
        if (inventoryItems[slotIndex].itemName != null) 
        {
            if (inventoryOpen)
                Destroy(slotsObjects[slotIndex].transform.GetChild(0).gameObject);

            inventoryItems[slotIndex] = new Item();
        }
        else
        {
            Debug.Log("Inventory slot with index " + slotIndex + " is empty.");
        }
        
    }

    /// <summary>
    /// Mixes HSB colours: hue is weighted by saturation, while saturation and brightness are plain
    /// means of the non-zero inputs. For example, (0.2, 0.5, 1) and (0.6, 1, 0.5) give hue
    /// (0.1+0.6)/1.5 ≈ 0.467, saturation 1.5/2 = 0.75 and brightness 1.5/2 = 0.75.
    /// </summary>
    Vector3 GenerateNewColor(Vector3[] inputColors)
    {
        // Using color averaging algorithm
        float n = 0;
        float hueRadiusSum = 0;
        Vector3 hsbSum = Vector3.zero;

        for (int i = 0; i < inputColors.Length; i++)
        {
            Vector3 c = inputColors[i];
            // An all-zero vector is skipped as "no colour", so it neither lowers the averages nor
            // counts toward n.
            if (c != Vector3.zero)
            {
                hsbSum.x += c.x * c.y;
                hsbSum.y += c.y;
                hsbSum.z += c.z;
                n += 1.0f;
                hueRadiusSum += c.y;
            }
        }

        // Both divisions are guarded: an input of only zero vectors, or an empty one, returns
        // Vector3.zero instead of dividing by zero.
        if (hueRadiusSum > 0)
            hsbSum.x /= hueRadiusSum;
        if (n > 0.0f)
        {
            hsbSum.y /= n;
            hsbSum.z /= n;
        }

        return hsbSum;
    }

    /// <summary>
    /// Turns a craftId into one colour per character after dropping underscores. For example, "B_C"
    /// becomes "BC" and yields two colours, each looked up by a single-character craft id.
    /// </summary>
    Vector3[] GetColorsFromRecipe(Item item)
    {
        string id = item.craftId.Replace("_", string.Empty);
        Vector3[] colors = new Vector3[id.Length];

        for (int i = 0; i < id.Length; i++)
        {
            colors[i] = itemData.GetItemByCraftId(id[i].ToString()).colorHSB;
        }

        return colors;
    }

    /// <summary>
    /// Instantiates the icon for one slot. Each icon gets its own material instances, so one item's
    /// mask and tint do not change another's.
    /// </summary>
    void CreateItemInSlot(Item newItem, int slotIndex)
    {
        GameObject temp = Instantiate(itemPrefab);
        InventoryItemPrefab itemPrefabScript = temp.GetComponent<InventoryItemPrefab>();

        if (newItem.itemIcon != null)
        {
            temp.GetComponent<Image>().sprite = newItem.itemIcon;
            // The alpha-mask material comes from GameManager and takes the item's mask texture
            // under "_AlphaTex".
            itemPrefabScript.itemImageMat = new Material(GameManager.instance.alphaMaskMat);
            itemPrefabScript.itemImageMat.SetTexture("_AlphaTex", newItem.itemIconMask.texture);
            temp.GetComponent<Image>().material = itemPrefabScript.itemImageMat;
        }
        else
        {
            Debug.LogError("Item '" + newItem.itemName + "' itemIcon is missing.");
        }

        // Pots get extra layers: a tinted contents image and a masked front image.
        if (newItem.itemType == Item.ItemType.Pot)
        {
            Pot pot = (Pot)newItem;

            // The contents layer is shown only when the pot has something inside; its HSB material
            // shifts hue, saturation and value by the pot's colorHSB.
            if (pot.inside.Length > 0)
            {
                Image potInsideImage = itemPrefabScript.potInside.GetComponent<Image>();
                itemPrefabScript.potInside.SetActive(true);
                potInsideImage.sprite = pot.potInside;
                itemPrefabScript.potInsideMat = new Material(GameManager.instance.hSBRenpyMat);
                itemPrefabScript.potInsideMat.SetFloat("_HueShift", pot.colorHSB.x);         // HUE
                itemPrefabScript.potInsideMat.SetFloat("_Sat", pot.colorHSB.y);              // Saturation
                itemPrefabScript.potInsideMat.SetFloat("_Val", pot.colorHSB.z);              // Value    
                itemPrefabScript.potInsideMat.SetTexture("_AlphaTex", pot.potInsideMask.texture);
                potInsideImage.material = itemPrefabScript.potInsideMat;
            }
            itemPrefabScript.potFront.SetActive(true);
            itemPrefabScript.potFront.GetComponent<Image>().sprite = pot.potFront;
            itemPrefabScript.potFrontMat = new Material(GameManager.instance.alphaMaskMat);
            itemPrefabScript.potFrontMat.SetTexture("_AlphaTex", pot.potFrontMask.texture);
            itemPrefabScript.potFront.GetComponent<Image>().material = itemPrefabScript.potFrontMat;

        }

        // Parented with worldPositionStays false, so the icon takes the slot's layout.
        temp.transform.SetParent(slotsObjects[slotIndex].transform, false);

        // Below index 40 the slot gets a count of 1; from 40 up it shows the item's buy price
        // instead.
        if (slotIndex < 40)
        {
            slotsObjects[slotIndex].GetComponent<InventorySlot>().ItemCount = 1;
        }
        else
        {
            slotsObjects[slotIndex].GetComponent<InventorySlot>().ItemPrice = newItem.itemBuyPrice;
        }

        // Made the first child so it draws beneath the slot's other UI children and so
        // RemoveItemByIndex can find it at child index 0.
        temp.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// Removes one apple, searching from the last player slot backward, and also tells GameData.
    /// Nothing happens when no apple is held.
    /// </summary>
    public void RemoveApple()
    {
        for (int i = inventorySlotCount - 1; i >= 0; i--)
        {
            if (inventoryItems[i].itemId == 1)
            {
                RemoveItemByIndex(i);
                GameData.RemoveApple();
                break;
            }
        }
    }

    /// <summary>
    /// Counts player slots holding id 1; shop shelf apples are not included.
    /// </summary>
    public int AppleCount()
    {
        int n = 0;

        for (int i = 0; i < inventorySlotCount; i++)
        {
            if (inventoryItems[i].itemId == 1)
            {
                n++;
            }
        }

        return n;
    }

    /// <summary>
    /// True if any player slot holds id 0; the shop shelf is ignored.
    /// </summary>
    public bool HaveSponge()
    {
        for (int i = 0; i < inventorySlotCount; i++)
        {
            if (inventoryItems[i].itemId == 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool HavePan()
    {
        for (int i = 0; i < inventorySlotCount; i++)
        {
            if (inventoryItems[i].itemId == 14 || inventoryItems[i].itemId == 15)   // Pan dirty or clean
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Resets to a starting kit: it empties everything, restocks the shelf and adds three items
    /// into the first free player slots.
    /// </summary>
    public void AddNewGameItems()
    {
        RemoveAllItems();
        RegenerateShopItems();
        AddItem(13);                        // Bottle dirty
        // Random.Range with ints excludes the upper bound, so this picks an id from 5 to 12.
        AddItem(Random.Range(5, 13));       // One random bottle
        AddItem(1);                         // Apple
    }

    /// <summary>
    /// Fills the inventory with ids 0–4 and every id from 13 upward; ids 5–12 are skipped. Items
    /// beyond the free player slots are dropped with an "Inventory is full" log.
    /// </summary>
    public void AddAllItems()
    {
        RemoveAllItems();
        RegenerateShopItems();

        for (int i = 0; i <= 4; i++)        // Add key, sponge, pan_dirty, apple, pan_clean
        {
            AddItem(i);
        }

        for (int i = 13; i < itemData.items.Count; i++)     // Add all potion recipe result items (dirty and clean)
        {
            AddItem(i);
        }
    }

    /// <summary>
    /// Clears the shelf and restocks four fixed entries in shelf order, then lets GameData set the
    /// slot item counts. Icons appear only on the next Shop open unless the panel is already open.
    /// </summary>
    public void RegenerateShopItems()
    {
        RemoveShopItems();
        AddShopItem("apple");
        AddShopItem("sponge");
        AddShopItem("pot");
        AddShopItem("pot");

        GameData.FillSlotItemCount();
    }

    /// <summary>
    /// Clears only the shelf range and leaves player items intact.
    /// </summary>
    void RemoveShopItems()
    {
        for (int i = inventorySlotCount; i < totalSlotCount; i++)
        {
            inventoryItems[i] = new Item();
        }
    }

    /// <summary>
    /// Returns the first free player index or -1. The bound is the list size minus the shop size,
    /// which equals inventorySlotCount while the list holds totalSlotCount entries.
    /// </summary>
    int FindEmptySlot()
    {
        for (int i = 0; i < inventoryItems.Count - columnsShop * rowsShop; i++)
        {
            if (inventoryItems[i].itemName == null)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the first free shelf index or -1.
    /// </summary>
    int FindEmptyShopSlot()
    {
        for (int i = inventorySlotCount; i < inventoryItems.Count; i++)
        {
            if (inventoryItems[i].itemName == null)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Left-click state machine. With no drag, an occupied non-sell slot is picked up. During a
    /// drag, the click drops, cancels, crafts, sells or buys depending on where the drag began, the
    /// clicked slot and the open mode.
    /// </summary>
    public void HandleLeftClick(InventorySlot slot)
    {
        if (slot == null) return;

        if (!nowDragging)
        {
            if (inventoryItems[slot.slotId].itemName != null && !slot.sellSlot)
                DragItem(slot);
        }
        else
        {
            if (!slot.sellSlot) 
            { 
                // Shelf items can land only on an empty slot or back on the shelf; clicks on
                // occupied player slots are ignored and the drag continues.
                if (dragFrom >= 40)     // Drag from shop slot
                {
                    if (inventoryItems[slot.slotId].itemName == null || slot.slotId >= 40)    // Drop to empty slot or to a shop slot
                    {
                        DropItem(slot);
                    }
                }
                else        // Drag from inventory or recipe book slot
                {
                    // The clicked slot is occupied, so this is a combine attempt or a cancel
                    // rather than a move.
                    if (inventoryItems[slot.slotId].itemName != null)
                    {
                        // Clicking the source slot again cancels the drag; the item never left its
                        // slot, so only the visuals and the flag reset.
                        if (dragFromSlot.slotId == slot.slotId)
                        {
                            dragFromSlot.ShowDeselected();
                            GameManager.instance.ResetLowerHintText();
                            SoundManager.instance.PlaySingle(inventoryItems[dragFromSlot.slotId].putSound);
                            nowDragging = false;
                            return;
                        }

                        // In Craft mode the outcome is left to CraftItem, which ends the drag on
                        // each branch except the bad-combination one, where the item stays held.
                        if (inventoryType == InventoryType.Craft)
                        {
                            StartCoroutine(CraftItem(slot));
                        } 
                        // Outside Craft, dropping onto another filled slot only ends the drag and
                        // selects the clicked slot; nothing is swapped.
                        if (inventoryType == InventoryType.Inventory)
                        {
                            dragFromSlot.ShowDeselected();
                            GameManager.instance.ResetLowerHintText();
                            SoundManager.instance.PlaySingle(badCombination);
                            nowDragging = false;
                            slot.SlotSelected();
                        }
                        if (inventoryType == InventoryType.Shop)
                        {
                            dragFromSlot.ShowDeselected();
                            GameManager.instance.ResetLowerHintText();
                            SoundManager.instance.PlaySingle(inventoryItems[dragFromSlot.slotId].putSound);
                            nowDragging = false;
                            slot.SlotSelected();
                        }
                    }
                    else
                        DropItem(slot);
                }
            }
            else
            {
                // A sell slot accepts only items from player slots; shelf items dropped on it are
                // ignored.
                if (dragFrom < 40)
                {
                    DropItem(slot);
                }
            }
        }
    }

    /// <summary>
    /// Right click with no drag does an instant buy or sell in Shop mode. With a drag in progress
    /// it cancels, releasing the cursor sprite and trying to put the item back at its source slot.
    /// </summary>
    public void HandleRightClick(InventorySlot slot)
    {
        if (slot == null) return;

        if (!nowDragging)
        {
            if (inventoryType == InventoryType.Shop && !slot.sellSlot)
            {
                if (inventoryItems[slot.slotId].itemName != null)
                {
                    // Below 40 is a player slot, so the item is sold: its price is read before the
                    // slot is cleared.
                    if (slot.slotId < 40)    // Sell
                    {
                        if (inventoryItems[slot.slotId].itemName != null)
                        {
                            sellPrice = inventoryItems[slot.slotId].itemSellPrice;
                            RemoveItemByIndex(slot.slotId);
                            GameData.AddMoney(sellPrice);
                            SoundManager.instance.RandomizeSfx(sellItemClip);
                            nowDragging = false;
                            slot.ShowDeselected();
                        }
                    }
                    else   // Buy
                    {
                        // Buying checks for space first, so nothing is charged or removed when no
                        // player slot is free.
                        if (IsFull)
                        {
                            GameManager.instance.ResetLowerHintText();
                            slot.ShowDeselected();
                            DialogueManager.instance.restoreInventory = true;
                            StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("inventory_full", true));
                            return;
                        }

                        string name = inventoryItems[slot.slotId].itemName;
                        buyPrice = inventoryItems[slot.slotId].itemBuyPrice;
                        // The shelf entry is removed only when its last unit is bought, and
                        // ItemCount is lowered after that check; for example, a count of 1 clears
                        // the slot and then becomes 0.
                        if (GameData.Money >= buyPrice)
                        {
                            if (slot.ItemCount == 1)
                                RemoveItemByIndex(slot.slotId);
                            slot.ItemCount = slot.ItemCount - 1;
                            AddItem(name);
                            GameData.UseMoney(buyPrice);
                            SoundManager.instance.RandomizeSfx(buyItemClip);
                            nowDragging = false;
                            slot.ShowDeselected();

                        }
                        else
                        {
                            GameManager.instance.ResetLowerHintText();
                            slot.ShowDeselected();
                            DialogueManager.instance.restoreInventory = true;
                            StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("shop_nomoney", true));
                            return;
                        }
                    }
                    GameManager.instance.ResetLowerHintText();
                }
            }
        }
        else
        {
            // Both branches run the same cancel steps. AddItemByIndex restores the item only if
            // the source slot is empty at that point.
            if (dragFrom >= 40)     // Drag from shop slot
            {
                mouseIconChanger.DetachSprite();
                // Currently dragging item returns to the shop shelf
                AddItemByIndex(dragFrom, dragItemId);
                dragFromSlot.ShowDeselected();
                nowDragging = false;
            }
            else        // Drag from inventory or recipe book slot
            {
                mouseIconChanger.DetachSprite();
                // Currently dragging item returns to the inventory or recipe book
                AddItemByIndex(dragFrom, dragItemId);
                dragFromSlot.ShowDeselected();
                nowDragging = false;
            }
        }
    }

    /// <summary>
    /// Starts a drag by copying the item's id, name and prices into the drag fields. The item stays
    /// in inventoryItems; only the selection and hint change.
    /// </summary>
    private void DragItem(InventorySlot slot)
    {
        if (inventoryItems[slot.slotId].itemName == null)
            return;

        SoundManager.instance.PlaySingle(inventoryItems[slot.slotId].takeSound);
        dragFromSlot = slot;
        dragFrom = slot.slotId;
        dragItemId = inventoryItems[dragFrom].itemId;
        dragItemName = inventoryItems[dragFrom].itemName;
        buyPrice = inventoryItems[dragFrom].itemBuyPrice;
        sellPrice = inventoryItems[dragFrom].itemSellPrice;
        nowDragging = true;
        slot.ShowSelected();
        slot.ShowCraftHint();
    }

    /// <summary>
    /// Completes a drop. Paths from the shelf either buy or cancel; paths from a player slot either
    /// sell, cancel onto the shelf, or move. Buying and moving share the tail that copies the item
    /// to the target and takes one unit from the source.
    /// </summary>
    private void DropItem(InventorySlot slot)
    {
        bool buySound = false;
        mouseIconChanger.DetachSprite();

        if (dragFrom >= 40)     // Dragging from shops shelf
        {
            // A purchase needs enough money and a player-slot target. Anything else, including a
            // shelf-to-shelf drop, cancels with the put sound.
            if (GameData.Money >= buyPrice && slot.slotId < 40)    // Buy
            {
                GameData.UseMoney(buyPrice);
                SoundManager.instance.RandomizeSfx(buyItemClip);
                dragFromSlot.ShowDeselected();
                buySound = true;
            }
            else
            {
                dragFromSlot.ShowDeselected();
                SoundManager.instance.PlaySingle(inventoryItems[dragFrom].putSound);
                GameManager.instance.ResetLowerHintText();
                nowDragging = false;
                return;
            }

        }
        else // Dragging from inventory or recipe book
        {
            // Selling pays out, then clears the source only if it holds the last unit, then lowers
            // its count; for example, a count of 1 empties the slot.
            if (slot.sellSlot)      // Selling
            {
                dragFromSlot.ShowDeselected();
                GameData.AddMoney(sellPrice);
                GameManager.instance.ResetLowerHintText();
                SoundManager.instance.RandomizeSfx(sellItemClip);
                nowDragging = false;

                if (dragFromSlot.ItemCount == 1)
                {
                    RemoveItemByIndex(dragFrom);
                }
                dragFromSlot.ItemCount = dragFromSlot.ItemCount - 1;
                dragFromSlot.ShowDeselected();
                GameManager.instance.UpdateUpperWidget();
                return;
            }

            else if (slot.slotId >= 40)
            {
                // Dropping a player item on the shelf cancels: the item is put back at its source
                // if that slot is empty.
                AddItemByIndex(dragFrom, dragItemId);
                dragFromSlot.ShowDeselected();
                SoundManager.instance.PlaySingle(inventoryItems[dragFrom].putSound);
                GameManager.instance.ResetLowerHintText();
                nowDragging = false;
                return;
            }
        }

        // Shared tail: the target gets a fresh database copy by id. For example, moving from slot
        // 3 with a count of 1 to empty slot 10 fills slot 10 and clears slot 3.
        AddItemByIndex(slot.slotId, dragItemId);

        if (dragFromSlot.ItemCount == 1)
        {
            RemoveItemByIndex(dragFrom);
        }
        dragFromSlot.ItemCount = dragFromSlot.ItemCount - 1;
        dragFromSlot.ShowDeselected();
        // After a purchase the buy clip has already played, so the put sound is skipped.
        if (!buySound)
            SoundManager.instance.PlaySingle(inventoryItems[slot.slotId].putSound);
        nowDragging = false;
        GameManager.instance.UpdateUpperWidget();
        GameManager.instance.ResetLowerHintText();
        slot.SlotSelected();
    }

    /// <summary>
    /// Resolves a craft between the clicked item and the held item. CraftController returns a
    /// negative value for no recipe, a special code (996–1001) or an index into itemData.items, and
    /// each branch below handles one outcome and ends the drag. It runs as a coroutine so event
    /// dialogues can finish before the new-item panel shows.
    /// </summary>
    private IEnumerator CraftItem(InventorySlot slot)
    {
        // The dragged item is looked up again by id instead of being read from its slot.
        int resultCraftId = CraftController.CanCombine(inventoryItems[slot.slotId].craftId, itemData.GetItemById(dragItemId).craftId);
        int firstIngredientId = inventoryItems[slot.slotId].itemId;
        int secondIngredientId = itemData.GetItemById(dragItemId).itemId;

        // An unknown pair only plays a sound; the drag stays active so the player can try another
        // slot.
        if (resultCraftId < 0)
        {
            SoundManager.instance.PlaySingle(badCombination);
            yield break;
        }

        bool newItemCrafted = false;

        GameManager.instance.ResetLowerHintText();

        // Checked before energy, so trying the dirty pan costs nothing and puts the held item
        // back.
        if (resultCraftId == 1000)                              // Trying to use dirty pan
        {
            AddItemByIndex(dragFrom, dragItemId);
            mouseIconChanger.DetachSprite();

            slot.ShowDeselected();
            dragFromSlot.ShowDeselected();
            nowDragging = false;
            DialogueManager.instance.restoreInventory = true;

            StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("craft_dirty", true));
            yield break;
        }

        // Energy is checked after the dirty-pan case and before every other result; when UseEnergy
        // reports false, the drag is cancelled and a dialogue explains why.
        bool enoughEnergy = GameData.UseEnergy(GameManager.instance.craftEnergyCost);
        if (!enoughEnergy)                                  // No energy for crafting
        {
            AddItemByIndex(dragFrom, dragItemId);
            mouseIconChanger.DetachSprite();
            dragFromSlot.ShowDeselected();
            nowDragging = false;

            DialogueManager.instance.restoreInventory = true;

            if (resultCraftId == 998 || resultCraftId == 999)
                StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("craft_tiredtowash", true));
            else
                StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("craft_tired", true));
            yield break;

        }

        // Washing branches release the cursor sprite themselves inside the branch that matches
        // which side held the washer.
        if (resultCraftId != 998 && resultCraftId != 999)        // not cleaning bottle or pan with washing stand, handle it by dragFromSlot
            mouseIconChanger.DetachSprite();

        // A "-" craftId on either ingredient flags a dirty-pan ingredient, so the normal path adds
        // one pan_dirty back after crafting.
        bool addDirtyPan = false;
        if (inventoryItems[slot.slotId].craftId == "-" || itemData.GetItemByName(dragItemName).craftId == "-")      // Using dirty pan in recipe
        {
            addDirtyPan = true;
        }

        // Failure where both ingredients become item 54 and a failure is recorded. If the event-11
        // flag is set and not yet unlocked, the panel is deferred through resultToShow until the
        // event dialogue ends.
        if (resultCraftId == 996)
        {
            GameData.PotionFailed();
            slot.ShowDeselected();
            dragFromSlot.ShowDeselected();
            nowDragging = false;
            RemoveItemByIndex(slot.slotId);
            RemoveItemByIndex(dragFromSlot.slotId);
            // The removals come first because AddItemByIndex refuses to fill an occupied slot.
            AddItemByIndex(slot.slotId, 54);    // Suspicious grey    
            AddItemByIndex(dragFromSlot.slotId, 54);
            SoundManager.instance.RandomizeSfx(badPotionClip);

            GameData.AddBadRecipe(54, firstIngredientId, secondIngredientId, 54);

            newItemCrafted = NewItemCrafted(54);

            if (GameData.GetEventFlag("eventflag_11") && !GameData.GetFlag("event_11_unlocked")) // Event 11: Make all ten failed potions
            {
                resultToShow = 54;                      // New item result panel will be shown after event ends
                yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_mass_fail", true, true, 0));
            }

            if (resultToShow == -1 && newItemCrafted)   // -1 means that nothing was crafted earlier after inventory was opened, so we should show current result
                ShowNewItemPanel(54);

            yield break;
        }

        // Failure where only the clicked slot becomes item 54 and the dragged ingredient is
        // consumed; its bad recipe is stored under 12 instead of 54.
        if (resultCraftId == 997)
        {
            GameData.PotionFailed();
            RemoveItemByIndex(slot.slotId);
            AddItemByIndex(slot.slotId, 54);    // Suspicious grey
            SoundManager.instance.RandomizeSfx(badPotionClip);
            slot.ShowDeselected();
            RemoveItemByIndex(dragFromSlot.slotId);
            dragFromSlot.ShowDeselected();
            nowDragging = false;
            GameData.AddBadRecipe(12, firstIngredientId, secondIngredientId, 54);

            newItemCrafted = NewItemCrafted(54);

            if (GameData.GetEventFlag("eventflag_11") && !GameData.GetFlag("event_11_unlocked")) // Event 11: Make all ten failed potions
            {
                resultToShow = 54;
                yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_mass_fail", true, true, 0));
            }

            if (resultToShow == -1 && newItemCrafted)   // -1 means that nothing was crafted earlier after inventory was opened, so we should show current result
                ShowNewItemPanel(54);

            yield break;
        }

        // Bottle washing: whichever ingredient is not the washer (craftId "S") is replaced by id
        // 13, so the washer stays in place. The recipe is recorded even when the new-item panel is
        // skipped.
        if (resultCraftId == 998)                               // Cleaning bottle in bottle washer
        {
            SoundManager.instance.PlaySingle(Resources.Load<AudioClip>("Audio/Sfx/Inventory/wash_bottle"));

            // The clicked slot is the washer, so the held item at dragFrom is replaced.
            if (inventoryItems[slot.slotId].craftId == "S")
            {
                RemoveItemByIndex(dragFrom);
                AddItemByIndex(dragFrom, 13);       // Clean bottle
                mouseIconChanger.DetachSprite();

                dragFromSlot.ShowDeselected();
                nowDragging = false;

                if (NewItemCrafted(13))
                    ShowNewItemPanel(13);
            }
            else if (itemData.GetItemByName(dragItemName).craftId == "S")
            {
                RemoveItemByIndex(slot.slotId);
                AddItemByIndex(slot.slotId, 13);    // Clean bottle
                mouseIconChanger.DetachSprite();

                dragFromSlot.ShowDeselected();
                nowDragging = false;

                if (NewItemCrafted(13))
                    ShowNewItemPanel(13);
                slot.ShowDeselected();
            }
            GameData.AddCraftRecipe(13, firstIngredientId, secondIngredientId, 13);

            yield break;
        }

        // Pan washing follows the bottle-washing pattern, giving id 15 instead.
        if (resultCraftId == 999)                               // Cleaning pan in pan washer
        {
            SoundManager.instance.PlaySingle(Resources.Load<AudioClip>("Audio/Sfx/Inventory/wash_bottle"));

            if (inventoryItems[slot.slotId].craftId == "S")
            {
                RemoveItemByIndex(dragFrom);
                AddItemByIndex(dragFrom, 15);       // Clean pan

                mouseIconChanger.DetachSprite();

                dragFromSlot.ShowDeselected();
                nowDragging = false;

                if (NewItemCrafted(15))
                    ShowNewItemPanel(15);
            }
            else if (itemData.GetItemByName(dragItemName).craftId == "S")
            {
                RemoveItemByIndex(slot.slotId);
                AddItemByIndex(slot.slotId, 15);    // Clean pan

                mouseIconChanger.DetachSprite();

                dragFromSlot.ShowDeselected();
                nowDragging = false;

                if (NewItemCrafted(15))
                    ShowNewItemPanel(15);

                slot.ShowDeselected();
            }
            GameData.AddCraftRecipe(15, firstIngredientId, secondIngredientId, 15);

            yield break;
        }

        // Same pattern as washing: the ingredient that is not the "K" item becomes id 56, and the
        // craft sound comes from items[56].
        if (resultCraftId == 1001)      // Crafting key AND Key M with apple
        {
            SoundManager.instance.PlaySingle(itemData.items[56].craftSound);

            if (inventoryItems[slot.slotId].craftId == "K")
            {
                RemoveItemByIndex(dragFrom);
                AddItemByIndex(dragFrom, 56);       // Key M

                mouseIconChanger.DetachSprite();

                dragFromSlot.ShowDeselected();
                nowDragging = false;

                if (NewItemCrafted(56))
                    ShowNewItemPanel(56);
            }
            else if (itemData.GetItemByName(dragItemName).craftId == "K")
            {
                RemoveItemByIndex(slot.slotId);
                AddItemByIndex(slot.slotId, 56);    // Key M

                mouseIconChanger.DetachSprite();

                dragFromSlot.ShowDeselected();
                nowDragging = false;

                if (NewItemCrafted(56))
                    ShowNewItemPanel(56);
                
                slot.ShowDeselected();
            }
            GameData.AddCraftRecipe(56, firstIngredientId, secondIngredientId, 56);

            yield break;
        }

        // General recipe: both ingredients are removed, then the result is placed in the clicked
        // slot, so the dragged slot ends up empty. resultCraftId indexes itemData.items, and its
        // itemId is what gets stored.
        RemoveItemByIndex(slot.slotId);
        RemoveItemByIndex(dragFromSlot.slotId);
        dragFromSlot.ShowDeselected();
        AddItemByIndex(slot.slotId, itemData.items[resultCraftId].itemId);
        // Returns the dirty pan flagged above to the first free player slot.
        if (addDirtyPan)
            AddItem("pan_dirty");

        GameData.AddCraftRecipe(itemData.items[resultCraftId].itemId, firstIngredientId, secondIngredientId, resultCraftId);

        // For example, craftId "B_C" takes this branch and, being longer than 2, also adds item
        // 54; any craftId containing "A_" or "AF_" plays the item craft sound instead.
        if (itemData.items[resultCraftId].craftId.Contains("_") && !itemData.items[resultCraftId].craftId.Contains("AF_") && !itemData.items[resultCraftId].craftId.Contains("A_"))       
        {   // Crafted a potion, but not an A_ or AF_ half
            SoundManager.instance.RandomizeSfx(goodPotionClip);
            if (itemData.items[resultCraftId].craftId.Length > 2)        // Final potion, not half     e.g.  A_B, not just A_
                AddItem(54);                                             // Add empty bottle
        }
        else
        {
            SoundManager.instance.PlaySingle(itemData.items[resultCraftId].craftSound); // Item, not potion craft sound
        }

        nowDragging = false;
        GameManager.instance.UpdateUpperWidget();
        slot.ShowDeselected();

        // Evaluated before the event dialogues so the crafted flag is set even if an event takes
        // over.
        newItemCrafted = NewItemCrafted(resultCraftId);

        // Each unlocked-but-not-yet-seen event defers the panel through resultToShow and waits for
        // its dialogue; several can run in sequence.
        if (GameData.GetEventFlag("eventflag_5") && !GameData.GetFlag("event_5_unlocked"))      // Event 5: Crafted cat ears
        {
            resultToShow = resultCraftId;           // New item result panel will be shown after event ends
            yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_catgirl", true, true, 0));
        }
        if (GameData.GetEventFlag("eventflag_6") && !GameData.GetFlag("event_6_unlocked"))      // Event 6: Crafted glitch
        {
            resultToShow = resultCraftId;           // New item result panel will be shown after event ends
            yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_invisible", true, true, 0));
        }
        if (GameData.GetEventFlag("eventflag_7") && !GameData.GetFlag("event_7_unlocked"))      // Event 7: Crafted peekaboo
        {
            resultToShow = resultCraftId;           // New item result panel will be shown after event ends
            yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_tentacles", true, true, 0));
        }
        if (GameData.GetEventFlag("eventflag_8") && !GameData.GetFlag("event_8_unlocked"))      // Event 8: Crafted sleepy potion
        {
            resultToShow = resultCraftId;           // New item result panel will be shown after event ends
            yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_sleep", true, true, 0));
        }
        if (resultCraftId == 57)                                // Crafted pumpkin
        {
            resultToShow = resultCraftId;           // New item result panel will be shown after event ends
            yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_helloween", true, true, 0));
        }
        // A deferred result is shown here only if resultToShow was reset to -1 meanwhile, as
        // ShowInventory does; otherwise it stays pending.
        if (resultToShow == -1 && newItemCrafted)   // -1 means that nothing was crafted earlier after inventory was opened, so we should show current result
            ShowNewItemPanel(resultCraftId);
    }

    /// <summary>
    /// Returns true only the first time a result is seen, marking it with a "crafted_id" flag; for
    /// example, result 27 sets "crafted_id27" and later calls return false.
    /// </summary>
    bool NewItemCrafted(int resultCraftId)
    {
        if (!GameData.GetFlag("crafted_id" + resultCraftId))
        {
            GameData.SetFlag("crafted_id" + resultCraftId);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Plays the new-potion clip only for results 27 to 53, then fills the panel from
    /// itemData.items at the result index, passing the icon prefab for display.
    /// </summary>
    void ShowNewItemPanel(int resultCraftId)
    {
        if (resultCraftId >= 27 && resultCraftId <= 53)     // New potion, not item or petal
        {
            SoundManager.instance.PlaySingle(newPotClip);
        }

        newItemPanel.SetActive(true);
        newItemPanel.GetComponent<NewItemPanelController>().SetNewItemInfo(itemData.items[resultCraftId], itemPrefab);
    }
}
