using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>From the map screen through the missions and the loadout into a game.</summary>
    static string StartGame()
    {
        var dir = World.ToMenu();
        Commands.Click("UI/MainMenu/SinglePlayer");
        PlayOn(GameMap.Map01);
        return dir;
    }

    static void PlayOn(GameMap map)
    {
        Commands.Click("UI/Map/" + map);
        Commands.Click("UI/Mission/Continue");
        Commands.Click("UI/ChooseGun/Tutorial/Hide");
        Commands.Click("UI/ChooseGun/Start");
        // Half a second lets the game scene come up before the screen name is checked.
        Commands.Wait(0.5f);
        Assert.Equal("Gaming", World.ScreenName);
    }

    static EnemyAIWithNavAgent Enemy(string name)
    {
        return GameObject.Find(name).GetComponent<EnemyAIWithNavAgent>();
    }

    static void WaitFor(Func<bool> condition, float seconds = 60)
    {
        Assert.True(StandIn.RunUntil(condition, seconds));
    }

    static void KillAll()
    {
        // ToArray copies the enemies first, because a killed enemy is taken out of
        // GamingManager.Enemies while the loop is still running.
        foreach (var enemy in GamingManager.Enemies.Cast<EnemyAIWithNavAgent>().ToArray())
        {
            Commands.Shoot(enemy.name, 100, false);
        }
        WaitFor(() => World.ScreenName == "GameOver", 10);
    }

    [Fact]
    public void EnemiesGoForSurvivorsInRangeThenForTheBase()
    {
        StartGame();
        var doctor = GameObject.Find("Doctor").GetComponent<Survivor>();
        var zombie = Enemy("Zombie");
        // The zombie first heads for the point at z 5, and once it is in attack range it counts
        // against the doctor.
        Assert.Equal(new Vector3(0, 0, 5), zombie.GetComponent<NavMeshAgent>().destination);
        WaitFor(() => zombie.currentAIState == EnemyAIState.Attacking);
        Assert.Equal(1, doctor.EnemiesCount);
        Assert.True((zombie.transform.position - doctor.transform.position).magnitude <= zombie.AttackRange);
        // A hit on the attacker starts its blows again instead of adding a second run of them.
        Commands.Wait(0.5f);
        // A one-damage hit half a second into the attack, then 0.7 seconds more: the doctor must
        // still be alive, which fails if the hit had added a second run of blows.
        Commands.Shoot("Zombie", 1, false);
        Commands.Wait(0.7f);
        Assert.True(doctor.isAlive);
        WaitFor(() => !doctor.isAlive, 4);
        // Once the doctor is dead the zombie heads for the base building, and the fall of the base
        // brings up the Revive screen.
        WaitFor(() => zombie.GetComponent<NavMeshAgent>().destination == GamingManager.BaseBuilding.BuildingPosition, 3);
        WaitFor(() => World.ScreenName == "Revive");
        Assert.False(GamingManager.BaseBuilding.isAlive);
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void EnemiesRunTwiceAsFastOnTheDailyMap()
    {
        World.Start();
        GameController.CurrentPlayingMap = GameMap.DailyMap;
        // The UI goes to EmptyUIState before StartTheGame, so the daily map starts without the map
        // and mission screens.
        UIController.Instance.StateMachine.changeState<EmptyUIState>(true);
        GameController.StartTheGame();
        WaitFor(() => World.ScreenName == "Gaming", 5);
        var zombie = Enemy("Zombie");
        var agent = zombie.GetComponent<NavMeshAgent>();
        // The doubled daily-map speed must still hold after the hit slowdown wears off at 2.1
        // seconds and after a freeze and unfreeze.
        Assert.Equal(2 * zombie.MoveSpeed, agent.speed);
        Commands.Shoot("Zombie", 1, false);
        Commands.Wait(2.1f);
        Assert.Equal(2 * zombie.MoveSpeed, agent.speed);
        GamingManager.DoFreezeEnemies(true);
        GamingManager.DoFreezeEnemies(false);
        Assert.Equal(2 * zombie.MoveSpeed, agent.speed);
    }

    [Fact]
    public void ShotEnemiesSlowDownRecoverAndPayWhenKilled()
    {
        StartGame();
        var zombie = Enemy("Zombie");
        var agent = zombie.GetComponent<NavMeshAgent>();
        // A 4-damage hit puts the zombie in Damaged with speed 0; after 2.1 seconds it has its
        // move speed back.
        Commands.Shoot("Zombie", 4, false);
        Assert.Equal(EnemyAIState.Damaged, zombie.currentAIState);
        Assert.Equal(0, agent.speed);
        Commands.Wait(2.1f);
        Assert.Equal(zombie.MoveSpeed, agent.speed);
        Assert.NotEqual(EnemyAIState.Damaged, zombie.currentAIState);

        // A 6-damage headshot kills it: the kill pays 10 coins and 100 score, and it also moves
        // the total kills, the first Map01 mission and the headshot achievement to 1.
        Commands.Shoot("Zombie", 6, true);
        Assert.Equal("Dying", zombie.GetComponentInChildren<Animator>().lastTrigger);
        Assert.Equal(Localization.Get("msg-headshot"), World.Text("UI/Gaming/Message"));
        Assert.Equal("1", World.Text("UI/Gaming/Kills"));
        Assert.Equal("10", World.Text("UI/Gaming/Coins"));
        Assert.Equal("100", World.Text("UI/Gaming/Score"));
        Assert.Equal(1, PlayerInfo.ZombiesKilledInTotal);
        Assert.Equal(1, MissionManager.Instance[GameMap.Map01][0].Current);
        Assert.Equal(1, AchievementManager.Instance.Achievements.Find(a => a.Type == AchievementType.HeadShotKillAnyZombiesCountInInAllGame).Current);
        // After DyingTime the body is deactivated and removed from the enemy list.
        Commands.Wait(zombie.DyingTime + 0.1f);
        Assert.False(zombie.gameObject.activeSelf);
        Assert.DoesNotContain(zombie, GamingManager.Enemies);
    }

    [Fact]
    public void FrozenEnemiesStandStillAndAnExplosionLetsThemBePushed()
    {
        StartGame();
        var runner = Enemy("Runner");
        // While frozen, the runner stays in place for a second in the Freezing state; after
        // unfreezing it moves within half a second.
        GamingManager.DoFreezeEnemies(true);
        var at = runner.transform.position;
        Commands.Wait(1);
        Assert.Equal(at, runner.transform.position);
        Assert.Equal(EnemyAIState.Freezing, runner.currentAIState);
        GamingManager.DoFreezeEnemies(false);
        Commands.Wait(0.5f);
        Assert.NotEqual(at, runner.transform.position);

        // An explosion turns off the rigidbody's kinematic flag so physics can push the runner,
        // and the flag is back on after 2.1 seconds.
        runner.SetExploasion();
        Assert.False(runner.GetComponent<Rigidbody>().isKinematic);
        Commands.Wait(2.1f);
        Assert.True(runner.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void TheBarrelTakesDamageUntilItIsGone()
    {
        StartGame();
        var barrel = GameObject.Find("Barrel").GetComponent<ExplodingItemDamageHanlder>();
        Assert.Contains(barrel, GamingManager.ExplodingItems);
        // Two 15-damage shots: the first leaves the barrel alive, the second deactivates it and
        // removes it from ExplodingItems.
        Commands.Shoot("Barrel", 15, false);
        Assert.True(barrel.isAlive);
        Commands.Shoot("Barrel", 15, false);
        Assert.False(barrel.gameObject.activeSelf);
        Assert.DoesNotContain(barrel, GamingManager.ExplodingItems);
    }

    [Fact]
    public void WarningsShowTheSideOfEnemiesOutOfViewUntilTheyDieOrLeave()
    {
        StartGame();
        // Both warnings start on. The right one goes within five seconds while the runner is still
        // alive and more than 8 units from the right marker, and the left one goes half a second
        // after the zombie is killed.
        Assert.Equal("warning-left", World.Text("UI/Gaming/WarningLeft"));
        Assert.Equal("warning-right", World.Text("UI/Gaming/WarningRight"));
        WaitFor(() => GameObject.Find("UI/Gaming/WarningRight") == null, 5);
        Assert.True(Enemy("Runner").isAlive);
        Assert.True((Enemy("Runner").transform.position - GameObject.Find("WarningRight").transform.position).magnitude > 8);
        Assert.NotNull(GameObject.Find("UI/Gaming/WarningLeft"));
        Commands.Shoot("Zombie", 100, false);
        Commands.Wait(0.5f);
        Assert.Null(GameObject.Find("UI/Gaming/WarningLeft"));
    }

    [Fact]
    public void AFallenBaseIsRevivedFreeFirstThenWithAnItemOrAVideoElseTheGameIsLost()
    {
        StartGame();
        // Each WaitFor on this waits up to 60 seconds for the base to fall again.
        Func<bool> fallen = () => World.ScreenName == "Revive";
        WaitFor(fallen);
        var zombie = Enemy("Zombie");
        // While the Revive screen is up the zombie does not move.
        var at = zombie.transform.position;
        Commands.Wait(1);
        Assert.Equal(at, zombie.transform.position);
        // The first ReviveNow costs nothing, the second uses the single Xhp07 in stock, and the
        // third fall goes through ReviveFree, which counts one watched video.
        Commands.Click("UI/Revive/ReviveNow");
        Assert.Equal("Gaming", World.ScreenName);
        Assert.True(GamingManager.BaseBuilding.isAlive);

        GameController.GamingItems["Xhp07"].ItemsStock = 1;
        WaitFor(fallen);
        Commands.Click("UI/Revive/ReviveNow");
        Assert.Equal("Gaming", World.ScreenName);
        Assert.Equal(0, GameController.GamingItems["Xhp07"].ItemsStock);

        WaitFor(fallen);
        Commands.Click("UI/Revive/ReviveFree");
        Assert.Equal("Gaming", World.ScreenName);
        Assert.Equal(1, AdColonyInit.watchedCount);

        // No stock and the free revive used: the click does nothing and the timer runs out.
        WaitFor(fallen);
        Commands.Click("UI/Revive/ReviveNow");
        WaitFor(() => World.ScreenName == "GameOver", 11);
        Assert.Equal(Localization.Get("lb-lose"), World.Text("UI/GameOver/Result"));
        // After the loss the zombie runs at three times its move speed.
        Assert.Equal(3 * zombie.MoveSpeed, zombie.GetComponent<NavMeshAgent>().speed);
    }

    [Fact]
    public void KillingEveryEnemyWinsAndContinueReturnsToTheMapWithThePay()
    {
        var dir = StartGame();
        // The win is expected to pay 3 kills, 26 coins, 260 score and 2 saved survivors; cash of
        // 126 matches the starting 100 plus those coins.
        GameController.PlusPlayerExp(150);
        KillAll();
        Assert.Equal(Localization.Get("lb-win"), World.Text("UI/GameOver/Result"));
        Assert.Equal("3", World.Text("UI/GameOver/Kills"));
        Assert.Equal("26", World.Text("UI/GameOver/Coins"));
        Assert.Equal("260", World.Text("UI/GameOver/Score"));
        Assert.Equal("2", World.Text("UI/GameOver/Saved"));
        Assert.Equal(126u, GameController.PlayerCash);
        Assert.Equal(254u, GameController.PlayerExp);
        // The experience from this game reaches a new level, so the level-up alert must be closed
        // before Continue.
        Assert.Equal(Localization.Get("lb-leaveUp"), World.Text("UI/Messages/Alert/Label"));
        Assert.Equal(2, AchievementManager.Instance.Achievements.Find(a => a.Type == AchievementType.ProtectAnySurvivorsCountInAllGame).Current);
        Commands.Click("UI/Messages/Alert/OK");
        Commands.Click("UI/GameOver/Continue");
        Assert.Equal("Map", World.ScreenName);
        // Back on the map there must be exactly one of each persistent manager, so the scene
        // change duplicated none of them.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<UIController>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Initialize>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioController>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<MissionManager>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<FacebookInitialize>());

        // A second game on the same UI starts from nothing.
        PlayOn(GameMap.Map02);
        Assert.Equal("0", World.Text("UI/Gaming/Kills"));
        // Map02 is expected to have four enemies and pay 460, which replaces 260 as the best score
        // and is still there after a restart.
        KillAll();
        Assert.Equal("4", World.Text("UI/GameOver/Kills"));
        Assert.Equal("460", World.Text("UI/GameOver/Score"));
        World.Restart(dir);
        Assert.Equal(460, PlayerInfo.BestScores);
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void DoubleCoinsDoubleTheGamesCoins()
    {
        StartGame();
        // With DoubleCoins set, a kill that pays 10 on its own pays 20.
        GameController.DoubleCoins = true;
        Commands.Shoot("Zombie", 100, false);
        Assert.Equal("20", World.Text("UI/Gaming/Coins"));
    }

    [Fact]
    public void EveryFourthGameOpensTheSaleAndTheEpicPackComesAfterFiveGames()
    {
        StartGame();
        // With NewPackTick at 4, the game moves it to 5 and sets EpicPack to 1, so Continue opens
        // the Sale screen with both the new and the epic pack, and closing it leads to the map.
        SaleAddition.NewPack = 3;
        SaleAddition.NewPackTick = 4;
        KillAll();
        Assert.Equal(5, SaleAddition.NewPackTick);
        Assert.Equal(1, SaleAddition.EpicPack);
        Commands.Click("UI/GameOver/Continue");
        Assert.Equal("Sale", World.ScreenName);
        Assert.NotNull(GameObject.Find("UI/Sale/New"));
        Assert.NotNull(GameObject.Find("UI/Sale/Epic"));
        Commands.Click("UI/Sale/Close");
        Assert.Equal("Map", World.ScreenName);
    }
}
