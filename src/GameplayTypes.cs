/*
 * Contracts through which GamingManager and the screens reach what the player shoots, the enemies,
 * the survivors and the base, each able to answer whether it is still alive.
 */
using UnityEngine;

/// <summary>Something the player can shoot.</summary>
public interface IBase
{
    bool isAlive { get; }
    void PlayerCauseDamage(float damage, bool isHeadShot = false);
    void SetExploasion();
}

public interface IEnemyAI
{
    Transform EnemyTransform { get; }
    bool isAlive { get; }
    void EnemyWins();
    void EnemyEnteredTarget();
}

public interface ISurvivorAI
{
    bool isAlive { get; }
    Transform SurvivorTransform { get; }
    /// <summary>How many enemies attack this survivor.</summary>
    int EnemiesCount { get; }
    void AttackedByEnemy(IEnemyAI enemy);
    void ZombieCauseDamage(float damage);
}

public interface IBuilding
{
    bool isAlive { get; }
    Vector3 BuildingPosition { get; }
    void Damage(float damage);
}

public enum EnemyAIState { Init, Rushing, Attacking, Damaged, Freezing, Dead, Succeed }

/// <summary>
/// GamingUIState shows the left or right warning when any warning area has that type.
/// </summary>
public enum WarningType { NoWarning, WarningOnLeft, WarningOnRight }
