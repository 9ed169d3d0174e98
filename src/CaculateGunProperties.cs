/*
 * Static upgrade formulas that each take a gun level and a base stat and return the levelled stat;
 * types other than sniper rifle, secondary gun and RPG fall to the default branches and get 0.
 */
using UnityEngine;


public class CaculateGunProperties
{
    public static float CaculateGunDamage(int gunLevel, float baseDamage, GunTypes gunType)
    {
        float damage = 0;
        switch (gunType)
        {
            case GunTypes.SniperRifle:
            case GunTypes.SecondaryGun:
            case GunTypes.RPG:
                // Damage grows 5% per level: base 100 at level 4 gives 100 × 1.2 = 120.
                damage = baseDamage * (1f + 0.05f * gunLevel);
                break;
            default:
                break;
        }

        return damage;
    }

    public static float CaculateTulletDamage(int gunLevel, float baseDamage)
    {
        return baseDamage * (1f + 0.05f * gunLevel);
    }

    public static float CaculateTulletFrequencyPerMin(int gunLevel, float baseFrequencyPerMin)
    {
        // Adds a flat 10 per level: 600 at level 3 becomes 630.
        return baseFrequencyPerMin + gunLevel * 10;
    }

    public static int CaculateGunMaxAmmo(int gunLevel, int baseMaxAmmo, GunTypes gunType)
    {
        int maxAmmo = 0;
        switch (gunType)
        {
            case GunTypes.SniperRifle:
                // The sniper gains 1 round per level, the secondary gun 2 and the RPG none: base 5
                // at level 3 gives 8, 11 and 5.
                maxAmmo = baseMaxAmmo + 1 * gunLevel;
                break;
            case GunTypes.SecondaryGun:
                maxAmmo = baseMaxAmmo + 2 * gunLevel;
                break;
            case GunTypes.RPG:
                maxAmmo = baseMaxAmmo;
                break;
            default:
                break;
        }

        return maxAmmo;
    }

    public static float CaculateGunReloadDuration(int gunLevel, float baseReloadDuration, GunTypes gunType)
    {
        float duration = 0;
        switch (gunType)
        {
            case GunTypes.SniperRifle:
            case GunTypes.SecondaryGun:
                // Reload shrinks 5% of base per level from 1× base, and the RPG starts from 2×:
                // base 2 at level 4 gives 1.6, or 3.6 for the RPG.
                duration = baseReloadDuration * (1f - 0.05f*gunLevel);
                break;
            case GunTypes.RPG:
                duration = baseReloadDuration * (2f - 0.05f*gunLevel);
                break;
            default:
                break;
        }

        return duration;
    }

    public static int CaculateUpgradeProce(int currentGunLevel, float upgradeParameter)
    {
        // Price scales with (level + 1) squared: level 2 with parameter 5 gives 100 × 1.5 × 9 =
        // 1350, and level 0 with parameter 0 gives 100.
        return Mathf.RoundToInt(100 * (1 + upgradeParameter/10)*Mathf.Pow((1 + currentGunLevel),2));
    }
}
