// Stand-in for UFPS's vp_DamageHandler: health that takes damage and dies (switching its object off).
using UnityEngine;

public class vp_DamageHandler : MonoBehaviour
{
    public float MaxHealth = 10f;
    protected float m_CurrentHealth;
    protected AudioSource m_Audio;

    protected virtual void Awake()
    {
        m_Audio = GetComponent<AudioSource>();
        m_CurrentHealth = MaxHealth;
    }

    protected virtual void Start() { }

    // Takes damage while alive; dies when health reaches 0.
    public virtual void Damage(float damage)
    {
        if (!enabled || !gameObject.activeInHierarchy || m_CurrentHealth <= 0f) return;
        m_CurrentHealth = Mathf.Min(m_CurrentHealth - damage, MaxHealth);
        if (m_CurrentHealth <= 0f) Die();
    }

    // Switches the object off.
    public virtual void Die()
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        m_CurrentHealth = Mathf.Min(m_CurrentHealth, 0f);
        gameObject.SetActive(false);
    }
}
