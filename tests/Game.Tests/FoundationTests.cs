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
    public void ALoadRequestedWhenALoadEndsLoadsItsOwnScene()
    {
        World.Start();
        // The completion callback asks for Map02 while Map01's load is ending; a second later the
        // loaded scene must be Map02.
        LoadingManager.LoadLevel("Map01", true, null, null, () => LoadingManager.LoadLevel("Map02"));
        StandIn.Run(1f);
        Assert.Equal("Map02", StandIn.LoadedScene);
    }

    [Fact]
    public void TimersCountOnlyTheirRunningTimeThroughPausesAndRestarts()
    {
        World.Start();
        int fired = 0;
        // Loop timer with a one-second period. After Start, Pause2 and Restart, 1.2 seconds fire
        // it once; the two seconds spent paused do not count, and the second firing comes within
        // one second of running after Start.
        var timer = InitCoroutine.Timer(1f, () => fired++, ICTType.Loop);
        timer.Start();
        timer.Pause2();
        timer.Restart();
        StandIn.Run(1.2f);
        Assert.Equal(1, fired);
        timer.Pause2();
        timer.Pause();
        StandIn.Run(2f);
        timer.Start();
        StandIn.Run(0.5f);
        Assert.Equal(1, fired);
        StandIn.Run(0.5f);
        Assert.Equal(2, fired);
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
        // Cash starts at 100, so adding 50 gives 150. The stored value is 150 shifted left by 8
        // plus 1, which is 38401.
        GameController.PlusOrMinusPlayerCash(50);
        World.Restart(dir);
        Assert.Equal(150u, GameController.PlayerCash);
        Assert.Equal((150ul << 8) + 1, xDataPrefs.Get<ulong>("UserDocument", "PlayerCash", 0));
    }

    [Fact]
    public void SavedValuesOfEveryTypeAndKeyAreReadBack()
    {
        var dir = World.Start();
        var day = new System.DateTime(2026, 12, 13, 8, 30, 0);
        xDataPrefs.Set("Test", "Count", 3);
        xDataPrefs.Set("Test", "Day", day);
        xDataPrefs.Set("Test", "Ratio", 0.25f);
        // The overload without a section is read back the same way, and a missing key returns the
        // default passed in.
        xDataPrefs.Set("Flag", true);
        World.Restart(dir);
        Assert.Equal(3, xDataPrefs.Get<int>("Test", "Count"));
        Assert.Equal(day, xDataPrefs.Get<System.DateTime>("Test", "Day"));
        Assert.Equal(0.25f, xDataPrefs.Get<float>("Test", "Ratio", 0f));
        Assert.True(xDataPrefs.Get<bool>("Flag", false));
        Assert.Equal("none", xDataPrefs.Get<string>("Test", "Missing", "none"));
    }
}
