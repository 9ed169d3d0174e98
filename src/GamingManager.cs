using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game on a map: what the enemies, survivors, warning areas and exploding items report to.
/// </summary>
public class GamingManager : MonoBehaviour
{
    public static List<IBase> ExplodingItems = new List<IBase>();
    public static List<IEnemyAI> Enemies = new List<IEnemyAI>();
    public static List<ISurvivorAI> Survivers = new List<ISurvivorAI>();
    public static List<WarningArea> WaringAreas = new List<WarningArea>();
    public static int SucceededEnemies;
    public static int CharactorsCount;
    public static Action<bool> DoFreezeEnemies;
    public static Action<bool> FreezeAllDelegate;
    public static IBuilding BaseBuilding;
    public static Vector3 EnemyRushTargetPosition;
    public static GamePlayer Player;
    public static Component PlayerFPSCamera;

    /// <summary>This game's tallies.</summary>
    public static int Kills, Coins, Exp, Score, Saved;

    public Building Base;
    public Transform RushTarget;
    public GamePlayer FPSPlayer;
    public Camera FPSCamera;
    /// <summary>How near the rush target an enemy has entered it.</summary>
    public float TargetRange = 1;

    void Awake()
    {
        BaseBuilding = Base;
        EnemyRushTargetPosition = RushTarget.position;
        Player = FPSPlayer;
        PlayerFPSCamera = FPSCamera;
        SucceededEnemies = 0;
        Kills = Coins = Exp = Score = Saved = 0;
    }

    void Start()
    {
        GameController.GameStarted = true;
        AchievementManager.ResetInOneGameMission();
        UIController.Instance.StateMachine.changeState<GamingUIState>(true);
    }

    void Update()
    {
        foreach (var enemy in Enemies.ToArray())
        {
            if (enemy.isAlive && (enemy.EnemyTransform.position - EnemyRushTargetPosition).sqrMagnitude <= TargetRange * TargetRange)
            {
                enemy.EnemyEnteredTarget();
            }
        }
        var machine = UIController.Instance.StateMachine;
        if (!(machine.currentState is GamingUIState))
        {
            return;
        }
        if (!BaseBuilding.isAlive)
        {
            // The enemies wait while the player may revive the base.
            if (FreezeAllDelegate != null)
            {
                FreezeAllDelegate(true);
            }
            machine.changeState<ReviveUIState>(true);
        }
        else if (CharactorsCount <= SucceededEnemies)
        {
            // Every enemy is dead (its body gone) or has entered the target.
            machine.changeState<GameOverUIState>(true);
        }
    }

    public static void KilledTheZombie(string name, int coin, int exp, int score)
    {
        Coins += GameController.DoubleCoins ? coin * 2 : coin;
        Exp += exp;
        Score += score;
        Kills++;
        PlayerInfo.ZombiesKilledInTotal++;
    }

    /// <summary>The base stands again and the enemies go on.</summary>
    public static void Revive()
    {
        ((Building)BaseBuilding).Revive();
        if (FreezeAllDelegate != null)
        {
            FreezeAllDelegate(false);
        }
    }

    /// <summary>
    /// The game is over: with the base standing every survivor still alive is saved, else the
    /// enemies left win. Answers whether the base stands.
    /// </summary>
    public static bool GameOver()
    {
        if (!BaseBuilding.isAlive)
        {
            foreach (var enemy in Enemies.ToArray())
            {
                if (enemy.isAlive)
                {
                    enemy.EnemyWins();
                }
            }
            return false;
        }
        foreach (var survivor in Survivers)
        {
            if (survivor.isAlive)
            {
                Saved++;
                AchievementManager.SimpleReportSurvivorSaves(1, survivor.SurvivorTransform.name);
            }
        }
        return true;
    }
}

/// <summary>
/// The player of a game: the messages the in-game screen listens to.
/// </summary>
public class GamePlayer : MonoBehaviour
{
    public vp_Message<string> ShowGameMessage = new vp_Message<string>("ShowGameMessage");
    public vp_Message RefreshWaring = new vp_Message("RefreshWaring");
}
