/*
 * Drives the gun loadout screen through its UI, starting each test from a fresh save reached by
 * way of the main menu, a map and that map's mission screen. Open and Reopen lead back to the
 * loadout screen; Reopen does so after a restart on the same save directory, so purchases,
 * equipped slots, stock and levels can be checked after a restart. Message and Ok read and answer
 * the shared confirm dialog, one prompt at a time. Balances follow from a new save holding 100
 * coins and 10 diamonds.
 */
using UnityEngine;
using Xunit;

public class LoadoutTests
{
    /// <summary>
    /// Path prefix of the list rows. Rows are named by zero-padded index, so Grid + "002" is the
    /// third entry of the open tab.
    /// </summary>
    const string Grid = "UI/ChooseGun/List/Scroll/Grid/";

    /// <summary>
    /// Returns the save directory from World.ToMenu so a test can later pass it to Reopen. With
    /// tutorialOff, the main menu's tutorial toggle is clicked before the map is chosen, which the
    /// tutorial test shows keeps the loadout tutorial hidden.
    /// </summary>
    static string Open(string map = "Map01", bool tutorialOff = false)
    {
        var dir = World.ToMenu();
        if (tutorialOff)
        {
            Commands.Click("UI/MainMenu/Tutorial/Toggle");
        }
        Commands.Click("UI/MainMenu/SinglePlayer");
        Commands.Click("UI/Map/" + map);
        Commands.Click("UI/Mission/Continue");
        Assert.Equal("ChooseGun", World.ScreenName);
        return dir;
    }

    /// <summary>
    /// Restarts on the given directory and logs in with a typed name, because login refuses an
    /// empty name, then walks to Map01's loadout screen. Unlike Open, it makes no assertion on the
    /// screen it reaches.
    /// </summary>
    static void Reopen(string dir)
    {
        World.Restart(dir);
        Commands.Type("UI/Login/NameInput", "Al");
        Commands.Click("UI/Login/FreeButton");
        Commands.Click("UI/MainMenu/SinglePlayer");
        Commands.Click("UI/Map/Map01");
        Commands.Click("UI/Mission/Continue");
    }

    /// <summary>
    /// Reads the confirm dialog's label, and Ok presses that dialog's OK button, so each call
    /// answers whichever confirm is currently showing.
    /// </summary>
    static string Message { get { return World.Text("UI/Messages/Conform/Label"); } }

    static void Ok() { Commands.Click("UI/Messages/Conform/OK"); }


