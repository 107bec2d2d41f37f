using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The bag, crafting and the shop, and the rules under them
public class InventoryTests : GameTest
{
    static Inventory Bag { get { return Inventory.Instance; } }
    static List<Item> Items { get { return Inventory.Instance.itemData.items; } }
    static string Said { get { return DialogueManager.instance.dialogueText.text; } }

    // An item id; a negative code stands for the herb whose (shuffled) craftId is -code
    static int Id(int code)
    {
        // Herbs are items 5..12. Their craftIds are shuffled each new game, so a test finds a herb
        // by craftId. First throws if no herb has that craftId.
        return code >= 0 ? code : Enumerable.Range(5, 8).First(i => Items[i].craftId == (-code).ToString());
    }

    /// <summary>
    /// An empty slot holds -1.
    /// </summary>
    static int[] Held(int slots) { return Enumerable.Range(0, slots).Select(i => Bag.inventoryItems[i].itemId).ToArray(); }

    // A new game with only these items in the bag (slots 0, 1...)
    void NewGameWith(params int[] codes)
    {
        NewGame();
        // The bag is emptied so that the items land in slots 0, 1 and so on in the order given. A
        // new game otherwise starts with a bottle, a herb and an apple in slots 0..2.
        Bag.RemoveAllItems();
        foreach (int code in codes) { Bag.AddItem(Id(code)); }
    }

    // Drags slot 1 onto slot 0 on the craft screen
    string Craft() { return Input("click Craft", "click InventorySlot#1", "click InventorySlot#0"); }

    [Fact]
    public void BagShowsTheItemsHintsAndMovesAnItem()
    {
        NewGame();
        // With slots 0..2 taken, this potion lands in slot 3.
        Bag.AddItem(27);
        string screen = Input("click BagButton", "hover InventorySlot#3");
        Assert.Equal(40, Bag.slotsObjects.Count);
        Assert.Contains("#2 Apple, #3 Healing potion", screen);
        Assert.Equal("HEALING POTION", GameManager.instance.lowerHintRuneText.text);
        Assert.Equal(Items[27].potPseudolatin, GameManager.instance.lowerHintPseudolatinText.text);

        // The "*" marks the slot whose item is picked up.
        Assert.Contains("#3* Healing potion", Input("click InventorySlot#3"));
        Input("click InventorySlot#9");
        Assert.Equal(new[] { -1, 27 }, new[] { Bag.inventoryItems[3].itemId, Bag.inventoryItems[9].itemId });

        // The right click leaves the item held, so the next left click drops it into slot 20.
        Input("click InventorySlot#9", "rclick InventorySlot#20");      // a right click drops nothing
        screen = Input("click InventorySlot#20");
        Assert.Equal(new[] { 27, -1 }, new[] { Bag.inventoryItems[9].itemId, Bag.inventoryItems[20].itemId });
        Assert.Contains("#9 Healing potion", screen);

        Input("click BagPanel");
        Assert.False(Bag.inventoryPanel.activeInHierarchy);
        Assert.Equal(string.Empty, GameManager.instance.lowerHintRuneText.text);
    }

    [Fact]
    public void CraftWithAnEmptyBagSaysItNeedsMore()
    {
        NewGameWith();
        Input("click Craft");
        Assert.Contains("nothing to craft", Said);
        // While the line shows, the upper widgets can't be used.
        Assert.False(GameManager.instance.upperWidgetPanel.GetComponent<UnityEngine.UI.CanvasGroup>().interactable);
    }

    [Fact]
    public void BottleAndHerbMakeAPotionShownOnlyTheFirstTime()
    {
        NewGameWith(13, -1, 13, -1);
        string screen = Craft();
        // The result replaces slot 0 and slot 1 is emptied. The spare bottle and herb in slots 2
        // and 3 stay.
        Assert.Equal(new[] { 27, -1, 13, Id(-1) }, Held(4));
        Assert.Equal(90, GameData.Energy);
        Assert.Contains("ItemNameRuneText: HEALING POTION", screen);
        Assert.Contains("SellPriceText: You can sell it for 2 coins.", screen);
        Assert.Matches("CommentText: .*Healing potion", screen);
        CraftRecipe recipe = Assert.Single(GameData.CraftRecipes);
        Assert.Equal(new[] { 13, Id(-1), 27 }, new[] { recipe.firstIngredientId, recipe.secondIngredientId, recipe.resultId });
        Assert.True(GameData.GetFlag("crafted_id27"));

        // Repeating the same craft: the panel doesn't come back, no second recipe is recorded, and
        // another 10 energy is spent.
        Input("click NewItemPanel", "click InventorySlot#3", "click InventorySlot#2");
        Assert.Equal(27, Bag.inventoryItems[2].itemId);
        Assert.False(Bag.newItemPanel.activeSelf);
        Assert.Single(GameData.CraftRecipes);
        Assert.Equal(80, GameData.Energy);
    }

