using UnityEngine;

/// <summary>
/// A consumable item of the loadout; its stock is saved as "Items"/ID+"ItemsStock".
/// </summary>
[System.Serializable]
public class ItemModel : BaseItemModel
{
    public string description;
    int itemsStock;

    public string Description
    {
        get { return description; }
        set { description = value; }
    }

    public int ItemsStock
    {
        get { return itemsStock; }
        set
        {
            itemsStock = value;
            xDataPrefs.Set("Items", ID + "ItemsStock", itemsStock);
            xDataPrefs.SaveAll();
        }
    }

    public override void Init()
    {
        itemsStock = xDataPrefs.Get<int>("Items", ID + "ItemsStock", itemsStock);
    }

    /// <summary>Spends one of the stock; false when none is left.</summary>
    public bool Use()
    {
        if (ItemsStock <= 0)
        {
            return false;
        }
        ItemsStock--;
        return true;
    }
}

/// <summary>
/// Fixes for saves of older versions.
/// </summary>
public static class VersionUpgradeFix
{
    /// <summary>
    /// Items are no longer upgraded: once per save, the levels older versions kept for them go
    /// back to 0.
    /// </summary>
    public static void RemoveItemsUpgreadeFix()
    {
        if (xDataPrefs.Get<bool>("VersionUpgradeFix", "RemoveItemsUpgreade", false))
        {
            return;
        }
        if (GameController.GamingItems != null)
        {
            foreach (var id in GameController.GamingItems.Keys)
            {
                xDataPrefs.Set("Guns", id + "GunLevel", 0);
            }
        }
        xDataPrefs.Set("VersionUpgradeFix", "RemoveItemsUpgreade", true);
        xDataPrefs.SaveAll();
    }
}
