/*
 * Runs the game end to end: the startup scene chain, the tutorial, starting a new game over a
 * save, the home screen elements, saving and restoring, language switching, and dialogue tags. Bag
 * and Forest turn the inventory and the spawned forest items into plain arrays, so state from
 * before a Restart can be compared with Assert.Equal. Say starts a dialogue label the same way the
 * game does and waits one second, then returns the screen text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    static int[] Bag()
    {
        // Only the first 40 slots are read, and a slot with no item name counts as empty, so the
        // result is the ids of the filled slots in slot order.
        return Inventory.Instance.inventoryItems.Take(40).Where(i => i.itemName != null).Select(i => i.itemId).ToArray();
    }

    static string[] Forest()
    {
        // Null entries are skipped. Each item becomes "type x,y,z", so both the type and the
        // position must survive a save and reload.
        return GameData.forestSpawnedItems.Where(s => s != null).Select(s => s.type + " " + s.V3.x + "," + s.V3.y + "," + s.V3.z).ToArray();
    }

    // Starts a label of the script as the game's callers do
    string Say(string label, int number = 0)
    {
        // The number argument fills number tags in the text, as with 3 in the coin test.
        DialogueManager.instance.StartCoroutine(DialogueManager.instance.StartDialogueCoroutine(label, true, number));
        // Waiting one second gives the coroutine time to put its first line on screen.
        return Input("wait 1");
    }

    [Fact]
    public void StartGoesFromLoaderThroughSplashToMainMenu()
    {
        // Host.Start only loads Loader with its indicator. One frame moves on to SplashScreen, and
        // after the splash an empty Input shows MainMenu with the indicator gone.
        Host.Start();
        Assert.Equal("Loader", Engine.LoadedScene);
        Assert.NotNull(GameObject.Find("LoadingIndicator"));
        Host.RunFrames(1);
        Assert.Equal("SplashScreen", Engine.LoadedScene);
        Host.PlaySplash();
        string screen = Input();
        Assert.Equal("MainMenu", Engine.LoadedScene);
        Assert.Equal("MainMenu", Screen);
        Assert.Null(GameObject.Find("LoadingIndicator"));
        Assert.Contains("logo: UI/logo_en", screen);
        Assert.DoesNotContain("ContinueButton", screen);
        Assert.Equal("nothing visible is called ''", Host.Execute("hover"));

        // ContinueButton was absent before, and it appears only after a save exists and the game
        // restarts.
        GameData.SaveGameData();
        Restart();
        Assert.Contains("ContinueButton", Input());
    }

    [Fact]
    public void NewGamePlaysTheTutorialThenShowsHome()
    {
        // Each click advances one tutorial line. The lines check the speaker's position and
        // expression and which home element blinks.
        string screen = Input("click StartButton");
        Assert.Contains("dialogue scene: home", screen);
        Assert.Contains("character: Славя (normal) at left", screen);
        Assert.Contains("! I'm Slavya, the village herbalist.", screen);
        Assert.Contains("DialogueText: I gather herbs in the forest", Input("click"));
        screen = Input("click");
        Assert.Contains("character: Славя (smile) at center", screen);
        Assert.Matches("blinking: Book\r?\n", screen);
        screen = Input("click");
        Assert.Matches("blinking: Craft\r?\n", screen);
        Assert.Contains("DialogueText: And this is my craft table.", screen);
        screen = Input("click");
        Assert.DoesNotContain("character:", screen);
        Assert.Contains("DialogueText: Well then, time to get to work!", screen);

        screen = Input("click");
        Assert.False(DialogueManager.IsDialogueActive);
        Assert.Equal("HomeScreen", Screen);
        Assert.DoesNotContain("dialogue scene", screen);
        Assert.Contains("DayText: 1", screen);
        Assert.Contains("EnergyText: 100", screen);
        Assert.Contains("MoneyText: 5", screen);
        // The starting bag holds three items: 13 first, then one id chosen from 5 to 12, then 1.
        int[] bag = Bag();
        Assert.Equal(3, bag.Length);
        Assert.Equal(13, bag[0]);
        Assert.InRange(bag[1], 5, 12);
        Assert.Equal(1, bag[2]);
    }

    [Theory]
    [InlineData("click WideButton1", "click NextButton")]   // the intro again, skipped with its button
    [InlineData("click WideButton2")]                       // no intro
    public void NewGameOverASaveAsksFirstThenOffersTheIntro(params string[] choice)
    {
        NewGame();
        // The extra 40 money is saved on exit, and answering Yes to a new game resets money to 5
        // before the intro choice.
        GameData.AddMoney(40);
        Input("click BackButton");
        Assert.Contains("QuestionText: Start a new game?", Input("click StartButton"));
        Assert.Contains("panels: WideChoicePanel", Input("click YesButton"));
        Assert.Equal(5, GameData.Money);

        // Whether the intro is skipped with NextButton or declined, the game ends on the home
        // screen with no dialogue running.
        Input(choice);
        Assert.False(DialogueManager.IsDialogueActive);
        Assert.Equal("HomeScreen", Screen);
        Assert.Contains("MoneyText: 5", Input());
    }

    [Theory]
    [InlineData("Book", "BookScreen", "CloseBookButton")]
    [InlineData("Craft", "CraftScreen", "BackButton")]
    [InlineData("ForestDoor", "ForestScreen", "BackButton")]
    [InlineData("Shop", "ShopScreen", "BackButton")]
    [InlineData("Window", "AmbarScreen", "BackButton")]
    public void HomeElementsOpenTheirScreens(string element, string screen, string back)
    {
        NewGame();
        // The screen header is matched as ", screen X ==" so one element name cannot match another
        // screen's name.
        Assert.Contains(", screen " + screen + " ==", Input("click " + element));
        Input("click " + back);
        Assert.Equal("HomeScreen", Screen);
    }

    [Fact]
    public void ExitSavesAndContinueBringsTheGameBack()
    {
        NewGame();
        // These changes give day 2, energy 100 - 30 = 70 and money 5 + 7 = 12, and they must all
        // come back through ContinueButton.
        GameData.SetNextDay();
        GameData.UseEnergy(30);
        GameData.AddMoney(7);
        Inventory.Instance.AddItem(27);
        GameData.SetFlag("ambar_F_ever");
        int[] bag = Bag();
        Assert.Contains("ContinueButton", Input("click BackButton"));
        Assert.Equal("MainMenu", Screen);

        Restart();
        string screen = Input("click ContinueButton");
        Assert.Equal("HomeScreen", Screen);
        Assert.Contains("DayText: 2", screen);
        Assert.Contains("EnergyText: 70", screen);
        Assert.Contains("MoneyText: 12", screen);
        Assert.Equal(bag, Bag());
        Assert.True(GameData.GetFlag("ambar_F_ever"));
    }

    [Fact]
    public void LanguageButtonsSwitchTheGameAndTheChoiceIsSaved()
    {
        Assert.Contains("logo: UI/logo_ru", Input("click RuButton"));
        Assert.True(GameManager.instance.alphaMaskMat != null);        // the logo's first material is shared, not destroyed
        NewGame();
        Assert.Contains("DialogueText: Мне пока не из чего готовить.", Say("craft_needmore"));
        Assert.Contains("BackButton/BackText: Выход", Input("click"));
        Input("click BackButton");

        Assert.Contains("logo: UI/logo_en", Input("click EnButton"));
        Input("click ContinueButton");
        Assert.Contains("DialogueText: I have nothing to craft yet.", Say("craft_needmore"));
        // The inventory slot hint must show in English after the switch. The slot is left again
        // before the next clicks.
        string screen = Input("click", "click BagButton", "hover InventorySlot#0");
        Assert.Contains("BackButton/BackText: Exit", screen);
        Assert.Contains("HintRuneText: EMPTY BOTTLE", screen);
        Input("leave InventorySlot#0", "click", "click BackButton");

        Restart();
        Assert.Contains("logo: UI/logo_en", Input());
    }

    [Fact]
    public void SaveAndRestartKeepTheGameData()
    {
        NewGame();
        Input("click ForestDoor", "click BackButton", "click Window");
        // Seeding the random generator makes the hay click place Milk at the same position each
        // run, so that position can be compared after Restart.
        UnityEngine.Random.InitState(5);
        Input("click Hay", "click");
        Transform barnItems = GameManager.instance.ambarObject.GetComponent<AmbarScreenController>().ambarItemsHolder;
        Assert.Equal("Milk(Clone)", barnItems.GetChild(0).name);
        Vector3 milk = barnItems.GetChild(0).position;
        GameData.SetEventFlag("eventflag_7");
        GameData.AddCraftRecipe(27, 5, 6, 27);
        GameData.AddBadRecipe(15, 7, 8, 15);
        Inventory.Instance.AddItem(30);
        int[] bag = Bag();
        string[] forest = Forest();
        Assert.NotEmpty(forest);
        GameData.SaveGameData();

        Restart();
        Assert.True(GameData.GetFlag("ambar_M_ever"));
        Assert.True(GameData.GetEventFlag("eventflag_7"));
        // The ingredients were added as 5,6 and come back as 6,5 (and 7,8 as 8,7). Single also
        // asserts that exactly one entry was restored.
        Assert.Equal(new[] { 6, 5, 27 }, GameData.CraftRecipes.Select(r => new[] { r.firstIngredientId, r.secondIngredientId, r.resultId }).Single());
        Assert.Equal(new[] { 8, 7, 15 }, GameData.BadRecipes.Select(r => new[] { r.firstIngredientId, r.secondIngredientId, r.resultId }).Single());
        Assert.Equal(bag, Bag());
        Assert.Equal(forest, Forest());
        Transform barn = GameManager.instance.ambarObject.transform;
        Assert.Equal(milk, barn.GetComponent<AmbarScreenController>().ambarItemsHolder.Cast<Transform>().Single(t => t.name.StartsWith("Milk")).position);
        // Only the first barn spot, the one used by the hay click, is restored as collected.
        Assert.Equal(new[] { true, false, false, false, false },
            barn.Cast<Transform>().Select(t => t.GetComponent<AmbarItem>()).Where(spot => spot != null).Select(spot => spot.ItemCollected));
    }

    [Fact]
    public void DialogueRunsToReturnThenGivesTheScreenBack()
    {
        NewGame();
        Assert.Contains("DialogueText: I have nothing to craft yet.", Say("craft_needmore"));
        Assert.True(DialogueManager.IsDialogueActive);
        string screen = Input("click");
        Assert.False(DialogueManager.IsDialogueActive);
        Assert.DoesNotContain("DialogueText", screen);
        Assert.Equal("HomeScreen", Screen);
        // When the dialogue ends, the home screen's four buttons are shown again.
        Assert.Contains("buttons: BagButton, RankButton, BookButton, BackButton", screen);
    }

    [Theory]
    [InlineData("eventflag_1", "ForestDoor", "event_1_unlocked", "ForestScreen")]
    [InlineData("eventflag_2", "Craft", "event_2_unlocked", "CraftScreen")]
    public void StoryEventSetsItsFlagThenOpensItsScreen(string eventFlag, string element, string flag, string screen)
    {
        NewGame();
        // With the event flag set, clicking the element starts the event dialogue. Its unlock flag
        // is set only when the dialogue ends, and then the element's screen opens.
        GameData.SetEventFlag(eventFlag);
        Input("click " + element, "click");
        Assert.True(DialogueManager.IsDialogueActive);
        Assert.False(GameData.GetFlag(flag));
        Input("click");
        Assert.False(DialogueManager.IsDialogueActive);
        Assert.True(GameData.GetFlag(flag));
        Assert.Equal(screen, Screen);
    }

    [Fact]
    public void NumberTagBecomesTheCoinPhrase()
    {
        NewGame();
        // The number 3 replaces the tag, and the plural form "coins" is chosen from it.
        Assert.Contains("DialogueText: There are 3 coins here!", Say("dig_willgetcoins", 3));
    }

    [Fact]
    public void RandomTagBecomesAnItemOfItsEnum()
    {
        Input("click StartButton");
        string line = DialogueManager.instance.dialogueText.text;
        // The text before '!' is the randomly chosen greeting, and it must be one of the entries
        // of the home_greeting enum.
        Assert.Contains(line.Substring(0, line.IndexOf('!')), DialogueManager.instance.enums["home_greeting"]);
    }
}
