/*
 * An IAPItem shows one SKU's title and price once its Info is set, and starts a purchase from its
 * button, showing progress only when Purchase accepts the request. IAPItems hides that progress
 * when a purchase or restore ends and alerts the result. It grants by SKU for both bought and
 * restored transactions.
 */
using UnityEngine;

namespace IAP
{
    /// <summary>One SKU of the store: its title, its price and a buy button.</summary>
    public class IAPItem : IAPItemBase
    {
        public UILabel Title;
        public UILabel Price;
        public UIButton BuyButton;

        public override IAPInfo Info
        {
            get
            {
                return base.Info;
            }
            set
            {
                // The base value is stored first; the labels then read value.Details, which must
                // not be null.
                base.Info = value;
                Title.text = value.Details.Title;
                Price.text = value.Details.Price;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Set replaces any handlers already on the button with this one.
            EventDelegate.Set(BuyButton.onClick, OnBuyButtonClicked);
        }

        public void OnBuyButtonClicked()
        {
            if (Purchase())
            {
                // The spinner shows only when Purchase accepted the request; PurchaseFinished
                // hides it.
                UIMessage.ShowProgressing();
            }
        }
    }

    /// <summary>The store's list: one IAPItem per visible SKU; grants what is bought or restored.</summary>
    public class IAPItems : IAPItemsBase
    {
        protected override void QueryInventoryFinished(bool success, string error)
        {
            Debug.Log(string.Format("Store inventory: {0} {1}", success, error));
        }

        protected override void PurchaseFinished(bool success, string error, IAPItemBase item)
        {
            UIMessage.HideProgressing();
            if (success)
            {
                Grant(item.SKU);
                UIMessage.ShowAlert("PaySucceed", null, false);
            }
            else
            {
                UIMessage.ShowAlert("PayFailed", null, false);
            }
        }

        protected override void RestoreFinished(bool success, string error)
        {
            UIMessage.HideProgressing();
            UIMessage.ShowAlert(success ? "RestoreSucceed" : "RestoreFailed", null, false);
        }

        protected override void TransactionRestored(IAPItemBase item)
        {
            Grant(item.SKU);
        }

        /// <summary>
        /// Only RemoveAds and DoubleCoins set a flag; every other SKU, such as the Sale ones,
        /// grants nothing here. Setting a flag again on a restore changes nothing.
        /// </summary>
        static void Grant(IAPSKU SKU)
        {
            switch (SKU)
            {
                case IAPSKU.RemoveAds:
                    GameController.RemoveAds = true;
                    break;
                case IAPSKU.DoubleCoins:
                    GameController.DoubleCoins = true;
                    break;
                default:
                    break;
            }
        }
    }
}
