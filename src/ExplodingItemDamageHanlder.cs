/*
 * A damageable item that is listed in GamingManager.ExplodingItems while it is enabled. It takes
 * player damage only while its health is above zero, and SetExploasion does nothing here.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplodingItemDamageHanlder : vp_DamageHandler, IBase {
    private void OnEnable() {
        GamingManager.ExplodingItems.Add(this);
    }

    private void OnDisable() {
        if (GamingManager.ExplodingItems != null) {
            GamingManager.ExplodingItems.Remove(this);
        }
    }

    public bool isAlive { get { return m_CurrentHealth > 0; } }
    public void PlayerCauseDamage(float damage, bool isHeadShot = false) {
        if (isAlive) {
            Damage(damage);
        }
    }

    public void SetExploasion() {
    }
}