    // The second item dropped on the first: what is in slots 0 and 1 after; each costs 10 energy and is recorded
    [Theory]
    [InlineData(27, 28, 31, 54, false)]     // two potions: a higher one and a dirty bottle back
    [InlineData(3, 2, 18, -1, false)]       // eggs and milk: beaten eggs
    [InlineData(15, 3, 23, 14, false)]      // the pan and eggs: fried eggs and a dirty pan
    [InlineData(54, 0, 13, 0, false)]       // the sponge washes a dirty bottle...
    [InlineData(14, 0, 15, 0, false)]       // ...and a dirty pan
    [InlineData(13, -5, 54, -1, true)]      // a bad herb in a bottle: the grey potion
    public void CraftMakes(int first, int second, int result, int returned, bool bad)
    {
        NewGameWith(first, second);
        Craft();
        Assert.Equal(new[] { result, returned }, Held(2));
        Assert.Equal(90, GameData.Energy);
        // Bad crafts are recorded apart from good ones, and one never lands in both lists.
        Assert.Equal(result, Assert.Single(bad ? GameData.BadRecipes : GameData.CraftRecipes).resultId);
        Assert.Empty(bad ? GameData.CraftRecipes : GameData.BadRecipes);
        Assert.True(GameData.GetFlag("crafted_id" + result));
    }

    // Crafts that stop with a line from Slavya: the bag and energy stay, and the bag comes back after the line
    [Theory]
    [InlineData(14, 3, 100, "The pan is dirty")]
    [InlineData(13, -1, 5, "too tired to brew")]
    [InlineData(54, 0, 5, "too tired even to do the washing")]
    public void CraftRefusedWithALine(int first, int second, int energy, string line)
    {
        NewGameWith(first, second);
        // This leaves exactly the energy given. For example, 5 is below a craft's cost of 10. The
        // dirty pan is refused even at full energy.
        GameData.UseEnergy(100 - energy);
        Craft();
        Assert.Contains(line, Said);
        // Id maps negative herb codes, so the comparison is between real item ids.
        Assert.Equal(new[] { Id(first), Id(second) }, Held(2));
        Assert.Equal(energy, GameData.Energy);
        Assert.Empty(GameData.CraftRecipes);
        Input("click");
        Assert.True(Bag.inventoryPanel.activeInHierarchy);
    }

    [Fact]
    public void NonCombinablePairPlaysTheBadCombinationSound()
    {
        NewGameWith(1, -1);
        var played = new List<string>();
        Input("click Craft", "click InventorySlot#1");
        // Output is captured only from the drop onward.
        Engine.Output = played.Add;
        Input("click InventorySlot#0");
        Assert.Contains("[sound] Effects play " + Bag.badCombination.name, played);
        Assert.Equal(new[] { 1, Id(-1) }, Held(2));
        Assert.Equal(100, GameData.Energy);
        Assert.Empty(GameData.CraftRecipes);
    }

    [Fact]
    public void NekomorphPotionPlaysTheCatgirlEvent()
    {
        // Slots 2 and 3 keep milk and eggs for the craft at the end. Dropping 3 onto 2 gives
        // beaten eggs, as in CraftMakes.
        NewGameWith(37, 30, 2, 3);
        Craft();
        Assert.Contains("cat ears", Said);
        string screen = Input("click", "click");
        Assert.True(GameData.GetFlag("event_5_unlocked"));
        Assert.Equal(new[] { 52, 54 }, Held(2));
        Assert.Equal("CraftScreen", Screen);
        Assert.True(Bag.inventoryPanel.activeInHierarchy);
        Assert.Contains("NewItemPanel/ItemNameRuneText: NEKOMORPH POTION", screen);     // the new item's panel after the event

        Input("click NewItemPanel");
        Assert.Contains("ItemNameRuneText: BEATEN EGGS", Input("click InventorySlot#3", "click InventorySlot#2"));
    }

    [Fact]
    public void ShopBuysAndSellsByDragAndRightClick()
    {
        NewGame();                                                      // an empty bottle, a herb, an apple
        GameData.AddMoney(95);
        // Slots from 40 on are the shelf. The empty bottle fills two of them.
        Assert.Contains("#40 Apple (8 coins, 8 left), #41 Sponge (50 coins, 1 left), #42 Empty bottle (5 coins, 4 left), " +
            "#43 Empty bottle (5 coins, 4 left)", Input("click Shop"));

        // A drag buys into slot 10, and a right click buys into the first free slot, 3. 5 + 95 − 2
        // × 8 gives 84.
        Input("click InventorySlot#40", "click InventorySlot#10");
        string screen = Input("rclick InventorySlot#40");
        Assert.Equal(new[] { 1, 1 }, new[] { Bag.inventoryItems[10].itemId, Bag.inventoryItems[3].itemId });
        Assert.Equal(84, GameData.Money);
        Assert.Contains("#40 Apple (8 coins, 6 left)", screen);

        // Selling the apple by right click gives 3 coins, and dragging the bottle onto the sell
        // slot gives 4.
        Input("rclick InventorySlot#0", "click InventorySlot#2", "click SellSlot");
        Assert.Equal(84 + 3 + 4, GameData.Money);
        Assert.Equal(new[] { -1, -1 }, new[] { Bag.inventoryItems[0].itemId, Bag.inventoryItems[2].itemId });
    }

