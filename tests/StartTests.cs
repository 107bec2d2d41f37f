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
}
