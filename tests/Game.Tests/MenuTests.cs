/*
 * Drives login, the main menu and the shared UI helpers they use: name entry, navigation to the
 * store and map, the mute toggle, the player info widgets, panel switching, the message queue, the
 * rating prompt and the background music. The Music property finds the background music source by
 * path, so volume and clip checks see the source that plays. Several tests restart on the same
 * save directory to show that a setting or counter is kept. Timed behaviour is stepped with
 * StandIn.Run and finished with Commands.Settle.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests
{
    static AudioSource Music
    {
        get { return GameObject.Find("AudioController/BGM Source").GetComponent<AudioSource>(); }
    }

    static void Login(string name = "Al")
    {
        Commands.Type("UI/Login/NameInput", name);
        Commands.Click("UI/Login/FreeButton");
    }

    [Fact]
    public void AnEmptyNameIsRefusedAndATypedOneOpensTheMenuWithThePlayersData()
    {
        World.Start();
        Login("");
        Assert.Equal("Login", World.ScreenName);
        // An empty name raises an alert and stays on the login screen. The alert is dismissed
        // before the next attempt.
        Assert.Equal("Please enter a name.", World.Text("UI/Messages/Alert/Label"));
        Commands.Click("UI/Messages/Alert/OK");
        Login("Al");
        Assert.Equal("MainMenu", World.ScreenName);
        Assert.False(World.Active("UI/Login"));
        Assert.Equal("Al", World.Text("UI/MainMenu/PlayerName/Label"));
        // A new save starts with 100 coins, 10 diamonds, level 0 and 0 of the 200 exp the first
        // level needs.
        Assert.Equal("100", World.Text("UI/PlayerInfo/Cash"));
        Assert.Equal("10", World.Text("UI/PlayerInfo/Diamond"));
        Assert.Equal("0", World.Text("UI/PlayerInfo/Level"));
        Assert.Equal("0/200", World.Text("UI/PlayerInfo/ExpLabel"));
    }

    [Fact]
    public void TheMenuOpensTheMapAndTheStoreAndItsMuteSurvivesARestart()
    {
        var dir = World.Start();
        Login();
        Commands.Click("UI/MainMenu/Store");
        Assert.Equal("Store", World.ScreenName);
        Assert.True(World.Active("UI/MainMenu"));
        // Both store entry points, the menu button and the diamond button, return to the menu
        // through the state machine's previous state. The menu stays active under the store.
        UIController.Instance.StateMachine.changeToPreviousState();
        Commands.Click("UI/PlayerInfo/DiamondButton");
        Assert.Equal("Store", World.ScreenName);
        UIController.Instance.StateMachine.changeToPreviousState();
        Assert.Equal("MainMenu", World.ScreenName);

        // Mute sets the UI sound volume, the music and the audio listener to 0. After a restart
        // the music is already silent before login, and the toggle reads on.
        Commands.Click("UI/MainMenu/Mute");
        Assert.Equal(0f, NGUITools.soundVolume);
        Assert.Equal(0f, Music.volume);
        Assert.Equal(0f, AudioListener.volume);
        World.Restart(dir);
        Assert.Equal(0f, Music.volume);
        Login();
        Assert.True(GameObject.Find("UI/MainMenu/Mute").GetComponent<UIToggle>().value);
        Assert.Equal(0f, AudioListener.volume);
        Commands.Click("UI/MainMenu/Mute");
        Assert.Equal(1f, NGUITools.soundVolume);
        Assert.Equal(1f, Music.volume);
        Assert.Equal(1f, AudioListener.volume);

        // Opening the map screen hides the main menu.
        Commands.Click("UI/MainMenu/SinglePlayer");
        Assert.Equal("Map", World.ScreenName);
        Assert.False(World.Active("UI/MainMenu"));
    }

    [Fact]
    public void TheWidgetsTweenNumbersFillTheBarLevelByLevelAndFollowTheAvatarAndName()
    {
        World.Start();
        Login();
        GameController.PlusOrMinusPlayerCash(50);
        // The 50-coin gain counts up over more than a second and plays the cash clip. Partway
        // through, the label shows a value strictly between 100 and 150.
        StandIn.Run(1f);
        int shown = int.Parse(World.Text("UI/PlayerInfo/Cash"));
        Assert.InRange(shown, 101, 149);
        Assert.Equal("cash", NGUITools.lastPlayedClip.name);
        Commands.Settle();
        Assert.Equal("150", World.Text("UI/PlayerInfo/Cash"));
        // A second, smaller gain also counts up rather than jumping straight to the new value.
        GameController.PlusOrMinusPlayerCash(5);
        StandIn.Run(0.2f);
        Assert.InRange(int.Parse(World.Text("UI/PlayerInfo/Cash")), 151, 154);

        var bar = GameObject.Find("UI/PlayerInfo/Exp").GetComponent<UISprite>();
        // 600 exp crosses two levels, and the bar fills through each level in turn: level 0 is
        // partly filled at 0.5 s and level 1 at 1.1 s. It then settles on level 2, a fifth full,
        // with 600/1000 shown.
        GameController.PlusPlayerExp(600);
        StandIn.Run(0.5f);
        Assert.Equal("0", World.Text("UI/PlayerInfo/Level"));
        Assert.InRange(bar.fillAmount, 0.1f, 0.9f);
        StandIn.Run(0.6f);
        Assert.Equal("1", World.Text("UI/PlayerInfo/Level"));
        Assert.InRange(bar.fillAmount, 0f, 0.5f);
        Commands.Settle();
        Assert.Equal("2", World.Text("UI/PlayerInfo/Level"));
        Assert.Equal(0.2f, bar.fillAmount, 3);
        Assert.Equal("600/1000", World.Text("UI/PlayerInfo/ExpLabel"));

        var gameCenter = GameObject.Find("UI/MainMenu/Avatar/GameCenter").GetComponent<UITexture>();
        var picture = GameObject.Find("UI/MainMenu/Avatar/Default").GetComponent<UISprite>();
        // With a texture set on the avatar's texture widget, each click switches between that
        // texture and the default sprite, starting with the texture.
        gameCenter.mainTexture = new Texture2D(1, 1);
        var shownPictures = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            Commands.Click("UI/MainMenu/Avatar");
            shownPictures.Add(gameCenter.enabled ? "GameCenter" : picture.enabled ? "Default" : "none");
        }
        Assert.Equal(new[] { "GameCenter", "Default", "GameCenter" }, shownPictures);

        // Typing in the menu's name field sets the player name. A new name input given a
        // PlayerWidget is filled with that name.
        Commands.Type("UI/MainMenu/PlayerName", "Bob");
        Assert.Equal("Bob", GameController.PlayerName);
        var input = new GameObject("Name").AddComponent<UIInput>();
        input.gameObject.AddComponent<PlayerWidget>();
        Assert.Equal("Bob", input.value);
    }

    [Fact]
    public void APanelSwitchShowsItsTargetOnceFromAnyNumberOfShownPanels()
    {
        World.ToMenu();
        Commands.Click("UI/MainMenu/Store");
        var store = GameObject.Find("UI/Store");
        var menu = GameObject.Find("UI/MainMenu");
        var empty = GameObject.Find("UI").transform.Find("Empty").gameObject;
        int shown = 0;
        // Switching from two shown panels hides both, shows the target and calls back exactly
        // once. A later single-panel switch calls back once more.
        UIPanelSwitcher.AlphaSwitch(new[] { menu, store }, empty, () => shown++);
        Commands.Settle();
        Assert.True(empty.activeInHierarchy && !menu.activeInHierarchy && !store.activeInHierarchy);
        Assert.Equal(1, shown);
        UIPanelSwitcher.AlphaSwitch(menu, store, () => shown++);
        Commands.Settle();
        Assert.True(store.activeInHierarchy);
        Assert.Equal(2, shown);
    }

    [Fact]
    public void MessagesQueueShowOneAtATimeAndAnswerTheirCallers()
    {
        World.Start();
        var answers = new List<string>();
        // Alerts and confirms each show one message at a time, but an alert and a confirm can be
        // up together. Messages wait in call order, and the first alert's callback queues "third"
        // behind "second".
        UIMessage.ShowAlert("first", () => { answers.Add("first"); UIMessage.ShowAlert("third"); });
        UIMessage.ShowAlert("second");
        UIMessage.ShowConform("sure?", a => answers.Add("sure " + a));
        // The NotEnoughCoins key is shown as its localized text, and each confirm's callback
        // receives the button that was pressed.
        UIMessage.ShowConform("NotEnoughCoins", a => answers.Add("coins " + a), false);
        Commands.Settle();
        Assert.Equal("first", World.Text("UI/Messages/Alert/Label"));
        Assert.Equal("sure?", World.Text("UI/Messages/Conform/Label"));
        Commands.Click("UI/Messages/Alert/OK");
        Assert.Equal("second", World.Text("UI/Messages/Alert/Label"));
        Commands.Click("UI/Messages/Conform/OK");
        Assert.Equal("Not enough coins. Open the store?", World.Text("UI/Messages/Conform/Label"));
        Commands.Click("UI/Messages/Conform/Cancel");
        Commands.Click("UI/Messages/Alert/OK");
        Assert.Equal("third", World.Text("UI/Messages/Alert/Label"));
        Commands.Click("UI/Messages/Alert/OK");
        Assert.False(World.Active("UI/Messages/Alert") || World.Active("UI/Messages/Conform"));
        Assert.Equal(new[] { "first", "sure OK", "coins Cancel" }, answers);

        // Drop-down messages show in turn on a timer and call back as each one finishes. Their
        // answers follow the three recorded earlier, hence GetRange(3, 2).
        UIMessage.ShowDropDownMessage("one", () => answers.Add("one"));
        UIMessage.ShowDropDownMessage("two", () => answers.Add("two"));
        StandIn.Run(1f);
        Assert.Equal("one", World.Text("UI/Messages/DropDown/Label"));
        StandIn.Run(2f);
        Assert.Equal("two", World.Text("UI/Messages/DropDown/Label"));
        Commands.Settle();
        Assert.False(World.Active("UI/Messages/DropDown"));
        Assert.Equal(new[] { "one", "two" }, answers.GetRange(3, 2));

        // The progress message also shows the handheld activity indicator, and hiding it clears
        // both.
        UIMessage.ShowProgressing();
        Commands.Settle();
        Assert.True(World.Active("UI/Messages/Progressing") && Handheld.indicatorShown);
        UIMessage.HideProgressing();
        Commands.Settle();
        Assert.False(World.Active("UI/Messages/Progressing") || Handheld.indicatorShown);
        Assert.Empty(StandIn.errors);
    }

    static bool Prompted
    {
        // True only while the confirm dialog is up with the rating question, so other confirms do
        // not count.
        get { return World.Active("UI/Messages/Conform") && World.Text("UI/Messages/Conform/Label") == "Enjoying the game? Rate it!"; }
    }

    [Fact]
    public void TheRatingPromptComesOnLaunchMinAndOKOpensTheStorePage()
    {
        // The first launch and one restart show no prompt, and the third launch does. After OK
        // opens the store page and thanks the player, six more launches never prompt.
        var dir = World.Start();
        Assert.False(Prompted);
        World.Restart(dir);
        Assert.False(Prompted);
        World.Restart(dir);
        Assert.True(Prompted);
        Commands.Click("UI/Messages/Conform/OK");
        Assert.Equal("http://play.google.com/store/apps/details?id=com.example.zombiedefence", StandIn.lastOpenedURL);
        Assert.Equal("Thanks for rating!", World.Text("UI/Messages/Alert/Label"));
        for (int i = 0; i < 6; i++)
        {
            World.Restart(dir);
            Assert.False(Prompted);
        }
    }

    [Fact]
    public void CancelResumesCountingUnlessTheRatingIsOneOff()
    {
        var dir = World.Start();
        var prompts = new List<int>();
        // Cancelling restarts the count: the prompt comes on the third launch and again five
        // launches later, on the eighth, and no page is opened.
        for (int launch = 2; launch <= 8; launch++)
        {
            World.Restart(dir);
            if (Prompted)
            {
                prompts.Add(launch);
                Commands.Click("UI/Messages/Conform/Cancel");
            }
        }
        Assert.Equal(new[] { 3, 8 }, prompts);
        Assert.Null(StandIn.lastOpenedURL);

        dir = World.Start();
        World.Restart(dir);
        World.Restart(dir);
        // With OneOff set before cancelling the third-launch prompt, no later launch up to the
        // eighth prompts again.
        Reviews.Singleton.OneOff = true;
        Commands.Click("UI/Messages/Conform/Cancel");
        for (int launch = 4; launch <= 8; launch++)
        {
            World.Restart(dir);
            Assert.False(Prompted);
        }
    }

    [Fact]
    public void TheRateButtonOpensItsURLAndEachScreenStartsItsMusicOnlyWhenItDiffers()
    {
        World.Start();
        var menuMusic = Music.clip;
        // The menu clip plays from launch and login keeps the same clip. The Rate button opens the
        // store page, and the map screen switches to its own clip.
        Assert.Equal("bgm-menu", menuMusic.name);
        Assert.True(Music.isPlaying);
        Login();
        Assert.Same(menuMusic, Music.clip);
        Commands.Click("UI/MainMenu/Rate");
        Assert.Equal("https://play.google.com/store/apps/details?id=com.example.zombiedefence", StandIn.lastOpenedURL);
        Commands.Click("UI/MainMenu/SinglePlayer");
        Assert.Equal("bgm-map", Music.clip.name);
        Assert.True(Music.isPlaying);
    }
}