    // A right click on the shelf that can't buy: a line from Slavya and nothing changes hands
    [Theory]
    [InlineData(0, false, "enough money")]
    [InlineData(100, true, "bag is full")]
    public void ShopRefusesToSell(int money, bool fullBag, string line)
    {
        NewGame();
        GameData.AddMoney(money);
        while (fullBag && !Bag.IsFull) { Bag.AddItem(1); }
        Input("click Shop", "rclick InventorySlot#41");
        Assert.Contains(line, Said);
        Assert.Equal(5 + money, GameData.Money);
        // The sponge's shelf count stays at 1.
        Assert.Equal(1, GameData.GetSlotItemCount(41));
        Input("click");
        Assert.True(Bag.inventoryPanel.activeInHierarchy);
    }

    [Fact]
    public void NewDayRestocksTheShelf()
    {
        NewGame();
        GameData.AddMoney(95);
        Input("click Shop", "rclick InventorySlot#41", "rclick InventorySlot#40", "click BackButton");
        // Selling the last one empties the slot instead of leaving a count of 0.
        Assert.Equal(-1, Bag.inventoryItems[41].itemId);                // the last sponge went
        Assert.Equal(7, GameData.GetSlotItemCount(40));
        GameManager.instance.StartNewDay(null, null);
        Assert.Contains("#40 Apple (8 coins, 8 left), #41 Sponge (50 coins, 1 left)", Input("click Shop"));
    }

    [Fact]
    public void ShelfCountsSurviveSaveAndContinue()
    {
        NewGame();
        Input("click Shop", "rclick InventorySlot#42", "click BackButton", "click BackButton");
        Restart();
        Assert.Contains("#42 Empty bottle (5 coins, 3 left)", Input("click ContinueButton", "click Shop"));
    }

    // 40 bag slots; the shelf's are not counted, and a full bag takes nothing
    [Theory]
    [InlineData(39, false)]
    [InlineData(40, true)]
    public void BagIsFullAtFortyItems(int count, bool full)
    {
        // There is no NewGame here, so the shelf is filled directly. Its ids stay 1, 0, 13, 13
        // whatever the bag gets.
        Bag.RegenerateShopItems();
        for (int i = 0; i < count; i++) { Bag.AddItem(1); }
        Assert.Equal(full, Bag.IsFull);
        Bag.AddItem(0);
        // Below 40 items, the added 0 lands in slot 39. With a full bag it is dropped and slot 39
        // keeps 1.
        Assert.Equal(full ? 1 : 0, Bag.inventoryItems[39].itemId);
        Assert.Equal(new[] { 1, 0, 13, 13 }, Bag.inventoryItems.Skip(40).Select(item => item.itemId));
    }

    [Fact]
    public void NewGameShufflesRecipesAndPotColours()
    {
        ItemData data = Bag.itemData;
        // Items 41..51 are the pots. A new game deals their colours out among them in a new order.
        List<Vector3> pots = Items.Skip(41).Take(11).Select(item => item.colorHSB).ToList();
        data.PrepareNewGameItemData();
        List<Vector3> shuffled = Items.Skip(41).Take(11).Select(item => item.colorHSB).ToList();
        Assert.NotEqual(pots, shuffled);
        // Sorting both lists shows that the same colours are present, only reassigned.
        Assert.Equal(pots.OrderBy(c => c.x).ThenBy(c => c.y), shuffled.OrderBy(c => c.x).ThenBy(c => c.y));
        // The herbs' craftIds are always 1..8, each once.
        Assert.Equal("12345678", string.Concat(Items.Skip(5).Take(8).Select(item => item.craftId).OrderBy(id => id)));
        Assert.Equal(Items[Id(-1)].colorHSB, Items[27].colorHSB);      // a one-herb potion takes its herb's colour
    }

    // Hue: the saturation-weighted average; saturation and value: the plain average
    [Fact]
    public void PotionColourAveragesItsHerbs()
    {
        // The craftIds are fixed so the expected colours don't depend on the shuffle.
        string[] craftIds = { "4", "1", "2", "3", "5", "6", "7", "8" };    // herbs 5..12
        for (int i = 0; i < 8; i++) { Items[5 + i].craftId = craftIds[i]; }
        Bag.itemData.GenerateColors();
        // Hue (0 × 0 + 120 × 1) / (0 + 1) = 120, saturation (0 + 1) / 2 = 0.5, value (−0.5 + 0) /
        // 2 = −0.25.
        Assert.Equal(new Vector3(120f, 0.5f, -0.25f), Items[31].colorHSB);   // _12: (0, 0, -0.5) and (120, 1, 0)
        Assert.Equal(new Vector3(90f, 1f, 0.35f), Items[36].colorHSB);       // _34: (180, 1, 0.7) and (0, 1, 0)
    }
}
