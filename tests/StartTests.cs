using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartGoesFromLoaderToMainMenu()
    {
        Assert.Equal("MainMenu", Engine.LoadedScene);
        Assert.Equal("MainMenu", Screen);
        Assert.Null(GameObject.Find("LoadingIndicator"));
        Assert.Null(GameObject.Find("ContinueButton"));
    }

    [Fact]
    public void NewGameEndsOnTheHomeScreen()
    {
        NewGame();
        Assert.Equal(1, GameData.Day);
        Assert.Equal(100, GameData.Energy);
        Assert.Equal(5, GameData.Money);
    }
}