    [Fact]
    public void EachTabListsItsEntriesAndTheSelectedOneShowsItsStatsAndPreview()
    {
        Open();
        Commands.Click("UI/ChooseGun/Tutorial/Hide");
        // The first tab opens with its equipped gun selected. The damage label shows the current
        // value, then the next level's value inside a colour tag.
        Assert.Equal("Scout", World.Text("UI/ChooseGun/ItemName"));
        Assert.Equal("80 >> [FFD701]84[-]", World.Text("UI/ChooseGun/DamageSlider/Label"));
        Assert.Equal("Equipped", World.Text(Grid + "000/Equip/Label"));
        Assert.Equal("1,200", World.Text(Grid + "001/BuyWithCoins/Price"));
        Assert.Equal("60", World.Text(Grid + "002/BuyWithDiamonds/Price"));

        Commands.Click("UI/ChooseGun/Tabs/SecondaryGun");
        string[] prices = { "1,000", "2,000", "3,000", "5,000", "8,000" };
        for (int i = 0; i < prices.Length; i++)
        {
            // Builds the row names 001 to 005 (i = 0 gives "001"), so the five secondary prices
            // are read from the second row onward and row 000 is skipped.
            Assert.Equal(prices[i], World.Text(Grid + "00" + (i + 1) + "/BuyWithCoins/Price"));
        }
        // Selecting row 002 shows that gun's name and the level shown on its level lock.
        Commands.Click(Grid + "002/Checked");
        Assert.Equal("P90", World.Text("UI/ChooseGun/ItemName"));
        Assert.Equal("2", World.Text(Grid + "002/LevelLock/Label"));

        Commands.Click("UI/ChooseGun/Tabs/RPG");
        // Row 002 was shown on the secondary tab but is not active after switching to the RPG tab,
        // so rows past a tab's entries are not left showing.
        Assert.False(World.Active(Grid + "002"));

        Commands.Click("UI/ChooseGun/Tabs/Items");
        Assert.Equal("Revive", World.Text("UI/ChooseGun/ItemName"));
        Assert.Equal("Brings you back into the fight once.", World.Text("UI/ChooseGun/ItemDescription"));
        Assert.Equal("Stock: 0", World.Text(Grid + "002/Stock"));
        // Items show a description and a stock count, and the damage slider is hidden for them.
        Assert.False(World.Active("UI/ChooseGun/DamageSlider"));

        Commands.Click("UI/ChooseGun/Tabs/Turret");
        Assert.Equal("Turret", World.Text("UI/ChooseGun/ItemName"));
        Assert.Equal("20 >> [FFD701]21[-]", World.Text("UI/ChooseGun/DamageSlider/Label"));
        Assert.False(World.Active("UI/ChooseGun/AmmoSlider"));
        // pt01 is the turret's preview model. A horizontal drag of 30 across the viewport must
        // rotate it around its vertical axis.
        var preview = GameObject.Find("UI/ChooseGun/ViewPortCamera/Anchor/pt01(Clone)").transform;
        Commands.Drag("UI/ChooseGun/DragViewPort", 30, 0);
        Assert.NotEqual(0f, preview.localEulerAngles.y);

        // Four entries all fit, so the list stays at its start.
        Object.FindObjectOfType<ChooseGunUIState>().items.Add(GameController.GamingItems["Xhp02"]);
        // Clicking the tab again rebuilds the list from items, which now also holds the Xhp02
        // entry added above.
        Commands.Click("UI/ChooseGun/Tabs/Items");
        Assert.Equal(0f, Object.FindObjectOfType<UIScrollView>().dragAmount.x);
        // An empty StandIn.errors shows that no error was recorded during the whole walk through
        // the tabs.
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void BuyingWithCoinsAddsStockAndALowLevelGunIsBoughtWithDiamonds()
    {
        Open();
        Commands.Click("UI/ChooseGun/Tabs/Items");
        Commands.Click(Grid + "002/BuyWithCoins");
        // The third item row is C4. Its 100-coin price takes a new save's whole balance, 100 - 100
        // = 0, and its stock goes from 0 to 1 both on screen and in the Items prefs.
        Assert.Equal("Buy for 100 coins: C4?", Message);
        Ok();
        Assert.Equal(0u, GameController.PlayerCash);
        Assert.Equal("Stock: 1", World.Text(Grid + "002/Stock"));
        Assert.Equal(1, xDataPrefs.Get<int>("Items", "Xhp02ItemsStock", 0));

        Commands.Click("UI/ChooseGun/Tabs/RPG");
        // The RPG needs a higher level than a new player has, so paying with coins first offers
        // diamonds instead. Two OKs then pay 8 of the 10 diamonds, leaving 2.
        Commands.Click(Grid + "000/BuyWithCoins");
        Assert.Equal("Your level is too low for this gun. Buy it with diamonds?", Message);
        Ok();
        Assert.Equal("Buy for 8 diamonds: RPG-7?", Message);
        Ok();
        Assert.Equal(2u, GameController.PlayerDiamond);
        Assert.Equal("Bought. Equip it now?", Message);
        // Declining the equip prompt leaves the gun owned but not equipped: the row offers Equip,
        // its coin price is gone, and hjt01 is stored as purchased.
        Commands.Click("UI/Messages/Conform/Cancel");
        Assert.Equal("Equip", World.Text(Grid + "000/Equip/Label"));
        Assert.False(World.Active(Grid + "000/BuyWithCoins"));
        Assert.True(xDataPrefs.Get<bool>("Guns", "hjt01IsPurchased", false));
    }

    [Fact]
    public void TooFewCoinsOrDiamondsOffersTheStoreAndBuysNothing()
    {
        Open();
        // The first OK confirms the diamond price, which the 10 diamonds cannot cover, so the
        // store offer follows. Cancelling it keeps the loadout open.
        Commands.Click(Grid + "001/BuyWithDiamonds");
        Ok();
        Assert.Equal("Not enough diamonds. Open the store?", Message);
        Commands.Click("UI/Messages/Conform/Cancel");
        // The coin price of 1,200 exceeds the 100 coins. Accepting the store offer switches the UI
        // state machine to the IAP state, while both balances and the purchased flag stay
        // unchanged.
        Commands.Click(Grid + "001/BuyWithCoins");
        Ok();
        Assert.Equal("Not enough coins. Open the store?", Message);
        Ok();
        Assert.IsType<IAPUIState>(UIController.Instance.StateMachine.currentState);
        Assert.Equal(100u, GameController.PlayerCash);
        Assert.Equal(10u, GameController.PlayerDiamond);
        Assert.False(xDataPrefs.Get<bool>("Guns", "jjq03IsPurchased", false));
    }

    [Fact]
    public void UpgradingPaysRaisesTheStatsAndTheTopLevelIsReported()
    {
        Open();
        // Tops the balances up to 10,000 coins and 30 diamonds so the purchase and both upgrades
        // can be paid for.
        GameController.PlusOrMinusPlayerCash(9900);
        GameController.PlusOrMinusPlayerDiamond(20);
        Commands.Click("UI/ChooseGun/Tabs/SecondaryGun");
        Commands.Click(Grid + "003/BuyWithDiamonds");
        // The two OKs answer the purchase confirmation and the prompt that follows it, as in the
        // diamond purchase of the buying test.
        Ok();
        Ok();
        Commands.Click("UI/ChooseGun/UpgradeButton");
        Assert.Equal("Upgrade for 700 coins: AK47?", Message);
        // 10,000 - 700 = 9,300. The damage label moves up one level, and the button now shows the
        // next upgrade's price.
        Ok();
        Assert.Equal(9300u, GameController.PlayerCash);
        Assert.Equal("37 >> [FFD701]38[-]", World.Text("UI/ChooseGun/DamageSlider/Label"));
        Assert.Equal("2,800", World.Text("UI/ChooseGun/UpgradeButton/Label"));
        Commands.Click("UI/ChooseGun/UpgradeButton");
        // 9,300 - 2,800 = 6,500 and bq01 reaches level 2, its top: the ammo label shows Max, the
        // upgrade button is hidden and the top-level achievement is completed.
        Ok();
        Assert.Equal(6500u, GameController.PlayerCash);
        Assert.Equal("34 [FFD701]Max[-]", World.Text("UI/ChooseGun/AmmoSlider/Label"));
        Assert.False(World.Active("UI/ChooseGun/UpgradeButton"));
        Assert.Equal(2, xDataPrefs.Get<int>("Guns", "bq01GunLevel", 0));
        var top = AchievementManager.Instance.Achievements.Find(a => a.Type == AchievementType.GunXReachesTheTopLevel);
        Assert.True(top.IsCompleted);
    }

    [Fact]
    public void EquippingTakesTheTypesSlotAndSurvivesARestart()
    {
        var dir = Open();
        // 100 + 900 gives exactly the 1,000 that row 001 of the secondary tab costs, so the
        // purchase leaves 0 coins.
        GameController.PlusOrMinusPlayerCash(900);
        Commands.Click("UI/ChooseGun/Tabs/SecondaryGun");
        Commands.Click(Grid + "001/BuyWithCoins");
        Ok();
        Ok();
        // Equipping the bought gun takes the secondary slot from its previous holder, row 000.
        Assert.Equal("Equip", World.Text(Grid + "000/Equip/Label"));
        Assert.Equal("Equipped", World.Text(Grid + "001/Equip/Label"));
        Commands.Click("UI/ChooseGun/Tabs/RPG");
        // Paying with diamonds directly skips the low-level prompt that paying with coins brings
        // up.
        Commands.Click(Grid + "000/BuyWithDiamonds");
        Ok();
        Ok();

        Reopen(dir);
        var state = Object.FindObjectOfType<ChooseGunUIState>();
        // After the restart, the three slot sprites hold the primary, secondary and RPG choices in
        // that order.
        Assert.Equal(new[] { "jjq01", "cfq03", "hjt01" }, System.Array.ConvertAll(state.EquipedGunsUISprite, s => s.spriteName));
        Commands.Click("UI/ChooseGun/Tabs/SecondaryGun");
        Assert.Equal("Equip", World.Text(Grid + "000/Equip/Label"));
        Assert.Equal("Equipped", World.Text(Grid + "001/Equip/Label"));
        // Equipping row 000 moves cfq01 into slot 1 and clears cfq03's stored equipped flag.
        Commands.Click(Grid + "000/Equip");
        Assert.Equal("cfq01", state.EquipedGunsUISprite[1].spriteName);
        Assert.False(xDataPrefs.Get<bool>("Guns", "cfq03IsEquiped", true));

        // With only the sniper rifle equipped, the RPG is equipped and then keeps its slot.
        xDataPrefs.Set("Guns", "cfq01IsEquiped", false);
        xDataPrefs.Set("Guns", "hjt01IsEquiped", false);
        xDataPrefs.SaveAll();
        Reopen(dir);
        state = Object.FindObjectOfType<ChooseGunUIState>();
        Commands.Click("UI/ChooseGun/Tabs/RPG");
        Commands.Click(Grid + "000/Equip");
        Commands.Click("UI/ChooseGun/Tabs/SecondaryGun");
        Commands.Click(Grid + "000/Equip");
        Assert.Equal(new[] { "jjq01", "cfq01", "hjt01" }, System.Array.ConvertAll(state.EquipedGunsUISprite, s => s.spriteName));
        Assert.True(xDataPrefs.Get<bool>("Guns", "hjt01IsEquiped", false));
    }

    /// <summary>
    /// Sends OnClick straight to the Start button and runs one frame. It then checks that the
    /// screen has switched to Empty, that the Loading scene was requested and that the default guns
    /// and turret are in use; callers check which map LoadingManager will load.
    /// </summary>
    static void StartTheGame()
    {
        UICamera.Notify(GameObject.Find("UI/ChooseGun/Start"), "OnClick", null);
        StandIn.Frame();
        Assert.Equal("Empty", World.ScreenName);
        Assert.Equal("Loading", StandIn.LoadedScene);
        Assert.Equal("jjq01", GameController.GunsUsing[0].ID);
        Assert.Equal("cfq01", GameController.GunsUsing[1].ID);
        Assert.Equal("pt01", GameController.TulletUsing.ID);
    }

    [Fact]
    public void StartingLoadsTheChosenMapOrARandomOneForTheDaily()
    {
        Open();
        StartTheGame();
        Assert.Equal("Map01", LoadingManager.loadingSceneName);

        Open("DailyMap");
        StartTheGame();
        // The daily entry loads one of these two maps at random, and starting it uses up the day's
        // play.
        Assert.Contains(LoadingManager.loadingSceneName, new[] { "Map01", "Map02" });
        Assert.False(DailyUtility.DailyAvliable());

        // A loadout screen without a tutorial starts too.
        Open("Map01", true);
        Object.FindObjectOfType<ChooseGunUIState>().toturial = null;
        StartTheGame();
    }

    [Fact]
    public void TheTutorialSlowsTimeUntilHiddenAndStaysHiddenWhenSwitchedOff()
    {
        Open();
        // After a second, the tutorial is showing and time is nearly stopped. Hiding it restores
        // normal time.
        Commands.Wait(1);
        Assert.True(World.Active("UI/ChooseGun/Tutorial"));
        Assert.True(Time.timeScale < 0.01f);
        Commands.Click("UI/ChooseGun/Tutorial/Hide");
        Assert.False(World.Active("UI/ChooseGun/Tutorial"));
        Assert.Equal(1f, Time.timeScale);

        // With the main menu toggle switched off, the tutorial never appears and time keeps its
        // normal scale.
        Open("Map01", true);
        Commands.Wait(1);
        Assert.False(World.Active("UI/ChooseGun/Tutorial"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AnItemIsUsedUntilItsStockIsGone()
    {
        var dir = Open();
        // Coins are raised to 300 to pay for row 000 of the items tab, Xhp07. The one unit bought
        // allows a single Use, so the second Use fails.
        GameController.PlusOrMinusPlayerCash(200);
        Commands.Click("UI/ChooseGun/Tabs/Items");
        Commands.Click(Grid + "000/BuyWithCoins");
        Ok();
        Assert.True(GameController.GamingItems["Xhp07"].Use());
        Assert.False(GameController.GamingItems["Xhp07"].Use());
        // The emptied stock is saved, so the restarted screen shows 0.
        Reopen(dir);
        Commands.Click("UI/ChooseGun/Tabs/Items");
        Assert.Equal("Stock: 0", World.Text(Grid + "000/Stock"));
    }

    [Fact]
    public void OldItemLevelsAreClearedOncePerSave()
    {
        // World.Start begins at login without entering the menu, so a level can be written under
        // Guns for an item id before the first reopen.
        var dir = World.Start();
        xDataPrefs.Set("Guns", "Xhp07GunLevel", 3);
        xDataPrefs.SaveAll();
        // The first launch on this save resets the stored level from 3 to 0. A level written
        // afterwards is kept, so the reset runs only once per save.
        Reopen(dir);
        Assert.Equal(0, xDataPrefs.Get<int>("Guns", "Xhp07GunLevel", -1));
        xDataPrefs.Set("Guns", "Xhp07GunLevel", 3);
        xDataPrefs.SaveAll();
        Reopen(dir);
        Assert.Equal(3, xDataPrefs.Get<int>("Guns", "Xhp07GunLevel", -1));
    }
}
