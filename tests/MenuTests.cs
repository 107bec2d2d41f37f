/*
 * Covers the menu layer: help panel paging, the music link button, quit confirmation from Escape
 * and from closing the window, and the debug label menu. Each test drives the game with Input
 * commands and checks the returned screen text or the lines written to Engine.Output. HelpPage
 * reads the help file for the loaded language, and HelpShown builds the three panel lines expected
 * for one page, so expectations follow the text file instead of hard-coded strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SmartLocalization;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    static string HelpPage(int page)
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Texts", "help_" + LanguageManager.Instance.LoadedLanguage + ".txt");
        // Pages are 1-based, so page 2 is chunk index 1 after splitting on "PAGE". Carriage
        // returns are removed before newlines become " / ", so CRLF and LF files render the same
        // one-line text.
        return File.ReadAllText(path).Split("PAGE")[page - 1].Trim().Replace("\r", string.Empty).Replace("\n", " / ");
    }

    static string HelpShown(int page, string header)
    {
        // The page counter is fixed at "of 5", so adding a help page also means changing this
        // string.
        return "HelpPanel/HeaderText: " + header + "\n  HelpPanel/HelpText: " + HelpPage(page) + "\n  HelpPanel/PageText: Page " + page + " of 5";
    }

    [Fact]
    public void HelpPagesThroughFivePagesAndWrapsAround()
    {
        // EnButton comes first so the loaded language, and with it the help file and the English
        // headers, is known.
        Assert.Contains(HelpShown(1, "How to play"), Lines(Input("click EnButton", "click HelpButton")));
        // Pages 2 to 4 share the first header and only page 5 has its own. Next on page 5 wraps to
        // page 1, and Prev on page 1 wraps back to page 5.
        for (int page = 2; page <= 4; page++)
        {
            Assert.Contains(HelpShown(page, "How to play"), Lines(Input("click NextHelpButton")));
        }
        Assert.Contains(HelpShown(5, "Dev team"), Lines(Input("click NextHelpButton")));
        Assert.Contains(HelpShown(1, "How to play"), Lines(Input("click NextHelpButton")));
        Assert.Contains(HelpShown(5, "Dev team"), Lines(Input("click PrevHelpButton")));
    }

    [Theory]
    [InlineData("https://herbalist.example/music", "[url] https://herbalist.example/music")]
    [InlineData("", "[warning] Music URL is not defined in gameObject: HelpPanel")]
    public void MusicButtonOpensTheUrlOrWarnsWithoutOne(string url, string logged)
    {
        var output = new List<string>();
        // Output is redirected into a list so the "[url]" or "[warning]" log line from the button
        // can be matched.
        Engine.Output = output.Add;
        Input("click HelpButton");
        // The private field is set only after HelpButton is clicked, because GameObject.Find
        // returns only active objects and the panel must be showing. The empty-URL row expects a
        // warning instead of an opened link.
        typeof(HelpTextController).GetField("musicURL", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(GameObject.Find("HelpPanel").GetComponent<HelpTextController>(), url);
        Input("click MusicButton");
        Assert.Contains(logged, output);
    }

    [Fact]
    public void EscapeAsksToQuitAndYesSavesAndQuits()
    {
        NewGame();
        string gameData = Path.Combine(dataPath, "gamedata.dat");
        // Choosing No hides the panel and writes no save file. Only Yes both saves gamedata.dat
        // and requests the quit.
        Assert.Contains("ChoicePanel/QuestionText: Quit the game?", Input("key Escape"));
        Assert.DoesNotContain("ChoicePanel", Input("click NoButton"));
        Assert.False(File.Exists(gameData));

        Input("key Escape", "click YesButton");
        Assert.True(Engine.QuitRequested);
        Assert.True(File.Exists(gameData));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EscapeDoesNothingDuringADialogueOrOnTheBook(bool book)
    {
        // Either the book screen is shown or a dialogue is running, and in both cases Escape must
        // not open the quit question.
        if (book)
        {
            NewGame();
            Input("click Book");
            Assert.Equal("BookScreen", Screen);
        }
        else
        {
            Input("click StartButton");
            Assert.True(DialogueManager.IsDialogueActive);
        }
        Assert.DoesNotContain("ChoicePanel", Input("key Escape"));
    }

    [Fact]
    public void ClosingTheWindowAsksFirstAndQuitsOnYes()
    {
        // "quit" stands for a window close request, which only shows the question. QuitRequested
        // stays false until Yes is clicked.
        Assert.Contains("ChoicePanel/QuestionText: Quit the game?", Input("quit"));
        Assert.False(Engine.QuitRequested);
        Input("click YesButton");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void DebugMenuListsEveryLabelAndPlaysTheChosenOne()
    {
        // Without the debug setting the menu item does not exist, and Restart is needed before the
        // new setting shows the item.
        Assert.Null(Host.Find("DebugMenuItem"));
        Settings.debug = true;
        Restart();

        string screen = Input("click DebugMenuItem");
        // The debug screen shows one DebugButton per dialogue label, so the expected count is read
        // from the labels collection.
        Assert.Contains(", DebugButton x" + DialogueManager.instance.labels.Count + "\n", Lines(screen));
        screen = Input("click cat_tired");
        Assert.True(DialogueManager.IsDialogueActive);
        Assert.Contains("DialogueText: I'm too tired to play with the cat right now.", screen);
        Assert.DoesNotContain("panels: Debug Panel", screen);
        // One click finishes the one-line label and returns to the debug panel with the upper
        // widget panel still hidden.
        Input("click");
        Assert.Equal("Debug Panel", Screen);       // back to the debug screen, without game widgets
        Assert.False(GameManager.instance.upperWidgetPanel.gameObject.activeSelf);
        Input("click MenuButton");
        Assert.Equal("MainMenu", Screen);
        Settings.debug = false;
    }
}
