// The UI scene: its root holds UIController; every screen is a child with the widgets its public
// fields name, plus the messages and the player widgets.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static GameObject Screen<T>(GameObject root, string name, string music = null) where T : UIState
    {
        var screen = Kit.Panel(name, root);
        screen.AddComponent<T>();
        if (music != null)
        {
            Kit.Music(screen, music);
        }
        return screen;
    }

    static void BuildUI()
    {
        var root = Kit.Go("UI");
        root.AddComponent<UIController>();
        root.AddComponent<UIRoot>();
        root.AddComponent<UICamera>();

        BuildLogin(root);
        BuildMainMenu(root);
        BuildMap(root);
        BuildMission(root);
        BuildChooseGun(root);
        Screen<EmptyUIState>(root, "Empty");
        BuildGameScreens(root);
        BuildStore(root);
        BuildSale(root);
        BuildPlayerInfo(root);
        BuildMessages(root);
    }

    static void BuildLogin(GameObject root)
    {
        var screen = Screen<LoginUIState>(root, "Login", "bgm-menu");
        var login = screen.GetComponent<LoginUIState>();
        login.FreeButton = Kit.Button("FreeButton", screen);
        login.FBButton = Kit.Button("FBButton", screen);
        var input = Kit.Add<UIMobileInput>("NameInput", screen);
        input.label = Kit.Label("Label", input.gameObject);
        login.input = input;
    }

    static void BuildMainMenu(GameObject root)
    {
        var screen = Screen<MainMenuUIState>(root, "MainMenu", "bgm-menu");
        var menu = screen.GetComponent<MainMenuUIState>();
        menu.muteToggle = Kit.Toggle("Mute", screen, menu.OnMuteCheckBoxChanged);
        menu.singlePlayerButton = Kit.Button("SinglePlayer", screen);
        Kit.Button("Store", screen, menu.OnStoreButtonClicked);
        var board = Kit.Button("LeaderBoard", screen);
        board.AddComponent<LeaderBoardButton>();
        board.AddComponent<Platforms>().platforms = new List<Platform> { Platform.Google };
        Kit.Button("Rate", screen).AddComponent<UIOpenURLOnClick>().url = "https://play.google.com/store/apps/details?id=com.example.zombiedefence";
        var tutorial = Kit.Go("Tutorial", screen);
        Kit.Toggle("Toggle", tutorial);
        tutorial.AddComponent<ToturialToggle>();
        var name = Kit.Add<UIInput>("PlayerName", screen);
        name.label = Kit.Label("Label", name.gameObject);
        name.gameObject.AddComponent<PlayerWidget>().PlayerNameInput = name;
        var avatar = Kit.Go("Avatar", screen);
        Kit.Add<UITexture>("Facebook", avatar);
        Kit.Add<UITexture>("GameCenter", avatar);
        Kit.Sprite("Default", avatar, "avatar");
        avatar.AddComponent<UIUserImage>();
        var sale = Kit.Go("Sale", screen);
        var monitor = sale.AddComponent<SaleMonitor>();
        Kit.Button("SaleMonitor", sale, monitor.ShowSaleUI);
    }

    static void BuildMap(GameObject root)
    {
        var screen = Screen<MapUIState>(root, "Map", "bgm-map");
        Kit.Button("Back", screen, screen.GetComponent<MapUIState>().OnBackButtonClicked);
        foreach (GameMap map in System.Enum.GetValues(typeof(GameMap)))
        {
            var button = Kit.Button("MapButton", screen, null, map.ToString());
            button.AddComponent<MainMenuMapButton>().ShoudLoadLevelName = map;
        }
    }

    static void BuildMission(GameObject root)
    {
        var screen = Screen<MissionUIState>(root, "Mission", "bgm-map");
        var mission = screen.GetComponent<MissionUIState>();
        mission.bg = Kit.Sprite("Bg", screen).gameObject;
        Kit.Button("Continue", screen, mission.OnContinueButtonClicked);
        var controller = screen.AddComponent<MissionUIController>();
        controller.mapImage = Kit.Sprite("MapImage", screen);
        controller.Items = new List<MissionUIItem>();
        for (int i = 0; i < 3; i++)
        {
            var item = Kit.Add<MissionUIItem>("Row" + i, screen);
            var row = item.gameObject;
            item.DescriptionLabel = Kit.Label("Description", row);
            item.IconSprite = Kit.Sprite("Icon", row);
            item.RewardLabel = Kit.Label("Reward", row);
            item.coinsIcon = Kit.Sprite("Coins", row, "coins");
            item.diamondsIcon = Kit.Sprite("Diamonds", row, "diamonds");
            item.expIcon = Kit.Sprite("Exp", row, "exp");
            item.SkipButton = Kit.Button("Skip", row);
            item.CompleteGameObject = Kit.Go("Complete", row);
            Kit.Label("Label", item.CompleteGameObject, "Complete!");
            Kit.Tween<TweenAlpha>(item.CompleteGameObject, 0.6f);
            var slide = Kit.Tween<TweenPosition>(row, 0.3f);
            slide.to = new Vector3(-1136, 0, 0);
            item.tweener = slide;
            controller.Items.Add(item);
        }
    }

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

    static void BuildGameScreens(GameObject root)
    {
        Screen<GamingUIState>(root, "Gaming", "bgm-game");
        var revive = Screen<ReviveUIState>(root, "Revive");
        var state = revive.GetComponent<ReviveUIState>();
        state.ReviveNowButton = Kit.Button("ReviveNow", revive);
        state.reviveNowTweener = Kit.Tween<TweenAlpha>(state.ReviveNowButton, 10f);
        state.revivieNowCountLabel = Kit.Label("Count", state.ReviveNowButton);
        state.ReviveFreeButton = Kit.Button("ReviveFree", revive);
        state.FirstRevive = Kit.Go("FirstRevive", revive);
        Kit.Label("Label", state.FirstRevive, "revive-first-free");
        Screen<GameOverUIState>(root, "GameOver", "bgm-map");
    }

    static void BuildStore(GameObject root)
    {
        Screen<IAPUIState>(root, "Store");
    }

    static void BuildSale(GameObject root)
    {
        var screen = Screen<SaleUIState>(root, "Sale");
        var sale = screen.GetComponent<SaleUIState>();
        sale.New = Kit.Go("New", screen);
        Kit.Button("Buy", sale.New, sale.OnNewButtonClicked);
        sale.Epic = Kit.Go("Epic", screen);
        Kit.Button("Buy", sale.Epic, sale.OnEpicButtonClicked);
        Kit.Button("Close", screen, sale.OnCloseButtonClicked);
    }

    static void BuildPlayerInfo(GameObject root)
    {
        var bar = Kit.Go("PlayerInfo", root);
        var info = bar.AddComponent<PlayerInfoWidget>();
        info.Cash = Kit.Label("Cash", bar).gameObject;
        info.Diamond = Kit.Label("Diamond", bar).gameObject;
        info.Exp = Kit.Sprite("Exp", bar).gameObject;
        info.ExpLabel = Kit.Label("ExpLabel", bar).gameObject;
        info.LevelLabel = Kit.Label("Level", bar);
        info.cashChangeAudio = Kit.Clip("cash");
        info.diamondChangeAudio = Kit.Clip("diamond");
        Kit.Button("DiamondButton", bar, info.OnDiamondButtonClick);
    }

    static void BuildMessages(GameObject root)
    {
        var messages = Kit.Go("Messages", root);
        var message = messages.AddComponent<UIMessage>();
        var drop = Kit.Go("DropDown", messages);
        message.DropDownMessageLabel = Kit.Label("Label", drop);
        message.DropDownMessageTweener = Kit.Tween<TweenPosition>(drop, 2f);
        drop.SetActive(false);
        message.Alert = Kit.Panel("Alert", messages);
        message.AlertLabel = Kit.Label("Label", message.Alert);
        Kit.Button("OK", message.Alert, message.OnAlertOKButtonClicked);
        message.Alert.SetActive(false);
        message.Conform = Kit.Panel("Conform", messages);
        message.ConformLabel = Kit.Label("Label", message.Conform);
        Kit.Button("OK", message.Conform, message.OnConform);
        Kit.Button("Cancel", message.Conform, message.OnCancel);
        message.Conform.SetActive(false);
        message.Progressing = Kit.Panel("Progressing", messages);
        Kit.Label("Label", message.Progressing, "progressing");
        message.Progressing.SetActive(false);
        message.alertAudio = Kit.Clip("alert");
        message.conformAudio = Kit.Clip("conform");
    }

    static void RegisterGame()
    {
    }
}
