/*
 * Drives the recipe book with typed inputs and checks the text that Host.Describe returns. Each
 * test starts a new game, seeds recipes through AddRecipes or unlock flags through GameData, then
 * clicks between the recipe and event chapters. It asserts on the described screen, the current
 * screen name and the dialogue state. The Book property reaches the live BookScreenController, so
 * a test can check the event items' materials and click actions directly.
 */
using UnityEngine;
using Xunit;

public class BookTests : GameTest
{
    /// <summary>
    /// This is looked up again on each use, so after a Restart it follows the object of the newly
    /// booted game.
    /// </summary>
    static BookScreenController Book { get { return GameManager.instance.bookObject.GetComponent<BookScreenController>(); } }

    // Good recipes for the potions first..last (27 healing, 28 mana, ... 31 sight): an empty bottle and a herb each
    static void AddRecipes(int first, int last)
    {
        // This passes 13, id - 22 and id. For example, id 27 passes 13, 5, 27 and id 31 passes 13,
        // 9, 31.
        for (int id = first; id <= last; id++) { GameData.AddCraftRecipe(id, 13, id - 22, id); }
    }

    [Fact]
    public void BookShowsRecipesAndEventsAndClosesBackToTheCraftScreen()
    {
        NewGame();
        AddRecipes(27, 27);
        GameData.SetFlag("event_1_unlocked");

        // The book is opened from the craft screen, because closing it at the end is expected to
        // land back on CraftScreen.
        string screen = Input("click Craft", "click BookButton");
        Assert.Equal("BookScreen", Screen);
        Assert.Contains("Recipe1: p-tier-2-2 + cblue1 = p-tier-2-2(p-tier-1-1) \"Healing potion\"", screen);
        Assert.Contains("BookHint/BookHintRuneText: HEALING POTION", Input("hover Result"));
        // Leaving Result clears the hover hint first. No bad recipe was seeded, so that page shows
        // neither a hint nor a row.
        screen = Input("leave Result", "click BadRecepButton");
        Assert.DoesNotContain("BookHint", screen);
        Assert.DoesNotContain("Recipe1", screen);

        Assert.Contains("Event1 [Book/event_all_1_event],", Input("click EventsButton"));
        Assert.Contains("Event1 [Book/event_tentacles] (grey)", Input("click NextPageButton"));
        // Going back to the first page and clicking the unlocked Event1 replays its dialogue.
        Assert.Contains("DialogueText: I've brewed all the simple potions!", Input("click PrevPageButton", "click Event1"));
        // The cap of five clicks keeps a dialogue that never ends from hanging the test; the
        // assertion below then fails instead.
        for (int i = 0; i < 5 && DialogueManager.IsDialogueActive; i++) { Input("click"); }
        Assert.False(DialogueManager.IsDialogueActive);
        Assert.Equal("BookScreen", Screen);

        Input("click CloseBookButton");
        Assert.Equal("CraftScreen", Screen);
    }

    [Fact]
    public void RecipePagesHoldFourRowsStopAtTheEndsAndRefreshOnOpening()
    {
        NewGame();
        AddRecipes(28, 31);
        Assert.Contains("Recipe1: p-tier-2-2 + cblack1 = p-tier-2-2(p-tier-1-1) \"Mana potion\"", Input("click Book"));
        Input("click CloseBookButton");
        // The healing recipe is added while the book is closed, so reopening it must show the new
        // row.
        AddRecipes(27, 27);

        string screen = Input("click Book");
        Assert.Contains("\"Healing potion\"", screen);
        Assert.Contains("Recipe4", screen);
        // On the first page, Prev leaves the screen text exactly as it was.
        Assert.Equal(screen, Input("click PrevPageButton"));

        screen = Input("click NextPageButton");
        // The fifth recipe, sight (31), sits alone on the second page, and Next there changes
        // nothing.
        Assert.Contains("Recipe1: p-tier-2-2 + cpink1 = p-tier-2-2(p-tier-2-1) \"Sight potion\"", screen);
        Assert.DoesNotContain("Recipe2", screen);
        Assert.Equal(screen, Input("click NextPageButton"));
        Assert.Contains("\"Healing potion\"", Input("click PrevPageButton"));
    }

    [Fact]
    public void EventPagesHoldSixOfThirteenAndAChapterStartsAtItsFirstPage()
    {
        NewGame();
        AddRecipes(27, 31);
        // Thirteen events at six per page make pages of 6, 6 and 1, so two Next clicks reach the
        // last page.
        string screen = Input("click Book", "click EventsButton", "click NextPageButton", "click NextPageButton");
        // Lines strips carriage returns so that the "\n" in the expected text matches.
        Assert.Contains("objects: Event1 [Book/event_the_end] (grey)\n", Lines(screen));
        Assert.Equal(screen, Input("click NextPageButton"));

        Assert.Contains("Recipe4", Input("click GoodRecepButton"));
        // Next moves the recipe chapter to its second page, yet the events chapter still opens at
        // its first page, where the sixth item is event_invisible.
        Assert.Contains("Event6 [Book/event_invisible]", Input("click NextPageButton", "click EventsButton"));
    }

    [Fact]
    public void UnlockedEventsAreInColourAndPlayLockedOnesAreGreyAndDoNothing()
    {
        NewGame();
        GameData.SetFlag("event_1_unlocked");
        GameData.SetFlag("eventflag_end_unlocked");
        Input("click Book", "click EventsButton");

        BookEventItemController unlocked = Book.eventItems[0];
        BookEventItemController locked = Book.eventItems[1];
        // An unlocked item keeps its own default material and gets a click action. A locked item
        // takes GameManager's grayscale material and gets none.
        Assert.Equal(unlocked.defaultMaterial.name, unlocked.GetComponent<SpriteRenderer>().material.name);
        Assert.NotNull(unlocked.clickAction);
        Assert.Equal(GameManager.instance.grayscaleMat.name, locked.GetComponent<SpriteRenderer>().material.name);
        Assert.Null(locked.clickAction);

        Input("click Event2");
        Assert.False(DialogueManager.IsDialogueActive);
        // The end event's flag was set above, so on the third page it shows without "(grey)".
        Assert.Contains("objects: Event1 [Book/event_the_end]\n", Lines(Input("click NextPageButton", "click NextPageButton")));
    }
}
