// The UI scene: its root holds UIController; every screen is a child with the widgets its public
// fields name, plus the messages and the player widgets.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Makes one screen: a panel under root with the state component T. When music is given, it
    /// also adds PlayBGMOnEnable with that clip. Screens naming the same music share one clip
    /// through Kit.Clip.
    /// </summary>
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

    /// <summary>
    /// The UI root carries UIController, UIRoot and UICamera together. The screens are added as
    /// children in this order, followed by the player bar and the messages. The Empty screen has no
    /// widgets.
    /// </summary>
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
        // The login screen holds a free-play button, a Facebook button and a mobile name input
        // whose label is its child.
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
        // The leaderboard button's Platforms list contains only Platform.Google.
        board.AddComponent<Platforms>().platforms = new List<Platform> { Platform.Google };
        Kit.Button("Rate", screen).AddComponent<UIOpenURLOnClick>().url = "https://play.google.com/store/apps/details?id=com.example.zombiedefence";
        var tutorial = Kit.Go("Tutorial", screen);
        Kit.Toggle("Toggle", tutorial);
        tutorial.AddComponent<ToturialToggle>();
        var name = Kit.Add<UIInput>("PlayerName", screen);
        name.label = Kit.Label("Label", name.gameObject);
        // The same name input is also handed to PlayerWidget on its own object.
        name.gameObject.AddComponent<PlayerWidget>().PlayerNameInput = name;
        // The avatar holds Facebook and GameCenter textures and a Default sprite as children, with
        // UIUserImage on the avatar object itself.
        var avatar = Kit.Go("Avatar", screen);
        Kit.Add<UITexture>("Facebook", avatar);
        Kit.Add<UITexture>("GameCenter", avatar);
        Kit.Sprite("Default", avatar, "avatar");
        avatar.AddComponent<UIUserImage>();
        var sale = Kit.Go("Sale", screen);
        var monitor = sale.AddComponent<SaleMonitor>();
        // The sale button calls ShowSaleUI on the SaleMonitor of its parent object.
        Kit.Button("SaleMonitor", sale, monitor.ShowSaleUI);
        BuildFriends(screen);
    }

    /// <summary>
    /// The player bar holds cash, diamond, experience and level widgets, each with its own change
    /// sound, and a button wired to OnDiamondButtonClick.
    /// </summary>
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

    /// <summary>
    /// Four message widgets, all inactive at start: a drop-down with a 2-second position tween,
    /// Alert with OK, Conform with OK and Cancel, and Progressing.
    /// </summary>
    static void BuildMessages(GameObject root)
    {
        var messages = Kit.Go("Messages", root);
        var message = messages.AddComponent<UIMessage>();
        var drop = Kit.Go("DropDown", messages);
        message.DropDownMessageLabel = Kit.Label("Label", drop);
        message.DropDownMessageTweener = Kit.Tween<TweenPosition>(drop, 2f);
        // The drop-down stays inactive until a message turns it on, and its tween is also disabled
        // by Kit.Tween.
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
}
