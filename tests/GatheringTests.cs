/*
 * Tests the forest and the barn, which the Window opens as AmbarScreen. Helpers read the forest's
 * children by name prefix, count held items in the first 40 slots, and list the barn's spawned
 * items without "(Clone)". Random is reseeded before barn searches so that each seed gives a fixed
 * outcome. Two tests call ForestManager's private grid methods by reflection, and one round-trips
 * barn items through their saved form without starting a game.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GatheringTests : GameTest
{
    /// <summary>
    /// The forest object's children are read again on each use, so the list reflects the current
    /// level.
    /// </summary>
    static List<GameObject> Forest { get { return GameManager.instance.forestObject.transform.Cast<Transform>().Select(t => t.gameObject).ToList(); } }

    static int CountOf(string prefix) { return Forest.Count(g => g.name.StartsWith(prefix)); }

    /// <summary>
    /// The names and positions of all objects except pumpkins, joined with ';', let two levels
    /// compare as one string.
    /// </summary>
    static string Layout() { return string.Join(";", Forest.Where(g => !g.name.StartsWith("Pumpkin")).Select(g => g.name + g.transform.position)); }

    /// <summary>
    /// This counts slots, not stack sizes. Empty slots have a null name and are skipped, and shelf
    /// slots from 40 on are left out.
    /// </summary>
    static int Held(int id) { return Inventory.Instance.inventoryItems.Take(40).Count(i => i.itemName != null && i.itemId == id); }

    /// <summary>
    /// Gives the first flower's object name, for example "Flower5".
    /// </summary>
    static string AFlower { get { return Forest.First(g => g.name.StartsWith("Flower")).name; } }

    static List<string> BarnNames { get { return BarnItems.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")).ToList(); } }

    /// <summary>
    /// Counts the non-null entries of the saved forest list; picking an item is expected to drop
    /// one.
    /// </summary>
    static int Spawned() { return GameData.forestSpawnedItems.Count(s => s != null); }

    /// <summary>
    /// A spot that has been searched is expected to have its collider turned off.
    /// </summary>
    static bool Enabled(string spot) { return GameObject.Find(spot).GetComponent<BoxCollider2D>().enabled; }

    static Transform BarnItems { get { return GameManager.instance.ambarObject.GetComponent<AmbarScreenController>().ambarItemsHolder; } }

    [Fact]
    public void ForestDoorOpensASpawnedForest()
    {
        NewGame();
        Input("click ForestDoor");
        Assert.Equal("ForestScreen", Screen);
        // Ground is a fixed 135 tiles, while trees and flowers vary with Random within these
        // ranges.
        Assert.Equal(135, CountOf("Ground"));
        Assert.InRange(CountOf("Tree"), 10, 15);
        Assert.InRange(CountOf("Flower"), 15, 20);
    }

    [Fact]
    public void ClickingAFlowerPicksItsHerb()
    {
        NewGame();
        Input("click ForestDoor");
        string flower = AFlower;
        int left = CountOf(flower) - 1, spawned = Spawned() - 1;
        Input("click " + flower);
        // Picking costs 5 energy.
        Assert.Equal(95, GameData.Energy);
        // Substring(6) skips "Flower", so the herb id is 4 plus the number: "Flower5" gives 9.
        Assert.Equal(1, Held(4 + int.Parse(flower.Substring(6))));
        Assert.Equal(left, CountOf(flower));
        Assert.Equal(spawned, Spawned());
    }

    [Fact]
    public void NextButtonMakesTheNextLevel()
    {
        NewGame();
        Input("click ForestDoor");
        string first = Layout();
        var sounds = new List<string>();
        Engine.Output = sounds.Add;
        Input("click NextButton");
        // The level change costs 10 energy, and the layout must differ.
        Assert.Equal(90, GameData.Energy);
        Assert.NotEqual(first, Layout());
        Input("click NextButton");
        // Only clip names under Forest/ are kept: two clicks play steps1 and then steps2.
        Assert.Equal(new[] { "steps1", "steps2" }, sounds.Where(s => s.Contains("Forest/")).Select(s => s.Substring(s.LastIndexOf('/') + 1)));
    }

    [Theory]
    [InlineData(false, false, "too tired to go on")]
    [InlineData(true, false, "too tired to go on")]
    [InlineData(false, true, "My bag is full")]
    public void TiredOrFullTheForestStaysAsItIs(bool next, bool full, string text)
    {
        NewGame();
        Input("click ForestDoor");
        while (full && !Inventory.Instance.IsFull) { Inventory.Instance.AddItem(5); }
        // Spending 96 leaves 4, below the 5 of a pick and the 10 of a new level. With a full bag,
        // energy stays at 100 and the refusal comes from the bag.
        GameData.UseEnergy(full ? 0 : 96);
        string layout = Layout();
        Assert.Contains(text, Input("click " + (next ? "NextButton" : AFlower)));
        Assert.Equal(full ? 100 : 4, GameData.Energy);
        // A refused action leaves every object where it was.
        Assert.Equal(layout, Layout());
    }

    [Fact]
    public void TheForestIsTheSameAfterLeavingAndAfterASave()
    {
        NewGame();
        Input("click ForestDoor");
        Input("click " + AFlower);
        string layout = Layout();
        Input("click BackButton", "click ForestDoor");
        Assert.Equal(layout, Layout());
        // After the two Back clicks, Restart reboots on the same save folder, and ContinueButton
        // loads the saved forest.
        Input("click BackButton", "click BackButton");
        Restart();
        Input("click ContinueButton", "click ForestDoor");
        Assert.Equal(layout, Layout());
    }

    [Fact]
    public void SearchingTheBarnBringsAnItemToPickUp()
    {
        NewGame();
        Input("click Window");
        Assert.Equal("AmbarScreen", Screen);
        // Seed 5 makes the hay yield milk. The search costs 5 energy and turns the hay off, and
        // clicking Milk puts id 2 in the bag and empties the barn.
        UnityEngine.Random.InitState(5);
        Assert.Contains("A jug of milk!", Input("click Hay"));
        Assert.Equal(95, GameData.Energy);
        Assert.False(Enabled("Hay"));
        ClickThrough();
        Input("click Milk");
        Assert.Equal(1, Held(2));
        Assert.Empty(BarnNames);
    }

    [Theory]
    [InlineData(1, "", "Flour! Now I can bake", "Flour", "ambar_F_today")]
    [InlineData(8, "ambar_E_ever", "Fresh eggs for today.", "Eggs", "ambar_E_today")]
    [InlineData(5, "ambar_M_ever,ambar_M_today", "A little more milk.", "Milk", "ambar_M_ever")]
    [InlineData(0, "", "Nothing here.", null, "ambar_none_today")]
    [InlineData(0, "ambar_none_today", "Nothing here again.", null, "ambar_none_today")]
    public void ASearchSaysWhatItFoundByTheFlags(int seed, string flags, string text, string item, string flagAfter)
    {
        NewGame();
        Input("click Window");
        foreach (string flag in flags.Split(',')) { GameData.SetFlag(flag); }
        // The flags and the seed choose the line together. Seed 0 with no flags gives "Nothing
        // here." and sets ambar_none_today; with that flag already set, the same seed gives
        // "Nothing here again."
        UnityEngine.Random.InitState(seed);
        Assert.Contains(text, Input("click Barrel"));
        Assert.Equal(item, BarnNames.SingleOrDefault());
        ClickThrough();
        Assert.True(GameData.GetFlag(flagAfter));
    }

    [Theory]
    [InlineData(1, "There are 3", 3, false)]
    [InlineData(7, "A frying pan!", 0, true)]
    [InlineData(0, "Nothing here but earth", 0, false)]
    public void DiggingFindsCoinsAPanOrNothing(int seed, string text, int coins, bool pan)
    {
        NewGame();
        Input("click Window");
        UnityEngine.Random.InitState(seed);
        // Seed 1 gives 3 coins (5 + 3 = 8), seed 7 gives a pan (id 14) with the new item panel,
        // and seed 0 gives nothing.
        Assert.Contains("Let's try to dig here.", Input("click Shovel"));
        Assert.Contains(text, ClickThrough());
        Assert.Equal(5 + coins, GameData.Money);
        Assert.Equal(pan ? 1 : 0, Held(14));
        Assert.Equal(pan, Inventory.Instance.newItemPanel.activeSelf);
    }

    [Theory]
    [InlineData("Basket", "too tired to rummage")]
    [InlineData("Shovel", "too tired to dig")]
    public void WithoutEnergyTheBarnIsTooTiring(string spot, string text)
    {
        NewGame();
        Input("click Window");
        // With 4 energy left, the spot keeps its collider on and nothing is spawned.
        GameData.UseEnergy(96);
        Assert.Contains(text, Input("click " + spot));
        Assert.True(Enabled(spot));
        Assert.Empty(BarnNames);
    }

    [Fact]
    public void TheBarnIsSavedAndANewDayRefillsIt()
    {
        NewGame();
        Input("click Window");
        UnityEngine.Random.InitState(8);
        Input("click Chest");
        ClickThrough();
        Input("click BackButton", "click BackButton");
        Restart();
        Input("click ContinueButton", "click Window");
        Assert.False(Enabled("Chest"));
        // After Continue, the searched chest stays off and its eggs are still waiting.
        Assert.Equal("Eggs", BarnNames.Single());
        Input("click BackButton");
        // Spending 80 more brings energy low enough for Go to bed to be offered.
        GameData.UseEnergy(80);
        Input("click Sleep", "click Go to bed", "click Window");
        Assert.True(Enabled("Chest"));
        Assert.Empty(BarnNames);
        UnityEngine.Random.InitState(8);
        // The new day turns the chest back on and empties the barn, so the same seed again finds
        // the day's first eggs.
        Assert.Contains("Fresh eggs for today.", Input("click Chest"));     // the first eggs of the new day
    }

    static void Grid(string method, params object[] args)
    {
        // Calls a private instance method by name on the booted game's forest script. A wrong name
        // leaves GetMethod null, so Invoke throws.
        typeof(ForestManager).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(GameManager.instance.forestScript, args);
    }

    [Fact]
    public void ForestGridLeavesRoomAroundTrees()
    {
        Grid("ResetFreePositions");
        List<Vector3> grid = GameManager.instance.forestScript.gridPositions.ToList();
        // ResetFreePositions gives 88 positions, and the first row ends at index 12.
        Assert.Equal(88, grid.Count);
        Assert.DoesNotContain(grid, p => p.y == grid[0].y && p.x > grid[12].x);
        Grid("RemoveGridPositions", grid[40], true);
        Grid("RemoveGridPositions", grid[20], false);
        Grid("RemoveGridPositions", grid[0], false);
        // Removing at 40 with true takes only that position. With false, 20 takes 19 to 21, and 0
        // takes 0 and 1.
        Assert.Equal(grid.Where((p, i) => i != 40 && (i < 19 || i > 21) && i > 1), GameManager.instance.forestScript.gridPositions);
    }

    [Fact]
    public void TheForestIsRebuiltFromSavedNames()
    {
        NewGame();
        // The saved list is cleared and refilled, so the forest is built only from these three
        // entries.
        GameData.ResetForestSpawnedItems();
        GameData.AddForestSpawnedItem("Ground2", Vector3.zero);
        GameData.AddForestSpawnedItem("Flower5", new Vector3(1, 2, 0));
        GameData.AddForestSpawnedItem("Tree1", new Vector3(2, 4, 0));
        Input("click ForestDoor");
        // Vector3.ToString prints two decimals, which is what this expected string holds.
        Assert.Equal("Ground2(0.00, 0.00, 0.00);Flower5(1.00, 2.00, 0.00);Tree1(2.00, 4.00, 0.00)", Layout());
    }

    [Fact]
    public void BarnItemsGoToAndFromSavedEntries()
    {
        AmbarScreenController barn = GameManager.instance.ambarObject.GetComponent<AmbarScreenController>();
        string[] types = { "milk", "eggs", "flour", "candle" };
        SpawnedItem[] saved = types.Select((t, i) => new SpawnedItem { type = t, V3 = new Vector3(i, 1, 0) }).ToArray();
        // Lowercase saved types spawn objects with capitalized names.
        barn.SetSpawnedAmbarItems(ref saved);
        Assert.Equal(new[] { "Milk", "Eggs", "Flour", "Candle" }, BarnNames);
        SpawnedItem[] back = null;
        // back starts null, and the call fills it with the types and positions given above.
        barn.GetSpawnedAmbarItems(ref back);
        Assert.Equal(types, back.Select(s => s.type));
        Assert.Equal(saved.Select(s => s.V3), back.Select(s => s.V3));
    }
}
