/*
 * Drives in-app purchases through the store screen, the sale offer and the level-up offers.
 * Payments fail unless OpenIAB.payForTests is set, in which case they succeed. Billing is ready
 * once the menu is reached; visible SKUs are listed in the store and the others are not. A
 * purchase or restore ends in a PaySucceed, PayFailed or RestoreSucceed alert. In SaleAddition, -1
 * marks an offer as sold or declined, while a failed payment leaves the counter unchanged.
 */
using System.Linq;
using IAP;
using OnePF;
using UnityEngine;
using Xunit;

public class StoreTests
{
    /// <summary>A touch on the button, looked at before the next frame runs, then the frames.</summary>
    static bool ProgressShownOnClick(string path)
    {
        UICamera.Notify(GameObject.Find(path), "OnClick", null);
        bool shown = UIMessage.Instance.Progressing.activeSelf;
        Commands.Settle();
        return shown;
    }

    [Fact]
    public void BillingStartsAndTheStoreListsTheVisibleSkus()
    {
        World.ToMenu();
        Assert.True(IAPInitialize.IsReady);
        // Two SKUs are visible and five are kept off the list. Store rows are named by index and
        // SKU, and the template row stays hidden.
        Assert.Equal(new[] { IAPSKU.RemoveAds, IAPSKU.DoubleCoins }, IAPInitialize.visible.Select(i => i.SKU));
        Assert.Equal(5, IAPInitialize.invisible.Count);
        Commands.Click("UI/MainMenu/Store");
        Assert.Equal("Store", World.ScreenName);
        Assert.Equal("RemoveAds", World.Text("UI/Store/Items/6_RemoveAds/Title"));
        Assert.Equal("$0.99", World.Text("UI/Store/Items/7_DoubleCoins/Price"));
        Assert.True(World.Active("UI/Store/Restore"));
        Assert.False(World.Active("UI/Store/Items/Template"));
        Commands.Click("UI/Store/Close");
        Assert.Equal("MainMenu", World.ScreenName);
    }

    [Fact]
    public void AnUnpaidStorePurchaseFailsAndRestoreGrantsNothing()
    {
        World.ToMenu();
        Commands.Click("UI/MainMenu/Store");
        // An unpaid purchase fails and removes the progress message. A restore then reports
        // success, but with nothing owned it leaves both switches off, ads showing and the
        // RemoveAds row listed.
        Assert.True(ProgressShownOnClick("UI/Store/Items/6_RemoveAds/Buy"));
        Assert.False(World.Active("UI/Messages/Progressing"));
        Assert.Equal(Localization.Get("PayFailed"), World.Text("UI/Messages/Alert/Label"));
        Commands.Click("UI/Messages/Alert/OK");
        Assert.True(ProgressShownOnClick("UI/Store/Restore"));
        Commands.Wait(3);
        Assert.Equal(Localization.Get("RestoreSucceed"), World.Text("UI/Messages/Alert/Label"));
        Assert.False(GameController.RemoveAds);
        Assert.False(GameController.DoubleCoins);
        Assert.True(AdManager.instance.shown);
        Assert.True(World.Active("UI/Store/Items/6_RemoveAds"));
    }

    [Fact]
    public void TheSaleOfferStaysOpenWhenUnpaidAndShowsTheEpicPackOnceAlive()
    {
        World.ToMenu();
        Assert.True(World.Active("UI/MainMenu/Sale/SaleMonitor"));
        // A fresh save offers the new pack but not the epic one. A failed payment keeps the sale
        // screen open with NewPack at 0.
        Commands.Click("UI/MainMenu/Sale/SaleMonitor");
        Assert.Equal("Sale", World.ScreenName);
        Assert.True(World.Active("UI/Sale/New"));
        Assert.False(World.Active("UI/Sale/Epic"));
        Assert.True(ProgressShownOnClick("UI/Sale/New/Buy"));
        Assert.Equal(Localization.Get("PayFailed"), World.Text("UI/Messages/Alert/Label"));
        Commands.Click("UI/Messages/Alert/OK");
        Assert.Equal("Sale", World.ScreenName);
        Assert.Equal(0, SaleAddition.NewPack);
        Commands.Click("UI/Sale/Close");
        Assert.Equal("MainMenu", World.ScreenName);

        // Setting NewPackTick to 5 makes the epic pack show the next time the offer opens.
        SaleAddition.NewPackTick = 5;
        Commands.Click("UI/MainMenu/Sale/SaleMonitor");
        Assert.True(World.Active("UI/Sale/Epic"));
    }

