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

    public static void KilledTheZombie(string name, int coin, int exp, int score)
    {
    }

    public static void Revive()
    {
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
