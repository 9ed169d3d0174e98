/*
 * Runs the limited-time in-app sales: three single-gun offers and two bundle packs, each tracked
 * by an int persisted through xDataPrefs, where -1 means the offer is over. OnGameOver advances
 * the offer state, and the Buy methods start a store purchase through Purchase. A successful
 * payment or a store restore ends in OnPurchase, which writes the granted guns and item stocks
 * into xDataPrefs and raises RefreshGuns and RefreshItems. Every setter calls SaveAll, so each
 * change is written out at once.
 */
using System;
using UnityEngine;

public class SaleAddition
{
    #region SaleAddition
    /// <summary>
    /// Raised by OnPurchase after it has written gun ownership or item stocks.
    /// </summary>
    public static event Action RefreshGuns;
    public static event Action RefreshItems;

    public static bool IsPaid
    {
        // False when the key has never been written; FirstPay shows its message only while this
        // stays false.
        get { return xDataPrefs.Get<bool>("IsPaid", false); }
        set { xDataPrefs.Set("IsPaid", value); xDataPrefs.SaveAll(); }
    }

    public static void FirstPay()
    {
        if (!IsPaid)
        {
            UIMessage.ShowDropDownMessage("FirstPay", null, false);
        }
    }

    /// <summary>
    /// Runs before the first use of any static member, so restore notifications are handled only
    /// once something has touched SaleAddition.
    /// </summary>
    static SaleAddition()
    {
        Debug.Log("SaleAddition.");
        IAP.IAPInitialize.OnTransactionRestored += OnRestore;
    }

    /// <summary>
    /// Offer state for the single-gun sale: 0 by default, 1 makes BuyP90 prompt, and -1 after the
    /// player declines or the gun is granted. AK47 and RPD follow the same scheme.
    /// </summary>
    public static int P90
    {
        get { return xDataPrefs.Get<int>("P90", 0); }
        set { xDataPrefs.Set("P90", value); xDataPrefs.SaveAll(); }
    }

    /// <summary>
    /// Ownership flag in the Guns section; OnPurchase sets it when the sale is granted.
    /// </summary>
    private static bool P90IsPurchased
    {
        get { return xDataPrefs.Get<bool>("Guns", "cfq05IsPurchased", false); }
        set { xDataPrefs.Set("Guns", "cfq05IsPurchased", value); xDataPrefs.SaveAll(); }
    }

    public static void BuyP90()
    {
        // Nothing is offered without a ready store, except in the editor, where the prompt is
        // shown regardless.
        if (!IAP.IAPInitialize.IsReady && !Application.isEditor)
        {
            return;
        }

        if (!P90IsPurchased && P90 == 1)
        {
            UIMessage.ShowConform("PayForP90", "PayNow", "PayNever", (buy) =>
            {
                if (buy == UIMessage.ConformEnum.OK)
                {
                    Purchase(IAPSKU.SaleP90);
                }
                else
                {
                    // Declining sets -1, so the == 1 check fails until the value is set to 1
                    // again.
                    SaleAddition.P90 = -1;
                }
            }, false);
        }
    }


    public static int AK47
    {
        get { return xDataPrefs.Get<int>("AK47", 0); }
        set { xDataPrefs.Set("AK47", value); xDataPrefs.SaveAll(); }
    }

    private static bool AK47IsPurchased
    {
        get { return xDataPrefs.Get<bool>("Guns", "bq01IsPurchased", false); }
        set { xDataPrefs.Set("Guns", "bq01IsPurchased", value); xDataPrefs.SaveAll(); }
    }

    public static void BuyAK47()
    {
        if (!IAP.IAPInitialize.IsReady && !Application.isEditor)
        {
            return;
        }

        if (!AK47IsPurchased && AK47 == 1)
        {
            UIMessage.ShowConform("PayForAK47", "PayNow", "PayNever", (buy) =>
            {
                if (buy == UIMessage.ConformEnum.OK)
                {
                    Purchase(IAPSKU.SaleAK47);
                }
                else
                {
                    SaleAddition.AK47 = -1;
                }
            }, false);
        }
    }


    public static int RPD
    {
        get { return xDataPrefs.Get<int>("RPD", 0); }
        set { xDataPrefs.Set("RPD", value); xDataPrefs.SaveAll(); }
    }

    private static bool RPDIsPurchased
    {
        get { return xDataPrefs.Get<bool>("Guns", "bq06IsPurchased", false); }
        set { xDataPrefs.Set("Guns", "bq06IsPurchased", value); xDataPrefs.SaveAll(); }
    }

