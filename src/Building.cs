using UnityEngine;

/// <summary>
/// The base the enemies attack: when its health is gone the base has fallen.
/// </summary>
public class Building : MonoBehaviour, IBuilding
{
    public float MaxHealth = 20;
    float health;

    public bool isAlive { get { return health > 0; } }

    public Vector3 BuildingPosition { get { return transform.position; } }

    void Awake()
    {
        health = MaxHealth;
    }

    public void Damage(float damage)
    {
        if (isAlive)
        {
            health -= damage;
        }
    }

    /// <summary>Full health again.</summary>
    public void Revive()
    {
        health = MaxHealth;
    }
}
