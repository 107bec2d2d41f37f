/*
 * Checks the day cycle: the sleep choice, going to bed and the morning's events, the cat, the rank
 * panel and GameData's day counters. Tests drive the game with GameTest.Input and read back
 * GameData statics, the inventory and Host.Moments. Host.Moments is cleared before an action and
 * then searched for panels shown during it. ToBed sets energy to a fixed level and answers the
 * Sleep choice, so one call runs a whole night.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DayTests : GameTest
{
    /// <summary>
    /// The cat's sprite name stands for its mood, for example "Home/cat_ok".
    /// </summary>
    static string CatMood { get { return Host.Find("Cat").GetComponent<SpriteRenderer>().sprite.name; } }

    /// <summary>
    /// These are the names of the items from slot 40 onward (the shop shelf), joined with commas so
    /// that two shelves compare as strings.
    /// </summary>
    static string Shop { get { return string.Join(",", Inventory.Instance.inventoryItems.Skip(40).Select(i => i.itemName)); } }

    // Tired out, goes to bed; returns the morning's screen
    string ToBed()
    {
        // This leaves 24 energy whatever it was. From 100 it spends 76, the smallest spend at
        // which SleepOffersTheBedOnlyWhenTired finds the bed offered.
        GameData.UseEnergy(GameData.Energy - 24);
        // Only moments of this night remain for the caller to search.
        Host.Moments.Clear();
        Input("click Sleep");
        return Input("click Go to bed");
    }

    [Theory]
    [InlineData(75, false)]
    [InlineData(76, true)]
    public void SleepOffersTheBedOnlyWhenTired(int spent, bool bed)
    {
        NewGame();
        GameData.UseEnergy(spent);
        string screen = Input("click Sleep");
        Assert.Contains("panels: WideChoicePanel", screen);
        Assert.Equal(bed, screen.Contains("Go to bed"));
        Input("click Not yet");
        Assert.False(GameManager.instance.choiceWidePanel.gameObject.activeSelf);
        Assert.Equal(1, GameData.Day);
    }

    [Theory]
    [InlineData(true, 100, "eat_apple")]
    [InlineData(false, 25, "hungry")]
    public void GoingToBedStartsTheNextDay(bool apple, int energy, string sound)
    {
        NewGame();
        // Without the apple, the night is expected to end at 25 energy with the hungry sound
        // instead of 100 with eat_apple.
        if (!apple) { Inventory.Instance.RemoveApple(); }
        string shop = Shop;
        // Emptying slot 41 and zeroing slot 40's count lets the asserts below see the night
        // restore the shelf: the same names as before and 8 in slot 40.
        Inventory.Instance.inventoryItems[41] = new Item();
        GameData.SetSlotItemCount(40, 0);
        var sounds = new List<string>();
        // Every output line is collected. Sounds show up as lines ending in "Sfx/" plus the clip
        // name.
        Engine.Output = sounds.Add;
        ToBed();
        Assert.Contains(Host.Moments, m => m.Contains("panels: SleepPanel"));
        Assert.Contains(sounds, s => s.EndsWith("Sfx/" + sound));
        Assert.Equal(2, GameData.Day);
        Assert.Equal(energy, GameData.Energy);
        Assert.Equal(0, GameData.Apples);
        Assert.Equal(shop, Shop);
        Assert.Equal(8, GameData.GetSlotItemCount(40));
        // Restart reboots on the same save folder, so day 2 there shows that the night was saved.
        Restart();
        Assert.Equal(2, GameData.Day);
    }

    [Theory]
    [InlineData("37,38,39,40", 0, 0, "I dreamt of an old wisewoman", "event_3_unlocked", 100)]
    [InlineData("", 5, 0, "My sister came by", "event_9_unlocked", 100)]
    [InlineData("", 0, 9, "Ten days in a row", "event_10_unlocked", 300)]
    public void EventsComeInTheMorning(string crafted, int hungry, int fed, string text, string flag, int energy)
    {
        NewGame();
        // RemoveEmptyEntries makes an empty string set no flag at all.
        foreach (string id in crafted.Split(',', System.StringSplitOptions.RemoveEmptyEntries)) { GameData.SetFlag("crafted_id" + id); }
        // The counters are set one night short of the event. Five hungry days plus this apple-less
        // night gives event 9, and nine fed days plus this night gives "Ten days in a row" with
        // 300 energy.
        if (hungry > 0) { Inventory.Instance.RemoveApple(); }
        GameData.hungryDayInARow = hungry;
        GameData.notHungryDayInARow = fed;
        // The text is searched in ToBed's morning screen and in every click of the dialogue that
        // follows.
        Assert.Contains(text, ToBed() + ClickThrough());
        Assert.True(GameData.GetFlag(flag));
        Assert.Equal(energy, GameData.Energy);
    }

    [Theory]
    [InlineData("End the game", "MainMenu")]
    [InlineData("Keep playing", "HomeScreen")]
    public void TheEndingLetsTheGameEndOrGoOn(string choice, string screen)
    {
        NewGame();
        GameData.SetEventFlag("eventflag_end");
        // With eventflag_end set, the ending comes that night, and its choice leads to MainMenu or
        // back to HomeScreen.
        Assert.Contains("Every potion and every dish", ToBed() + ClickThrough());
        Assert.True(GameData.GetFlag("eventflag_end_unlocked"));
        Input("click " + choice);
        Assert.Equal(screen, Screen);
    }

    [Fact]
    public void AllFourEventsEarnedPlayTheLastAtBedtime()
    {
        NewGame();
        foreach (int n in new[] { 1, 2, 3, 4 }) { GameData.SetEventFlag("eventflag_" + n); }
        // Energy is still full here, so the bed would not be offered. Clicking Sleep alone still
        // plays event 4, moves to day 2 and leaves the choice panel closed.
        Assert.Contains("Every rare potion is in my book.", Input("click Sleep") + ClickThrough());
        Assert.True(GameData.GetFlag("event_4_unlocked"));
        Assert.Equal(2, GameData.Day);
        Assert.False(GameManager.instance.choiceWidePanel.gameObject.activeSelf);
    }

    [Fact]
    public void PlayingWithTheCatCheersItUp()
    {
        NewGame();
        Host.Moments.Clear();
        Assert.Contains("Play with the cat", Input("click Cat"));
        Input("click Play with the cat");
        Assert.Contains(Host.Moments, m => m.Contains("panels: CatPlayPanel"));
        // The first play raises energy from 100 to 110. The mood is ok after the play and happy
        // after the night.
        Assert.Equal(110, GameData.Energy);
        Assert.Equal(1, GameData.catPlayed);
        Assert.Equal("Home/cat_ok", CatMood);
        ToBed();
        Assert.Equal("Home/cat_happy", CatMood);
    }

    [Theory]
    [InlineData(3, 85)]
    [InlineData(9, 75)]
    public void TheCatCostsMoreTheMoreItIsTired(int plays, int energy)
    {
        NewGame();
        for (int i = 0; i < plays; i++) { GameData.PlayCat(); }
        Input("click Cat", "click Play with the cat");
        Assert.Equal(energy, GameData.Energy);
        Assert.Equal("Home/cat_tired", CatMood);
    }

    [Fact]
    public void TooLittleEnergyForTheCat()
    {
        NewGame();
        for (int i = 0; i < 3; i++) { GameData.PlayCat(); }
        // After 3 plays, spending 86 leaves 14. That is one short of the 15 the fourth play costs
        // above, so the cat is refused and catPlayed stays 3.
        GameData.UseEnergy(86);
        Assert.Contains("too tired to play with the cat", Input("click Cat"));
        Assert.False(GameManager.instance.choiceWidePanel.gameObject.activeSelf);
        Assert.Equal(3, GameData.catPlayed);
    }

    [Fact]
    public void TheTwentiethPlayMakesFriends()
    {
        NewGame();
        for (int i = 0; i < 19; i++) { GameData.PlayCat(); }
        Host.Moments.Clear();
        Input("click Cat");
        Assert.Contains("The cat purrs", Input("click Play with the cat") + ClickThrough());
        Assert.True(GameData.GetFlag("event_12_unlocked"));
        // No moment is recorded, so the play panel seen on an ordinary play does not appear for
        // the twentieth play.
        Assert.Empty(Host.Moments);
    }

    [Theory]
    [InlineData("", "NoviceText", "Novice")]
    [InlineData("3", "SchoolgirlText", "Schoolgirl")]
    [InlineData("24", "HerbalistText", "Herbalist")]
    [InlineData("123", "WisewomanText", "Wisewoman")]
    [InlineData("1234", "WitchText", "Witch")]
    public void TheRankPanelPointsAtTheRank(string events, string label, string rank)
    {
        NewGame();
        // Each digit is an event number whose unlock flag is set. For example, "24" sets two
        // flags, giving rank 2, Herbalist.
        foreach (char n in events) { GameData.SetFlag("event_" + n + "_unlocked"); }
        Input("click Window");
        Assert.Equal(events.Length, GameData.Rank);
        Assert.Contains("RankText: " + rank, Input("click RankButton"));
        RankPanelController panel = GameManager.instance.rankPanel.GetComponent<RankPanelController>();
        Text[] texts = { panel.noviceText, panel.schoolgirlText, panel.herbalistText, panel.wisewomanText, panel.witchText };
        // Only the current rank's label is white and the rest are grey. The pointer shares that
        // label's y position.
        foreach (Text text in texts) { Assert.Equal(text.name == label ? Color.white : Color.grey, text.color); }
        Assert.Equal(texts.Single(t => t.name == label).rectTransform.anchoredPosition.y, panel.pointerImage.rectTransform.anchoredPosition.y);
    }

    [Theory]
    [InlineData(true, 0, 5)]
    [InlineData(false, 5, 0)]
    public void ANewDayCountsHungryAndFedDays(bool apple, int hungry, int fed)
    {
        NewGame();
        if (!apple) { Inventory.Instance.RemoveApple(); }
        GameData.hungryDayInARow = 3;
        GameData.notHungryDayInARow = 3;
        // Starting from 3 and 3, two days with an apple give 0 hungry and 5 fed days; without it
        // they give 5 and 0. Either way, the cat's tiredness is back to 0.
        GameData.PlayCat();
        GameData.SetNextDay();
        GameData.SetNextDay();
        Assert.Equal(3, GameData.Day);
        Assert.Equal(hungry, GameData.hungryDayInARow);
        Assert.Equal(fed, GameData.notHungryDayInARow);
        Assert.Equal(0, GameData.TiredOfCat);
    }
}