    public static void BuyRPD()
    {
        if (!IAP.IAPInitialize.IsReady && !Application.isEditor)
        {
            return;
        }

        if (!RPDIsPurchased && RPD == 1)
        {
            UIMessage.ShowConform("PayForRPD", "PayNow", "PayNever", (buy) =>
            {
                if (buy == UIMessage.ConformEnum.OK)
                {
                    Purchase(IAPSKU.SalePRD);
                }
                else
                {
                    SaleAddition.RPD = -1;
                }
            }, false);
        }
    }

    /// <summary>
    /// Stock counters for three items; the packs add to them rather than overwrite them.
    /// </summary>
    private static int ReviveStock
    {
        get { return xDataPrefs.Get<int>("Items", "Xhp07ItemsStock"); }
        set { xDataPrefs.Set("Items", "Xhp07ItemsStock", value); xDataPrefs.SaveAll(); }
    }

    private static int GatlingStock
    {
        get { return xDataPrefs.Get<int>("Items", "Xhp03ItemsStock"); }
        set { xDataPrefs.Set("Items", "Xhp03ItemsStock", value); xDataPrefs.SaveAll(); }
    }


    private static int C4Stock
    {
        get { return xDataPrefs.Get<int>("Items", "Xhp02ItemsStock"); }
        set { xDataPrefs.Set("Items", "Xhp02ItemsStock", value); xDataPrefs.SaveAll(); }
    }

    private static bool SVDIsPurchased
    {
        get { return xDataPrefs.Get<bool>("Guns", "jjq03IsPurchased", false); }
        set { xDataPrefs.Set("Guns", "jjq03IsPurchased", value); xDataPrefs.SaveAll(); }
    }

    private static bool MP5IsPurchased
    {
        get { return xDataPrefs.Get<bool>("Guns", "cfq03IsPurchased", false); }
        set { xDataPrefs.Set("Guns", "cfq03IsPurchased", value); xDataPrefs.SaveAll(); }
    }

    /// <summary>
    /// The new pack is offered on every fourth value of its counter: NewPack 0 qualifies, 3 after
    /// three more games does not, and 4 after the fourth does again.
    /// </summary>
    public static bool CanNewPack
    {
        get { return AliveNewPack && NewPack % 4 == 0; }
    }

    /// <summary>
    /// The pack ends once either of its two guns is owned, by any route that sets the flags, or
    /// once the counter is -1.
    /// </summary>
    public static bool AliveNewPack
    {
        get
        {
            if (SVDIsPurchased || MP5IsPurchased)
            {
                return false;
            }

            return NewPack != -1;
        }
    }

    public static int NewPackTick
    {
        get { return xDataPrefs.Get<int>("NewPackTick", 0); }
        set { xDataPrefs.Set("NewPackTick", value); xDataPrefs.SaveAll(); }
    }


    public static int NewPack
    {
        get { return xDataPrefs.Get<int>("NewPack", 0); }
        set { xDataPrefs.Set("NewPack", value); xDataPrefs.SaveAll(); }
    }

    /// <summary>
    /// The callback gets true only after the success alert is dismissed and the pack granted, and
    /// false after the failure alert.
    /// </summary>
    public static void BuyNewPack(Action<bool> callback)
    {
        Purchase(IAPSKU.SaleNewPack, callback);
    }


    private static bool M200IsPurchased
    {
        get { return xDataPrefs.Get<bool>("Guns", "jjq08IsPurchased", false); }
        set { xDataPrefs.Set("Guns", "jjq08IsPurchased", value); xDataPrefs.SaveAll(); }
    }

    private static bool M249IsPurchased
    {
        get { return xDataPrefs.Get<bool>("Guns", "bq07IsPurchased", false); }
        set { xDataPrefs.Set("Guns", "bq07IsPurchased", value); xDataPrefs.SaveAll(); }
    }

    private static bool M202IsPurchased
    {
        get { return xDataPrefs.Get<bool>("Guns", "hjt04IsPurchased", false); }
        set { xDataPrefs.Set("Guns", "hjt04IsPurchased", value); xDataPrefs.SaveAll(); }
    }

    public static bool CanEpicPack
    {
        get { return AliveEpicPack && EpicPack % 4 == 0; }
    }

    /// <summary>
    /// The epic pack also needs at least five finished games. With NewPackTick starting at 0, the
    /// fifth OnGameOver raises it to 5 and EpicPack to 1, so CanEpicPack first turns true after the
    /// eighth game, when EpicPack reaches 4.
    /// </summary>
    public static bool AliveEpicPack
    {
        get
        {
            if (M200IsPurchased || M249IsPurchased || M202IsPurchased)
            {
                return false;
            }

            return EpicPack != -1 && NewPackTick >= 5;
        }
    }

    public static int EpicPack
    {
        get { return xDataPrefs.Get<int>("EpicPack", 0); }
        set { xDataPrefs.Set("EpicPack", value); xDataPrefs.SaveAll(); }
    }

