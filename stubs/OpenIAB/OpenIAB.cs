// Stand-in for the OpenIAB billing service (namespace OnePF), written for this project: a plain
// local stand-in, not the vendor's code. Billing is supported, the inventory lists the mapped SKUs,
// and every purchase ends unpaid unless a test sets OpenIAB.payForTests. Events are raised one
// frame later by OpenIABEventManager.Update (at once when no event manager exists).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }

    public class Options
    {
        public string[] prefferedStoreNames = new string[0];
        public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class SkuDetails
    {
        public string Sku, Price, Title, Description;
        public override string ToString() { return string.Format("{{{0} {1} \"{2}\"}}", Sku, Price, Title); }
    }

    public class Purchase
    {
        public string Sku, OrderId;
        public static Purchase CreateFromSku(string sku) { return new Purchase { Sku = sku, OrderId = "order-" + sku }; }
        public override string ToString() { return string.Format("{{Purchase {0} {1}}}", Sku, OrderId); }
    }

    public class Inventory
    {
        readonly List<SkuDetails> skus;
        readonly Dictionary<string, Purchase> purchases;
        public Inventory(List<SkuDetails> skus, Dictionary<string, Purchase> purchases) { this.skus = skus; this.purchases = purchases; }
        public List<SkuDetails> GetAllAvailableSkus() { return new List<SkuDetails>(skus); }
        public bool HasPurchase(string sku) { return purchases.ContainsKey(sku); }
        public Purchase GetPurchase(string sku) { Purchase p; return purchases.TryGetValue(sku, out p) ? p : null; }
        public override string ToString()
        {
            return string.Format("{{Inventory skus:[{0}] purchases:[{1}]}}", string.Join(", ", skus), string.Join(", ", purchases.Keys));
        }
    }

    /// <summary>Receives the store's answers; its Update raises the queued events one frame later.</summary>
    public class OpenIABEventManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action<string> transactionRestoredEvent;
        public static event Action<string> restoreFailedEvent;
        public static event Action restoreSucceededEvent;

        internal static OpenIABEventManager instance;
        static List<Action> queue = new List<Action>();

        void Awake() { instance = this; }
        void OnDestroy() { if (instance == this) instance = null; }
        void Update()
        {
            List<Action> now = queue; queue = new List<Action>();
            foreach (Action a in now) a();
        }

        static void Raise(Action a)
        {
            if (instance != null && instance) queue.Add(a); else a();
        }
        internal static void BillingSupported() { Raise(() => { if (billingSupportedEvent != null) billingSupportedEvent(); }); }
        internal static void QueryInventorySucceeded(Inventory i) { Raise(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(i); }); }
        internal static void PurchaseSucceeded(Purchase p) { Raise(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }); }
        internal static void PurchaseFailed(int c, string e) { Raise(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(c, e); }); }
        internal static void ConsumeSucceeded(Purchase p) { Raise(() => { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }); }
        internal static void ConsumeFailed(string e) { Raise(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }); }
    }

    public static class OpenIAB
    {
        /// <summary>Test switch: when true, purchases are paid and succeed; when false (default) they end unpaid.</summary>
        public static bool payForTests;
        /// <summary>The price text every SKU shows.</summary>
        public static string price = "$0.99";
        /// <summary>SKU -> store SKU, as mapped by mapSku.</summary>
        public static readonly Dictionary<string, string> mappedSkus = new Dictionary<string, string>();
        /// <summary>Purchases kept by the store (paid and not consumed), by SKU.</summary>
        public static readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();
        public static bool IsBound { get; private set; }
        static int orders;

        public static GameObject EventManager
        {
            get
            {
                if (OpenIABEventManager.instance == null || !OpenIABEventManager.instance)
                {
                    GameObject go = new GameObject("OpenIABEventManager");
                    OpenIABEventManager.instance = go.AddComponent<OpenIABEventManager>();
                }
                return OpenIABEventManager.instance.gameObject;
            }
        }

        /// <summary>
        /// The storeName argument is ignored here, so a SKU keeps one store SKU for every store,
        /// whereas OpenIAB keeps a separate mapping per store.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku) { mappedSkus[sku] = storeSku; }

        /// <summary>
        /// Only the preferred store names are read, and only for the log. storeKeys and verifyMode
        /// have no effect here, while OpenIAB uses them to choose a store and to check purchase
        /// signatures.
        /// </summary>
        public static void init(Options options)
        {
            IsBound = true;
            Console.WriteLine("[OpenIAB] init, stores: " + string.Join(",", options.prefferedStoreNames ?? new string[0]));
            OpenIABEventManager.BillingSupported();
        }

        public static void unbindService() { IsBound = false; }

        public static void queryInventory(string[] skus)
        {
            // The details are made up here rather than fetched from a store: each gets the shared
            // price text and a title and description built from the SKU.
            List<SkuDetails> list = skus.Where(s => mappedSkus.ContainsKey(s)).Distinct().Select(s => new SkuDetails
            {
                Sku = s, Price = price, Title = s + " (Game)", Description = "Item " + s
            }).ToList();
            OpenIABEventManager.QueryInventorySucceeded(new Inventory(list, new Dictionary<string, Purchase>(purchases)));
        }

        public static void purchaseProduct(string sku) { buy(sku); }
        public static void purchaseSubscription(string sku) { buy(sku); }

        static void buy(string sku)
        {
            if (!payForTests || !mappedSkus.ContainsKey(sku))
            {
                Console.WriteLine("[OpenIAB] purchase " + sku + ": unpaid");
                OpenIABEventManager.PurchaseFailed(6, "Purchase failed: unpaid");
                return;
            }
            Purchase p = new Purchase { Sku = sku, OrderId = string.Format("GPA.{0:D4}", ++orders) };
            purchases[sku] = p;
            Console.WriteLine("[OpenIAB] purchase " + sku + ": paid " + price);
            OpenIABEventManager.PurchaseSucceeded(p);
        }

        public static void consumeProduct(Purchase purchase)
        {
            if (purchase == null) { OpenIABEventManager.ConsumeFailed("Nothing to consume"); return; }
            // This never checks that the SKU is owned and reports success for any non-null
            // purchase, whereas a real store refuses to consume an item the user does not own.
            purchases.Remove(purchase.Sku);
            OpenIABEventManager.ConsumeSucceeded(purchase);
        }
    }
}
