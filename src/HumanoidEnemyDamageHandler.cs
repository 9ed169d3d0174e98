using UnityEngine;

/// <summary>
/// Health of an enemy: when it dies its body stays for DyingTime seconds, then its object is
/// switched off.
/// </summary>
public class HumanoidEnemyDamageHandler : vp_DamageHandler
{
    protected Animator animator;
    public float DyingTime = 3f;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>A pooled body spawned again comes back with full health.</summary>
    protected virtual void OnSpawned()
    {
        m_CurrentHealth = MaxHealth;
    }

    public override void Damage(float damage)
    {
        base.Damage(damage);
    }

    public override void Die()
    {
        m_CurrentHealth = Mathf.Min(m_CurrentHealth, 0f);
        vp_Timer.In(DyingTime, () => gameObject.SetActive(false));
    }
}