    public static void BuyEpicPack(Action<bool> callback)
    {
        Purchase(IAPSKU.SaleEpicPack, callback);
    }

    /// <summary>After each game the sale ticks on, and so do the packs still on offer.</summary>
    public static void OnGameOver()
    {
        // The tick rises before the alive checks, so the game that reaches five already advances
        // EpicPack.
        NewPackTick++;
        if (AliveNewPack)
        {
            NewPack++;
        }
        if (AliveEpicPack)
        {
            EpicPack++;
        }
    }


    static void log(string msg)
    {
    }

    static void Purchase(IAPSKU SKU, Action<bool> callback = null)
    {
        // The return value says whether the store request started; the lambda runs later with the
        // outcome.
        bool IsSuccess = IAP.IAPInitialize.Purchase(SKU, (success, msg) =>
        {
            // The spinner is hidden in both outcomes; it is shown below only if the request
            // started.
            UIMessage.HideProgressing();
            if (success)
            {
                log(string.Format("OnPaySucceed: {0}", msg));
                UIMessage.ShowAlert("PaySucceed", () =>
                {
                    // The grant runs only after the success alert is dismissed, and the caller's
                    // callback runs after the grant.
                    OnPurchase(SKU);

                    if (callback != null)
                    {
                        callback(true);
                    }
                }, false);
            }
            else
            {
                log(string.Format("OnPayFailed: {0}", msg));
                UIMessage.ShowAlert("PayFailed", () =>
                {
                    if (callback != null)
                    {
                        callback(false);
                    }
                }, false);
            }
        });

        if (IsSuccess)
        {
            // The progress overlay appears only while a store request is actually pending.
            UIMessage.ShowProgressing();
        }
    }


    /// <summary>
    /// Applies a sale's reward. Each branch first sets the offer state to -1, which ends the offer
    /// and makes OnRestore skip it later. It then marks the guns owned, counts them in
    /// PlayerInfo.PurchasedGuns and raises the refresh events. The new pack adds 5 of each item and
    /// two guns; the epic pack adds 10 of each and three guns.
    /// </summary>
    static void OnPurchase(IAPSKU SKU)
    {
        Debug.Log(string.Format("SaleAddition Purchase: {0}", SKU));
        switch (SKU)
        {
            case IAPSKU.SaleP90:
                P90 = -1;
                P90IsPurchased = true;
                PlayerInfo.PurchasedGuns++;
                RefreshGuns();
                break;
            case IAPSKU.SaleAK47:
                AK47 = -1;
                AK47IsPurchased = true;
                PlayerInfo.PurchasedGuns++;
                RefreshGuns();
                break;
            case IAPSKU.SalePRD:
                RPD = -1;
                RPDIsPurchased = true;
                PlayerInfo.PurchasedGuns++;
                RefreshGuns();
                break;
            case IAPSKU.SaleNewPack:
                NewPack = -1;
                ReviveStock += 5;
                GatlingStock += 5;
                C4Stock += 5;
                RefreshItems();
                SVDIsPurchased = true;
                MP5IsPurchased = true;
                PlayerInfo.PurchasedGuns += 2;
                RefreshGuns();
                break;
            case IAPSKU.SaleEpicPack:
                EpicPack = -1;
                ReviveStock += 10;
                GatlingStock += 10;
                C4Stock += 10;
                RefreshItems();
                M200IsPurchased = true;
                M249IsPurchased = true;
                M202IsPurchased = true;
                PlayerInfo.PurchasedGuns += 3;
                RefreshGuns();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Handles purchases reported by a store restore. A sale whose state is already -1 is skipped,
    /// so a grant recorded on this device is not applied twice. SKUs not listed here go to
    /// OnPurchase unconditionally and match none of its cases.
    /// </summary>
    static void OnRestore(IAPSKU SKU)
    {
        Debug.Log(string.Format("SaleAddition Restore: {0}", SKU));
        switch (SKU)
        {
            case IAPSKU.SaleP90:
                if (P90 != -1)
                {
                    OnPurchase(SKU);
                }
                break;
            case IAPSKU.SaleAK47:
                if (AK47 != -1)
                {
                    OnPurchase(SKU);
                }
                break;
            case IAPSKU.SalePRD:
                if (RPD != -1)
                {
                    OnPurchase(SKU);
                }
                break;
            case IAPSKU.SaleNewPack:
                if (NewPack != -1)
                {
                    OnPurchase(SKU);
                }
                break;
            case IAPSKU.SaleEpicPack:
                if (EpicPack != -1)
                {
                    OnPurchase(SKU);
                }
                break;
            default:
                OnPurchase(SKU);
                break;
        }
    }

    #endregion
}
