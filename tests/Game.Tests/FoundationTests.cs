using UnityEngine;
using Xunit;

public class FoundationTests
{
    [Fact]
    public void StartUpLoadsTheUIAndShowsTheLoginScreen()
    {
        World.Start();
        Assert.Equal("Login", World.ScreenName);
        Assert.NotNull(Object.FindObjectOfType<InitCoroutine>());
        Assert.NotNull(Object.FindObjectOfType<xData>());
        Assert.Null(GameObject.Find("LoadingHelper"));
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void ThePlayersNameIsSavedAndReadBackByTheNextRun()
    {
        var dir = World.Start();
        Commands.Type("UI/Login/NameInput", "Alice");
        Commands.Click("UI/Login/FreeButton");
        Assert.Equal("MainMenu", World.ScreenName);
        World.Restart(dir);
        Assert.Equal("Alice", World.Text("UI/Login/NameInput/Label"));
        Assert.Equal("Alice", xDataPrefs.Get<string>("UserDocument", "PlayerName", null));
    }

    [Fact]
    public void StoredNumbersKeepTheirShiftedForm()
    {
        var dir = World.Start();
        GameController.PlusOrMinusPlayerCash(50);
        World.Restart(dir);
        Assert.Equal(150u, GameController.PlayerCash);
        Assert.Equal((150ul << 8) + 1, xDataPrefs.Get<ulong>("UserDocument", "PlayerCash", 0));
    }
}
