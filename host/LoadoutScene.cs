// The loadout screen of the UI scene and its prefabs.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds the gun-choosing screen: fixed catalogues of guns, items and one turret, tabs that
    /// switch between them, stat sliders, three equip slots, a tutorial panel, and the prefab
    /// factories the lists and the 3D view load by path.
    /// </summary>
    static void BuildChooseGun(GameObject root)
    {
        var screen = Screen<ChooseGunUIState>(root, "ChooseGun", "bgm-map");
        var state = screen.GetComponent<ChooseGunUIState>();
        state.guns = Guns();
        // Three items with coin prices. Each description is the item's ID with -desc appended.
        state.items = new List<ItemModel>
        {
            new ItemModel { ID = "Xhp07", Name = "Revive", Price = 300, description = "Xhp07-desc" },
            new ItemModel { ID = "Xhp03", Name = "Gatling", Price = 200, description = "Xhp03-desc" },
            new ItemModel { ID = "Xhp02", Name = "C4", Price = 100, description = "Xhp02-desc" },
        };
        // The single turret, pt01, starts purchased.
        state.tullets = new List<TulletModel>
        {
            new TulletModel { ID = "pt01", Name = "Turret", Price = 1500, isPurchased = true, damage = 20, frequencyPerMin = 120, range = 30, maxLevel = 5, upgradeParameter = 100 },
        };
        var scroll = Kit.Add<UIScrollView>("Scroll", Kit.Panel("List", screen));
        state.gunsGrid = Kit.Add<UIGrid>("Grid", scroll.gameObject);
        var tabs = Kit.Go("Tabs", screen);
        // One toggle per GunTypes value, named after that value. All the tabs share toggle group
        // 1, so switching one on switches the others off.
        foreach (GunTypes type in System.Enum.GetValues(typeof(GunTypes)))
        {
            var toggle = Kit.Toggle(type.ToString(), tabs, state.SwitchGunTypesToggleChange, 1);
            // The sniper rifle tab is also kept on the state as SniperRiftToggle.
            if (type == GunTypes.SniperRifle)
            {
                state.SniperRiftToggle = toggle;
            }
        }
        // Items and Turret join the same group 1, so exactly one tab at most is on across guns,
        // items and turret.
        Kit.Toggle("Items", tabs, state.SwitchToShowItemToggleChange, 1);
        Kit.Toggle("Turret", tabs, state.SwitchToShowTulletToggleChange, 1);
        state.UpgradeButton = Kit.Button("UpgradeButton", screen);
        state.ViewPortCamera = Kit.Go("ViewPortCamera", screen);
        state.ViewPortCamera.AddComponent<Camera>();
        Kit.Go("Anchor", state.ViewPortCamera);
        state.DragViewPortButton = Kit.Go("DragViewPort", screen);
        state.DragViewPortButton.AddComponent<UIWidget>();
        // Three equip slots, Slot0 to Slot2.
        state.EquipedGunsUISprite = new UISprite[3];
        for (int i = 0; i < 3; i++)
        {
            state.EquipedGunsUISprite[i] = Kit.Sprite("Slot" + i, screen);
        }
        state.DamageSlider = Slider("DamageSlider", screen);
        state.AmmoSlider = Slider("AmmoSlider", screen);
        state.ReloadDurationSlider = Slider("ReloadSlider", screen);
        state.ItemDescription = Kit.Label("ItemDescription", screen);
        state.ItemLevel = Kit.Label("ItemLevel", screen);
        state.ItemName = Kit.Label("ItemName", screen);
        Kit.Button("Start", screen, state.StartTheGame);
        Kit.Button("Back", screen, state.OnBackButtonClicked);
        // The tutorial panel carries ToturialBase, and its Hide button calls that component's
        // handler.
        var tutorial = Kit.Add<UIPanel>("Tutorial", screen).gameObject;
        state.toturial = tutorial.AddComponent<ToturialBase>();
        Kit.Label("Label", tutorial, "Pick your guns, then tap Start.");
        Kit.Button("Hide", tutorial, state.toturial.OnHideClicked);
        // Rows of the gun list are built from this prefab path.
        StandIn.AddPrefab("UI/Gun/GunUIItem", GunUIItemPrefab);
        // Every gun and item ID gets placeholder prefabs. pt01 is the turret's ID.
        foreach (var gun in state.guns)
        {
            ModelPrefabs(gun.ID);
        }
        foreach (var item in state.items)
        {
            ModelPrefabs(item.ID);
        }
        ModelPrefabs("pt01");
    }

    /// <summary>
    /// Registers two factories per ID. For jjq01 they answer Items/jjq01 and Guns/jjq01, each with
    /// an empty GameObject named jjq01.
    /// </summary>
    static void ModelPrefabs(string id)
    {
        StandIn.AddPrefab("Items/" + id, () => new GameObject(id));
        StandIn.AddPrefab("Guns/" + id, () => new GameObject(id));
    }

    /// <summary>
    /// Scout and UZI start purchased and equipped, giving one sniper rifle and one secondary gun.
    /// No RPG starts purchased.
    /// </summary>
    static List<GunModel> Guns()
    {
        // The names SaleAddition gives these IDs: P90 cfq05, AK47 bq01, RPD bq06, SVD jjq03, MP5 cfq03,
        // M200 jjq08, M249 bq07, M202 hjt04. The AK47 unlocks at level 3 and the RPD at 10, the
        // levels at which GameController offers them.
        return new List<GunModel>
        {
            new GunModel("jjq01", "Scout", 5, 5, 80, 40, 100, 3, 0, 0, 20, GunTypes.SniperRifle, "scope2", "scope4", 0) { isPurchased = true, isEquiped = true },
            new GunModel("jjq03", "SVD", 10, 5, 100, 60, 100, 2.8f, 0, 1200, 40, GunTypes.SniperRifle, "scope2", "scope4", 0),
            new GunModel("jjq08", "M200", 5, 10, 180, 30, 120, 3.5f, 0, 6000, 100, GunTypes.SniperRifle, "scope4", "scope8", 8),
            new GunModel("cfq01", "UZI", 30, 5, 15, 600, 40, 1.8f, 0, 0, 20, GunTypes.SecondaryGun, "", "", 0) { isPurchased = true, isEquiped = true },
            new GunModel("cfq03", "MP5", 30, 5, 20, 700, 40, 2, 0, 1000, 40, GunTypes.SecondaryGun, "", "", 0),
            new GunModel("cfq05", "P90", 50, 5, 22, 800, 45, 2.2f, 0, 2000, 60, GunTypes.SecondaryGun, "", "", 2),
            new GunModel("bq01", "AK47", 30, 2, 35, 500, 60, 2.2f, 0, 3000, 60, GunTypes.SecondaryGun, "", "", 3),
            new GunModel("bq06", "RPD", 100, 8, 30, 700, 60, 3.5f, 0, 5000, 80, GunTypes.SecondaryGun, "", "", 10),
            new GunModel("bq07", "M249", 150, 10, 32, 750, 60, 4, 0, 8000, 100, GunTypes.SecondaryGun, "", "", 12),
            new GunModel("hjt01", "RPG-7", 1, 5, 300, 10, 80, 2, 5, 800, 50, GunTypes.RPG, "", "", 1),
            new GunModel("hjt04", "M202", 4, 10, 250, 20, 80, 2, 6, 9000, 120, GunTypes.RPG, "", "", 15),
        };
    }

    /// <summary>
    /// Builds one stat bar with a background sprite, a main and a sub bar, and a label. It is used
    /// for damage, ammo and reload duration.
    /// </summary>
    static FPSGunSlider Slider(string name, GameObject parent)
    {
        var slider = Kit.Add<FPSGunSlider>(name, parent);
        slider.Background = Kit.Sprite("Background", slider.gameObject);
        slider.Slider = Kit.Sprite("Slider", slider.gameObject);
        slider.SubSlider = Kit.Sprite("SubSlider", slider.gameObject);
        slider.Label = Kit.Label("Label", slider.gameObject);
        return slider;
    }

    /// <summary>
    /// Builds one row of the gun list. The coin and diamond buttons each carry their own Price
    /// label. The check toggle uses group 2, apart from the tabs' group 1, so checking a row leaves
    /// the tab selection alone.
    /// </summary>
    static GameObject GunUIItemPrefab()
    {
        var item = new GameObject("GunUIItem").AddComponent<GunUIItem>();
        var go = item.gameObject;
        item.Icon = Kit.Sprite("Icon", go);
        item.PurchaseWithCoinsButton = Kit.Button("BuyWithCoins", go);
        item.CoinsPrice = Kit.Label("Price", item.PurchaseWithCoinsButton);
        item.PurchaseWithDiamonsButton = Kit.Button("BuyWithDiamonds", go);
        item.DiamondPrice = Kit.Label("Price", item.PurchaseWithDiamonsButton);
        item.CheckedToggle = Kit.Toggle("Checked", go, item.OnToggleItemsValueChange, 2);
        // Equip is stored as its UIButton component, not as the GameObject that Kit.Button
        // returns.
        item.Equip = Kit.Button("Equip", go).GetComponent<UIButton>();
        item.StockLabel = Kit.Label("Stock", go);
        item.LevelLock = Kit.Go("LevelLock", go);
        item.LevelLoclLabel = Kit.Label("Label", item.LevelLock);
        return go;
    }
}
