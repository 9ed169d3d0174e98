// The loadout screen of the UI scene and its prefabs.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void BuildChooseGun(GameObject root)
    {
        var screen = Screen<ChooseGunUIState>(root, "ChooseGun", "bgm-map");
        var state = screen.GetComponent<ChooseGunUIState>();
        state.guns = Guns();
        state.items = new List<ItemModel>
        {
            new ItemModel { ID = "Xhp07", Name = "Revive", Price = 300, description = "Xhp07-desc" },
            new ItemModel { ID = "Xhp03", Name = "Freeze", Price = 200, description = "Xhp03-desc" },
            new ItemModel { ID = "Xhp02", Name = "Bomb", Price = 100, description = "Xhp02-desc" },
        };
        state.tullets = new List<TulletModel>
        {
            new TulletModel { ID = "pt01", Name = "Turret", Price = 1500, damage = 20, frequencyPerMin = 120, range = 30, maxLevel = 5, upgradeParameter = 100 },
        };
        var scroll = Kit.Add<UIScrollView>("Scroll", Kit.Panel("List", screen));
        state.gunsGrid = Kit.Add<UIGrid>("Grid", scroll.gameObject);
        var tabs = Kit.Go("Tabs", screen);
        foreach (GunTypes type in System.Enum.GetValues(typeof(GunTypes)))
        {
            var toggle = Kit.Toggle(type.ToString(), tabs, state.SwitchGunTypesToggleChange, 1);
            if (type == GunTypes.SniperRifle)
            {
                state.SniperRiftToggle = toggle;
            }
        }
        Kit.Toggle("Items", tabs, state.SwitchToShowItemToggleChange, 1);
        Kit.Toggle("Turret", tabs, state.SwitchToShowTulletToggleChange, 1);
        state.UpgradeButton = Kit.Button("UpgradeButton", screen);
        state.ViewPortCamera = Kit.Go("ViewPortCamera", screen);
        state.ViewPortCamera.AddComponent<Camera>();
        Kit.Go("Anchor", state.ViewPortCamera);
        state.DragViewPortButton = Kit.Go("DragViewPort", screen);
        state.DragViewPortButton.AddComponent<UIWidget>();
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
        var tutorial = Kit.Add<UIPanel>("Tutorial", screen).gameObject;
        state.toturial = tutorial.AddComponent<ToturialBase>();
        Kit.Label("Label", tutorial, "tutorial-loadout");
        Kit.Button("Hide", tutorial, state.toturial.OnHideClicked);
        StandIn.AddPrefab("UI/Gun/GunUIItem", GunUIItemPrefab);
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

    static void ModelPrefabs(string id)
    {
        StandIn.AddPrefab("Items/" + id, () => new GameObject(id));
        StandIn.AddPrefab("Guns/" + id, () => new GameObject(id));
    }

    static List<GunModel> Guns()
    {
        return new List<GunModel>
        {
            new GunModel("jjq03", "Sniper", 5, 5, 80, 40, 100, 3, 0, 0, 100, GunTypes.SniperRifle, "scope2", "scope4", 0) { isPurchased = true, isEquiped = true },
            new GunModel("jjq08", "Heavy Sniper", 5, 5, 120, 30, 120, 3.5f, 0, 2000, 150, GunTypes.SniperRifle, "scope2", "scope4", 5),
            new GunModel("bq01", "P90", 50, 2, 20, 600, 40, 2, 0, 0, 80, GunTypes.SecondaryGun, "", "", 0) { isPurchased = true, isEquiped = true },
            new GunModel("bq06", "AK47", 30, 5, 30, 500, 50, 2.2f, 0, 800, 90, GunTypes.SecondaryGun, "", "", 3),
            new GunModel("bq07", "RPD", 100, 5, 28, 700, 50, 4, 0, 3000, 120, GunTypes.SecondaryGun, "", "", 10),
            new GunModel("cfq03", "RPG", 1, 5, 200, 10, 80, 4, 5, 1500, 200, GunTypes.RPG, "", "", 2),
            new GunModel("cfq05", "Rocket", 4, 5, 150, 20, 80, 4, 4, 2500, 220, GunTypes.RPG, "", "", 6),
            new GunModel("hjt04", "Launcher", 6, 5, 100, 30, 70, 3, 3, 3500, 240, GunTypes.RPG, "", "", 8),
        };
    }

    static FPSGunSlider Slider(string name, GameObject parent)
    {
        var slider = Kit.Add<FPSGunSlider>(name, parent);
        slider.Background = Kit.Sprite("Background", slider.gameObject);
        slider.Slider = Kit.Sprite("Slider", slider.gameObject);
        slider.SubSlider = Kit.Sprite("SubSlider", slider.gameObject);
        slider.Label = Kit.Label("Label", slider.gameObject);
        return slider;
    }

    static GameObject GunUIItemPrefab()
    {
        var item = new GameObject("GunUIItem").AddComponent<GunUIItem>();
        var go = item.gameObject;
        item.Icon = Kit.Sprite("Icon", go);
        item.CoinsPrice = Kit.Label("CoinsPrice", go);
        item.DiamondPrice = Kit.Label("DiamondPrice", go);
        item.PurchaseWithCoinsButton = Kit.Button("BuyWithCoins", go);
        item.PurchaseWithDiamonsButton = Kit.Button("BuyWithDiamonds", go);
        item.CheckedToggle = Kit.Toggle("Checked", go);
        item.Equip = Kit.Button("Equip", go).GetComponent<UIButton>();
        item.StockLabel = Kit.Label("Stock", go);
        item.LevelLock = Kit.Go("LevelLock", go);
        item.LevelLoclLabel = Kit.Label("Label", item.LevelLock);
        return go;
    }
}