    [Fact]
    public void LevelUpsOfferTheGunsOnceAndTheLoadoutOffersTheP90()
    {
        World.ToMenu();
        // 1000 exp brings a level-up alert and then the AK47 offer, and cancelling marks the offer
        // -1.
        GameController.PlusPlayerExp(1000);
        Commands.Click("UI/Messages/Alert/OK");
        Assert.Equal(Localization.Get("PayForAK47"), World.Text("UI/Messages/Conform/Label"));
        Commands.Click("UI/Messages/Conform/Cancel");
        Assert.Equal(-1, SaleAddition.AK47);

        // More exp brings the RPD offer. The failed payment leaves RPD at 1, so the offer is not
        // marked as done.
        GameController.PlusPlayerExp(9100);
        Commands.Click("UI/Messages/Alert/OK");
        Assert.Equal(Localization.Get("PayForRPD"), World.Text("UI/Messages/Conform/Label"));
        Commands.Click("UI/Messages/Conform/OK");
        Assert.Equal(Localization.Get("PayFailed"), World.Text("UI/Messages/Alert/Label"));
        Commands.Click("UI/Messages/Alert/OK");
        Assert.Equal(1, SaleAddition.RPD);

        Commands.Click("UI/MainMenu/SinglePlayer");
        Commands.Click("UI/Map/Map01");
        Commands.Click("UI/Mission/Continue");
        Assert.Equal("ChooseGun", World.ScreenName);
        // With P90 unset, the loadout offers nothing. Once it is set to 1, the next visit offers
        // it, and cancelling marks it -1.
        Assert.False(World.Active("UI/Messages/Conform"));
        SaleAddition.P90 = 1;
        Commands.Click("UI/ChooseGun/Back");
        Commands.Click("UI/Map/Map01");
        Commands.Click("UI/Mission/Continue");
        Assert.Equal(Localization.Get("PayForP90"), World.Text("UI/Messages/Conform/Label"));
        Commands.Click("UI/Messages/Conform/Cancel");
        Assert.Equal(-1, SaleAddition.P90);
    }

    [Fact]
    public void PaidStorePurchasesAndRestoredOnesSetTheirSwitches()
    {
        World.ToMenu();
        Commands.Click("UI/MainMenu/Store");
        // With payForTests set, the payment succeeds: RemoveAds turns on, the ad object is
        // destroyed and DoubleCoins stays off.
        OpenIAB.payForTests = true;
        Commands.Click("UI/Store/Items/6_RemoveAds/Buy");
        Assert.Equal(Localization.Get("PaySucceed"), World.Text("UI/Messages/Alert/Label"));
        Assert.True(GameController.RemoveAds);
        Assert.False(AdManager.instance.shown);
        Assert.Null(GameObject.Find("AdManager"));
        Assert.False(GameController.DoubleCoins);
        Commands.Click("UI/Messages/Alert/OK");

        // Owned on this device but not yet granted: restore grants it.
        PlayerPrefs.SetInt("IAP_DoubleCoins", 1);
        Commands.Click("UI/Store/Restore");
        Commands.Wait(3);
        Assert.True(GameController.DoubleCoins);
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void APaidSaleGrantsThePackAndClosesTheOffer()
    {
        World.ToMenu();
        Commands.Click("UI/MainMenu/Sale/SaleMonitor");
        OpenIAB.payForTests = true;
        // A paid new pack grants 5 Xhp07 items and the cfq03 gun and marks the pack -1. It also
        // returns to the menu and hides the sale monitor.
        Commands.Click("UI/Sale/New/Buy");
        Assert.Equal(Localization.Get("PaySucceed"), World.Text("UI/Messages/Alert/Label"));
        Commands.Click("UI/Messages/Alert/OK");
        Assert.Equal("MainMenu", World.ScreenName);
        Assert.Equal(-1, SaleAddition.NewPack);
        Assert.Equal(5, xDataPrefs.Get<int>("Items", "Xhp07ItemsStock"));
        Assert.True(xDataPrefs.Get<bool>("Guns", "cfq03IsPurchased", false));
        Assert.False(World.Active("UI/MainMenu/Sale/SaleMonitor"));
    }
}
