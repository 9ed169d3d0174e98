using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A survivor on the map: enemies within their seeking range attack it; alive at the end of a won
/// game, it is saved.
/// </summary>
public class Survivor : MonoBehaviour, ISurvivorAI
{
    public float MaxHealth = 5;
    float health;
    List<IEnemyAI> attackers = new List<IEnemyAI>();

    public bool isAlive { get { return health > 0; } }

    public Transform SurvivorTransform { get { return transform; } }

    public int EnemiesCount
    {
        get
        {
            attackers.RemoveAll(e => !e.isAlive);
            return attackers.Count;
        }
    }

    void Awake()
    {
        health = MaxHealth;
    }

    void OnEnable()
    {
        GamingManager.Survivers.Add(this);
    }

    void OnDisable()
    {
        GamingManager.Survivers.Remove(this);
    }

    public void AttackedByEnemy(IEnemyAI enemy)
    {
        if (!attackers.Contains(enemy))
        {
            attackers.Add(enemy);
        }
    }

    public void ZombieCauseDamage(float damage)
    {
        if (isAlive)
        {
            health -= damage;
        }
    }
}
