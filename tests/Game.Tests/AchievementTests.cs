/*
 * Drives the achievement and statistics logic through a started world and checks the achievement
 * models, the drop-down message, what the leaderboard button writes to the console and what
 * reaches DummyClient. Each test first calls World.ToMenu to reach the main menu as Alice. Tests
 * that restart keep the directory it returns and pass it to World.Restart, so saved progress is
 * read back. The helpers look up an achievement by type, read the drop-down label and capture
 * console output around an action.
 */
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using UnityEngine;
using Xunit;

public class AchievementTests
{
    /// <summary>
    /// Searches AchievementManager.Instance's achievements for the first model whose Type matches,
    /// so each test reads the live counters rather than a copy it built itself.
    /// </summary>
    static AchievementModel Achievement(AchievementType type)
    {
        return AchievementManager.Instance.Achievements.Find(a => a.Type == type);
    }

    static string DropDown
    {
        get { return UIMessage.Instance.DropDownMessageLabel.text; }
    }

    /// <summary>
    /// Swaps Console.Out for a StringWriter while the action runs and returns everything written.
    /// The finally block puts the previous writer back even when the action throws, so a failed
    /// click cannot leave later tests writing into a discarded buffer.
    /// </summary>
    static string Output(Action action)
    {
        var was = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(was);
        }
        return text.ToString();
    }

    [Fact]
    public void EachReportAdvancesItsAchievementAndACompletedOneIsShownAndSentToTheGamesService()
    {
        World.ToMenu("Alice");
        // One kill on Map01 with the flag true and the enemy name Runner; the all-game kill
        // counter is expected to read 1 after it.
        MissionManager.SimpleReportEnemyKills(GameMap.Map01, 1, true, "Runner");
        Assert.Equal(1, Achievement(AchievementType.KillAnyZombiesCountInAllGame).Current);
        // The second identical report brings the Runner kills to 2, so the drop-down is expected
        // to name that achievement as complete.
        MissionManager.SimpleReportEnemyKills(GameMap.Map01, 1, true, "Runner");
        Assert.Equal("Kill 2 Runner complete!", DropDown);
        AchievementManager.SimpleReportSurvivorSaves(2);
        // Three purchased guns and the completed first Map01 mission each complete their own
        // achievement, and ReportToValue sets the top-level gun achievement for bq01 straight to
        // 2.
        PlayerInfo.PurchasedGuns = 3;
        MissionManager.Complete(MissionManager.Instance[GameMap.Map01][0]);
        AchievementManager.ReportToValue(AchievementType.GunXReachesTheTopLevel, 2, "bq01");
        // After 20 seconds the label is expected to hold the last completion reported, AK47 at
        // level 2, rather than an earlier one.
        Commands.Wait(20);
        Assert.Equal("AK47 reaches level 2 complete!", DropDown);
        // The keys are compared as an ordered sequence, so this also checks that completions reach
        // the games service in the order they happened, each at 100 percent.
        Assert.Equal(new[] { "ach_kill_runner", "ach_headshot_2", "ach_save_2", "ach_guns_3", "ach_mission_1", "ach_bq01_top" }, DummyClient.Achievements.Keys);
        Assert.All(DummyClient.Achievements.Values, p => Assert.Equal(100d, p));
        // Two kills in one game are not enough for the single-game kill achievement.
        Assert.False(Achievement(AchievementType.KillAnyZombiesCountInOneGame).IsCompleted);
    }

    [Fact]
    public void ProgressAndCompletionSurviveARestartAndPerGameCountersStartAgainEachGame()
    {
        var dir = World.ToMenu("Alice");
        MissionManager.SimpleReportEnemyKills(GameMap.Map01, 2, false, "Walker");
        AchievementManager.SimpleReportSurvivorSaves(2);
        // Restarting from the saved directory reloads progress: both kill counters read 2 and the
        // save-two-survivors achievement stays complete.
        World.Restart(dir);
        Assert.Equal(2, Achievement(AchievementType.KillAnyZombiesCountInAllGame).Current);
        Assert.Equal(2, Achievement(AchievementType.KillAnyZombiesCountInOneGame).Current);
        Assert.True(Achievement(AchievementType.ProtectAnySurvivorsCountInAllGame).IsCompleted);
        // Once that achievement is complete, a further report of 5 saves is expected to leave
        // Current at 2.
        AchievementManager.SimpleReportSurvivorSaves(5);
        Assert.Equal(2, Achievement(AchievementType.ProtectAnySurvivorsCountInAllGame).Current);

        // ResetInOneGameMission starts the per-game counter over: two new kills do not complete it
        // and a third does, so its target is 3.
        AchievementManager.ResetInOneGameMission();
        MissionManager.SimpleReportEnemyKills(GameMap.Map01, 2, false, "Walker");
        Assert.False(Achievement(AchievementType.KillAnyZombiesCountInOneGame).IsCompleted);
        MissionManager.SimpleReportEnemyKills(GameMap.Map01, 1, false, "Walker");
        Assert.True(Achievement(AchievementType.KillAnyZombiesCountInOneGame).IsCompleted);
        // Resetting after completion keeps Current at 3, and by the end DummyClient holds only the
        // per-game kill completion.
        AchievementManager.ResetInOneGameMission();
        Assert.Equal(3, Achievement(AchievementType.KillAnyZombiesCountInOneGame).Current);
        Assert.Equal(new[] { "ach_kill_3_one_game" }, DummyClient.Achievements.Keys);
    }

    [Fact]
    public void StatisticsAreKeptAcrossRestartsAndEachGoesToItsLeaderboard()
    {
        var dir = World.ToMenu("Alice");
        // A fresh profile is expected to start with 2 purchased guns.
        Assert.Equal(2, PlayerInfo.PurchasedGuns);
        // Setting 500 and then 300 leaves 500, so BestScores only rises.
        PlayerInfo.BestScores = 500;
        PlayerInfo.BestScores = 300;
        PlayerInfo.ZombiesKilledInTotal += 7;
        PlayerInfo.PurchasedGuns++;
        // Adding 300 experience is enough to raise the level-up alert.
        GameController.PlusPlayerExp(300);
        Assert.Equal("Level up!", World.Text("UI/Messages/Alert/Label"));
        // The leaderboard button writes each leaderboard id with its value to the console; the
        // plain YOUR_LEADERBOARD_ID entry reads 1 here.
        var shown = Output(() => Commands.Click("UI/MainMenu/LeaderBoard"));
        Assert.Contains("YOUR_BEST_SCORE_LEADERBOARD_ID: 500", shown);
        Assert.Contains("YOUR_TOTAL_KILL_LEADERBOARD_ID: 7", shown);
        Assert.Contains("YOUR_GUNS_COUNT_LEADERBOARD_ID: 3", shown);
        Assert.Contains("YOUR_LEADERBOARD_ID: 1", shown);
        World.Restart(dir);
        Assert.Equal(500, PlayerInfo.BestScores);
        Assert.Equal(7, PlayerInfo.ZombiesKilledInTotal);
        Assert.Equal(3, PlayerInfo.PurchasedGuns);
    }

    [Fact]
    public void WhileSignedOutReportsAreDroppedAndTheLeaderboardButtonSignsInFirst()
    {
        World.ToMenu("Alice");
        Assert.True(Social.localUser.authenticated);
        // With sign-in made to fail, activating the platform again leaves the player signed out,
        // so neither the score nor the survivor report may reach DummyClient.
        DummyClient.signInFails = true;
        GooglePlayGames.PlayGamesPlatform.Activate();
        PlayerInfo.BestScores = 100;
        AchievementManager.SimpleReportSurvivorSaves(2);
        Assert.Empty(DummyClient.Scores);
        Assert.Empty(DummyClient.Achievements);
        // A failed sign-in from the button must print no leaderboard list.
        Assert.DoesNotContain("Leaderboards", Output(() => Commands.Click("UI/MainMenu/LeaderBoard")));

        // Once sign-in succeeds, the same button signs in and then lists the leaderboards, and a
        // later best score goes straight to its board.
        DummyClient.signInFails = false;
        var shown = Output(() => Commands.Click("UI/MainMenu/LeaderBoard"));
        Assert.Contains("sign-in succeeded", shown);
        Assert.Contains("Leaderboards: (none)", shown);
        PlayerInfo.BestScores = 200;
        Assert.Equal(200, DummyClient.Scores["YOUR_BEST_SCORE_LEADERBOARD_ID"]);
    }
}
