/*
 * Checks game rules without the UI: CanCombine results for ingredient codes, event flags that turn
 * on at counter thresholds, deduplication and order of the recipe lists, the lower bounds of money
 * and energy, and the coin word forms in two languages.
 */
using SmartLocalization;
using Xunit;

public class RulesTests : GameTest
{
    [Theory]
    [InlineData("M", "E", 18)]
    [InlineData("_2", "_1", 31)]
    [InlineData("_1", "_1", 996)]
    [InlineData("_", "5", 997)]
    [InlineData("X", "S", 998)]
    [InlineData("S", "Z", 999)]
    [InlineData("Z", "EFM", 1000)]
    [InlineData("FM", "Z", 1000)]
    [InlineData("K", "P", 1001)]
    [InlineData(null, "1", -1)]
    [InlineData("", "1", -1)]
    [InlineData("-E", "M", -1)]
    [InlineData("_1", "2", -1)]
    [InlineData("A", "S", -1)]
    public void CanCombineFindsTheResult(string first, string second, int result)
    {
        // A result of -1 means the pair does not combine. Null and empty first codes return -1
        // rather than throwing. "FM","Z" and "Z","EFM" both give 1000, while "_1","2" fails even
        // though "_1","_1" succeeds.
        Assert.Equal(result, CraftController.CanCombine(first, second));
    }

    [Fact]
    public void EventFlagsAreSetAtTheirThresholds()
    {
        // Three crafted flags are not enough. eventflag_1 turns on when the fourth one,
        // crafted_id30, is set.
        GameData.SetFlag("crafted_id27");
        GameData.SetFlag("crafted_id28");
        GameData.SetFlag("crafted_id29");
        Assert.False(GameData.GetEventFlag("eventflag_1"));
        GameData.SetFlag("crafted_id30");
        Assert.True(GameData.GetEventFlag("eventflag_1"));

        // The counter is written directly, so UpdateEventFlags must be called to re-check it. A
        // value of 5 stays below the threshold and 6 sets eventflag_9.
        GameData.hungryDayInARow = 5;
        GameData.UpdateEventFlags();
        Assert.False(GameData.GetEventFlag("eventflag_9"));
        GameData.hungryDayInARow = 6;
        GameData.UpdateEventFlags();
        Assert.True(GameData.GetEventFlag("eventflag_9"));

        // Nineteen plays leave eventflag_12 off, and the twentieth sets it.
        for (int i = 0; i < 19; i++)
        {
            GameData.PlayCat();
        }
        Assert.False(GameData.GetEventFlag("eventflag_12"));
        GameData.PlayCat();
        Assert.True(GameData.GetEventFlag("eventflag_12"));
    }

    [Fact]
    public void RecipesAreKeptOnceAndSorted()
    {
        // The second 27 recipe lists the same ingredients in swapped order and is kept only once.
        // The list is ordered by sortId, so 27 comes before 31, and the unique potion count is 2.
        GameData.AddCraftRecipe(31, 27, 28, 31);
        GameData.AddCraftRecipe(27, 13, 5, 27);
        GameData.AddCraftRecipe(27, 5, 13, 27);
        Assert.Equal(new[] { 27, 31 }, GameData.CraftRecipes.ConvertAll(r => r.sortId));
        Assert.Equal(2, GameData.UnicPotionsCount);

        // Four bad recipes with first argument 54 produce three entries: 2,10 and 10,2 count as
        // one. The stored sort ids 10, 12 and 54 are not simply the first argument.
        GameData.AddBadRecipe(54, 2, 3, 54);
        GameData.AddBadRecipe(54, 13, 12, 54);
        GameData.AddBadRecipe(54, 2, 10, 54);
        GameData.AddBadRecipe(54, 10, 2, 54);
        Assert.Equal(new[] { 10, 12, 54 }, GameData.BadRecipes.ConvertAll(r => r.sortId));
    }

    [Fact]
    public void MoneyAndEnergyNeverGoNegative()
    {
        // The game starts with 5 money and 100 energy. A spend larger than the balance returns
        // false and leaves the value unchanged, and spending exactly the balance reaches 0.
        Assert.False(GameData.UseMoney(6));
        Assert.Equal(5, GameData.Money);
        Assert.True(GameData.UseMoney(5));
        Assert.Equal(0, GameData.Money);

        Assert.False(GameData.UseEnergy(101));
        Assert.Equal(100, GameData.Energy);
        Assert.True(GameData.UseEnergy(100));
        Assert.Equal(0, GameData.Energy);
    }

    [Theory]
    [InlineData("ru", 1, "1 монета")]
    [InlineData("ru", 2, "2 монеты")]
    [InlineData("ru", 5, "5 монет")]
    [InlineData("ru", 11, "11 монет")]
    [InlineData("ru", 21, "21 монета")]
    [InlineData("ru", 22, "22 монеты")]
    [InlineData("ru", 25, "25 монет")]
    [InlineData("en", 1, "1 coin")]
    [InlineData("en", 2, "2 coins")]
    public void CoinsCounterUsesTheWordForm(string language, int number, string text)
    {
        // The Russian rows follow the usual plural rule: 1 and 21 take the singular, 2 and 22 the
        // few-form, and 5, 11 and 25 the many-form, with 11 as the teen exception to ending in 1.
        LanguageManager.Instance.ChangeLanguage(language);
        Assert.Equal(text, LanguageManagerOld.GetCoinsCounter(number));
    }
}
