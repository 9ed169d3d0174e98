/*
 * Drives the map and mission screens, and calls MissionManager directly, to check map selection,
 * the once-a-day daily map, paid skips, completed missions and kill counting. ToMap logs in and
 * opens the map screen, returning the save directory for restarts. MissionManager holds three
 * current missions per map, indexed by GameMap. Kills reported to it update those missions and a
 * global achievement, and the tests show both kept across a restart. Cash values follow from a new
 * save's 100 coins.
 */
using System;
using UnityEngine;
using Xunit;

public class MapMissionTests
{
    static string ToMap()
    {
        var dir = World.Start();
        Commands.Click("UI/Login/FreeButton");
        Commands.Click("UI/MainMenu/SinglePlayer");
        return dir;
    }

    [Fact]
    public void MapSelectionShowsTheMapsMissionsAndBackReturns()
    {
        World.Start();
        // Opening the map screen lowers both pack counters from 3 and 2 to 1.
        SaleAddition.NewPack = 3;
        SaleAddition.EpicPack = 2;
        Commands.Click("UI/Login/FreeButton");
        Commands.Click("UI/MainMenu/SinglePlayer");
        Assert.Equal(1, SaleAddition.NewPack);
        Assert.Equal(1, SaleAddition.EpicPack);
        Commands.Click("UI/Map/Map01");
        Assert.Equal("Mission", World.ScreenName);
        Assert.Equal("Map01", GameObject.Find("UI/Mission/MapImage").GetComponent<UISprite>().spriteName);
        // Each row shows its description with progress and its reward kind. Row 1 pays 2 and shows
        // only the diamond icon.
        Assert.Equal("Kill zombies 0/3", World.Text("UI/Mission/Row0/Description"));
        Assert.Equal("Kill Runner 0/2", World.Text("UI/Mission/Row1/Description"));
        Assert.Equal("Head shots 0/1", World.Text("UI/Mission/Row2/Description"));
        Assert.Equal("2", World.Text("UI/Mission/Row1/Reward"));
        Assert.True(World.Active("UI/Mission/Row0/Coins") && World.Active("UI/Mission/Row1/Diamonds") && World.Active("UI/Mission/Row2/Exp"));
        Assert.False(World.Active("UI/Mission/Row1/Coins") || World.Active("UI/Mission/Row1/Exp"));
        // Clicking the mission background returns to the map screen.
        Commands.Click("UI/Mission/Bg");
        Assert.Equal("Map", World.ScreenName);
        // Only the first entry caps the packs.
        SaleAddition.NewPack = 3;
        Commands.Click("UI/Map/Back");
        Commands.Click("UI/MainMenu/SinglePlayer");
        Assert.Equal(3, SaleAddition.NewPack);
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void TheDailyMapCanBePlayedOnceADay()
    {
        var dir = ToMap();
        Assert.True(GameObject.Find("UI/Map/DailyMap").GetComponent<UIButton>().isEnabled);
        // Choosing the daily entry sets the current map to DailyMap, and starting the game uses up
        // the day's play.
        Commands.Click("UI/Map/DailyMap");
        Assert.Equal(GameMap.DailyMap, GameController.CurrentPlayingMap);
        Commands.Click("UI/Mission/Continue");
        GameController.StartTheGame();
        Assert.False(DailyUtility.DailyAvliable());

        World.Restart(dir);
        Commands.Click("UI/Login/FreeButton");
        Commands.Click("UI/MainMenu/SinglePlayer");
        // After a restart, the daily button is disabled and clicking it leaves the map screen in
        // place.
        Assert.False(GameObject.Find("UI/Map/DailyMap").GetComponent<UIButton>().isEnabled);
        Commands.Click("UI/Map/DailyMap");
        Assert.Equal("Map", World.ScreenName);

        // The next day.
        xDataPrefs.Set("Daily", "LastDay", DateTime.Now.Date.AddDays(-1));
        xDataPrefs.SaveAll();
        World.Restart(dir);
        Commands.Click("UI/Login/FreeButton");
        Commands.Click("UI/MainMenu/SinglePlayer");
        Assert.True(GameObject.Find("UI/Map/DailyMap").GetComponent<UIButton>().isEnabled);
    }

    [Fact]
    public void SkippingTakesThePriceAndShowsTheNextMissionOrOffersTheStore()
    {
        ToMap();
        Commands.Click("UI/Map/Map01");
        Commands.Click("UI/Mission/Row0/Skip");
        // 100 - 20 = 80. The skipped row takes the next mission, and the row is back at its
        // resting position.
        Assert.Equal("Skip this mission for 20 coins?", World.Text("UI/Messages/Conform/Label"));
        Commands.Click("UI/Messages/Conform/OK");
        Assert.Equal(80u, GameController.PlayerCash);
        Assert.Equal("Kill zombies 0/10", World.Text("UI/Mission/Row0/Description"));
        Assert.Equal(Vector3.zero, GameObject.Find("UI/Mission/Row0").transform.localPosition);

        // 80 - 70 leaves 10 coins, below the 20-coin price. The skip is refused, the row keeps its
        // mission, and OK on the not-enough-coins dialog opens the store.
        GameController.PlusOrMinusPlayerCash(-70);
        Commands.Click("UI/Mission/Row0/Skip");
        Commands.Click("UI/Messages/Conform/OK");
        Assert.Equal(10u, GameController.PlayerCash);
        Assert.Equal("Kill zombies 0/10", World.Text("UI/Mission/Row0/Description"));
        Assert.Equal(Localization.Get("NotEnoughCoins"), World.Text("UI/Messages/Conform/Label"));
        Commands.Click("UI/Messages/Conform/OK");
        Assert.Equal("Store", World.ScreenName);
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void CompletedMissionsPlayTheirEffectInTurnPayAndMoveOn()
    {
        ToMap();
        // Four Map01 kills, one of them a Runner head shot, are enough for row 0's 3 kills and row
        // 2's one head shot, but not for row 1's two Runners.
        MissionManager.SimpleReportEnemyKills(GameMap.Map01, 3, false, "Walker");
        MissionManager.SimpleReportEnemyKills(GameMap.Map01, 1, true, "Runner");
        // The click is sent as a raw OnClick so the timed effects can be stepped. Row 0's
        // completion shows by 0.3 s while row 2's is still waiting, and row 2's shows by 0.8 s.
        UICamera.Notify(GameObject.Find("UI/Map/Map01"), "OnClick", null);
        StandIn.Run(0.3f);
        Assert.True(World.Active("UI/Mission/Row0/Complete"));
        Assert.False(World.Active("UI/Mission/Row2/Complete"));
        StandIn.Run(0.5f);
        Assert.True(World.Active("UI/Mission/Row2/Complete"));
        // Once settled, the rewards are paid (150 coins and 300 exp in total). Completed rows take
        // new missions, and row 1 keeps its 1/2 progress.
        Commands.Settle();
        Assert.Equal(150u, GameController.PlayerCash);
        Assert.Equal(300u, GameController.PlayerExp);
        Assert.Equal("Kill zombies 0/10", World.Text("UI/Mission/Row0/Description"));
        Assert.Equal("Kill Runner 1/2", World.Text("UI/Mission/Row1/Description"));
        Assert.Equal("Kill zombies 0/3", World.Text("UI/Mission/Row2/Description"));
        Assert.True(AchievementManager.Instance.Achievements.Find(a => a.Type == AchievementType.AccomplishedMission).IsCompleted);
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void ContinueOpensTheLoadout()
    {
        ToMap();
        Commands.Click("UI/Map/Map02");
        Commands.Click("UI/Mission/Continue");
        Assert.Equal("ChooseGun", World.ScreenName);
        Assert.Equal(GameMap.Map02, GameController.CurrentPlayingMap);
    }

    [Fact]
    public void KillsCountForTheMatchingMissionsOfTheirMapOnlyAndAreKept()
    {
        var dir = ToMap();
        // Row 0 counts every kill on its map (2), row 1 only Runners (1) and row 2 only head shots
        // (0). The Map02 head-shot Runner counts for all three Map02 rows and for the all-maps
        // kill achievement, which reaches 3.
        MissionManager.SimpleReportEnemyKills(GameMap.Map01, 1, false, "Walker");
        MissionManager.SimpleReportEnemyKills(GameMap.Map01, 1, false, "Runner");
        MissionManager.SimpleReportEnemyKills(GameMap.Map02, 1, true, "Runner");
        var map01 = MissionManager.Instance[GameMap.Map01];
        Assert.Equal(new[] { 2, 1, 0 }, new[] { map01[0].Current, map01[1].Current, map01[2].Current });
        var kill = AchievementManager.Instance.Achievements.Find(a => a.Type == AchievementType.KillAnyZombiesCountInAllGame);
        Assert.Equal(3, kill.Current);
        // After the restart, both maps keep their progress.
        World.Restart(dir);
        var map02 = MissionManager.Instance[GameMap.Map02];
        Assert.Equal(new[] { 1, 1, 1 }, new[] { map02[0].Current, map02[1].Current, map02[2].Current });
        Assert.Equal(2, MissionManager.Instance[GameMap.Map01][0].Current);
    }

    [Fact]
    public void SkippingNeverShowsAMissionTwiceAndTheListStartsOver()
    {
        ToMap();
        var seen = "";
        for (int i = 0; i < 4; i++)
        {
            bool ok;
            // Skip is called directly, returning the replacement mission and reporting success
            // through ok. Each call costs 20 coins, so four skips take 100 down to 20.
            var next = MissionManager.Skip(MissionManager.Instance[GameMap.Map01][1], out ok);
            var shown = MissionManager.Instance[GameMap.Map01];
            // The replacement takes the skipped row's place and never duplicates another shown
            // mission.
            Assert.Same(next, shown[1]);
            Assert.Equal(3, new System.Collections.Generic.HashSet<MissionModel>(shown).Count);
            seen += next.id + " ";
        }
        // The replacements alternate between two ids, so once they are used up the list starts
        // over.
        Assert.Equal("Map01Kill10 Map01Runner Map01Kill10 Map01Runner ", seen);
        Assert.Equal(20u, GameController.PlayerCash);
    }
}
