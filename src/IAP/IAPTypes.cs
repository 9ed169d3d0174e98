using System.Collections.Generic;

/// <summary>The project's SKUs; the store SKU strings parse to these names.</summary>
public enum IAPSKU { UNDEFINE, SaleP90, SaleAK47, SalePRD, SaleNewPack, SaleEpicPack, RemoveAds, DoubleCoins }

namespace IAP
{
    public enum IAPStore { Undefined, Google }

    /// <summary>What IAPInitialize tells the store screens.</summary>
    public interface IIAPEvent
    {
        void OnQueryInventorySucceeded(List<IAPInfo> infos);
        void OnQueryInventoryFailed(string error);
        void OnPurchaseSucceeded(IAPInfo info);
        void OnPurchaseFailed(string error);
        void OnRestoreSucceeded();
        void OnRestoreFailed(string error);
        void OnTransactionRestored(IAPInfo info);
    }
}
