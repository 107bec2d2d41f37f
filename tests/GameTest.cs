using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of the tests: the game started as the example starts it, saving into a temporary folder.
// Statics that the game keeps across scenes are put back as a fresh start of the program has them.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Each test instance gets its own folder, so a save written by one test never reaches another.
    /// Dispose deletes it.
    /// </summary>
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "herbalist-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        // The game picks its language from the machine's; the tests expect English
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        Engine.PersistentDataPath = dataPath;
        Engine.Output = text => { };
        // A fixed seed makes forest layouts repeat from run to run. Tests that need one particular
        // search or dig result reseed just before the click.
        UnityEngine.Random.InitState(7);
        Settings.debug = false;
        Restart();
    }

    // A new run of the program on the same save folder
    protected void Restart()
    {
        // Statics are reset before Host.Boot so that the boot sees them as a fresh program would.
        Engine.Reset();
        GameData.saveDataLoaded = false;
        GameData.SetNewGameValues();
        GameData.Language = null;
        GameData.musicEnabled = true;
        GameData.soundEnabled = true;
        // These fields are reached by name. If a field is renamed, GetField returns null and
        // SetStatic throws.
        SetStatic(typeof(DialogueManager), "dialogueActive", false);
        SetStatic(typeof(InventorySlot), "slotCount", 0);
        InventorySlot.aboveInventory = false;
        DimmablePanel.isActive = false;
        Host.Boot();
    }

    static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    // Runs typed inputs as the example does
    protected string Input(params string[] lines)
    {
        // A non-null result from Execute fails the test at that line.
        foreach (string line in lines) { Assert.Null(Host.Execute(line)); }
        return Host.Describe();
    }

    // Start, then click through the tutorial to the home screen
    protected void NewGame()
    {
        Input("click StartButton");
        // Capped at 30 clicks, so a tutorial that never ends fails the assert below instead of
        // hanging.
        for (int i = 0; i < 30 && (DialogueManager.IsDialogueActive || Screen != "HomeScreen"); i++) { Input("click"); }
        Assert.Equal("HomeScreen", Screen);
    }

    // Clicks through the dialogue that is showing
    protected string ClickThrough()
    {
        string seen = string.Empty;
        // Capped at 10 clicks for the same reason.
        for (int i = 0; i < 10 && DialogueManager.IsDialogueActive; i++) { seen += Input("click"); }
        return seen;
    }

    protected static string Lines(string screen) { return screen.Replace("\r", string.Empty); }

    protected static string Screen { get { return ScreenManager.instance.CurrentScreenName; } }

    public void Dispose()
    {
        // Errors the game logged during the test fail it. They are checked before Engine.Reset
        // runs.
        Assert.Empty(Engine.Errors);
        Engine.Reset();
        // The folder exists only if something was saved.
        if (Directory.Exists(dataPath)) { Directory.Delete(dataPath, true); }
    }
}
