/*
 * Runs in-app billing through OpenIAB as one persistent component: Awake keeps the first instance,
 * subscribes its handlers to OpenIABEventManager events and calls Initialize, which maps each
 * available SKU and starts OpenIAB. Once billing is supported, the inventory is queried and split
 * into visible and invisible IAPInfo lists; purchased consumables are queued and consumed one at a
 * time before a requery, and only then is IsReady set and each IIAPEvent listener notified. Static
 * Purchase and Restore forward to that instance; invisible SKUs report through a one-shot
 * callback, visible ones through IEvents. Items already owned are completed locally after a
 * one-second coroutine delay instead of going to the store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OnePF;
using UnityEngine;

namespace IAP
{
    /// <summary>
    /// IAP management, required to deal with all billing things.
    /// </summary>
    public class IAPInitialize : MonoBehaviour
    {
        /// <summary>
        /// Raised when a restored transaction matches an invisible SKU; matches in the visible list
        /// go to IEvents instead.
        /// </summary>
        public static event System.Action<IAPSKU> OnTransactionRestored;

        /// <summary>
        /// Raised from the IsReady setter each time it is set to true, so it can fire again after
        /// later successful queries.
        /// </summary>
        public static event System.Action OnReady;

        /// <summary>
        /// When true, the SKU details come from the IAPCacheExtra or IAPCache components rather
        /// than from the details the store reports.
        /// </summary>
        public bool useCache;
        /// <summary>
        /// Left empty, receipt verification is skipped; a value makes Initialize use
        /// VERIFY_ONLY_KNOWN with this key for the Google store.
        /// </summary>
        public string googleRSAKey;
        public List<IAPObject> iapList;

        /// <summary>
        /// Listeners for inventory, purchase and restore results; IAPItemsBase adds itself in Awake
        /// and removes itself in OnDestroy.
        /// </summary>
        public static List<IIAPEvent> IEvents = new List<IIAPEvent>();

        public string StoreName { get { return OpenIAB_Android.STORE_GOOGLE; } }

        private static bool isReady = false;
        /// <summary>
        /// The setter is where OnReady is raised, and only for true; setting false just clears the
        /// flag without notifying anyone.
        /// </summary>
        public static bool IsReady
        {
            private set
            {
                isReady = value;
                if (OnReady != null && isReady)
                {
                    OnReady();
                }
            }
            get
            {
                return isReady;
            }
        }
        private static IAPInitialize instance = null;
        /// <summary>
        /// Makes queryInventory ignore new requests while one is outstanding; it is cleared when a
        /// query fails or succeeds with nothing left to consume.
        /// </summary>
        private bool isQuering = false;
        /// <summary>
        /// True while queued purchases are being consumed; checkUnconsumed does nothing while it is
        /// false.
        /// </summary>
        private bool hasUnconsumed = false;
        /// <summary>
        /// Purchased consumables found by the last inventory query, consumed one per
        /// checkUnconsumed call.
        /// </summary>
        private Queue<Purchase> unconsumed;
        /// <summary>
        /// Set for invisible-SKU purchases; while non-null, purchase and consume results go to it
        /// instead of IEvents, and it is cleared after use.
        /// </summary>
        private Action<bool, string> purchaseCallback;
        /// <summary>
        /// Block overlapping purchases and restores; the matching success or failure handlers clear
        /// them.
        /// </summary>
        private bool isPurchasing = false, isRestoring = false;

        /// <summary>
        /// Buys an invisible SKU and reports to callback as (true, SKU name) or (false, error
        /// message); returns false if the request could not be started. Requires Awake to have set
        /// instance.
        /// </summary>
        public static bool Purchase(IAPSKU SKU, Action<bool, string> callback)
        {
            return instance.purchase(SKU, callback);
        }
        public static IAPStore Store { get { return IAPStore.Google; } }
        public static List<IAPInfo> invisible { get; private set; }
        public static List<IAPInfo> visible { get; private set; }
        /// <summary>
        /// Buys a visible SKU; its result is delivered to the IEvents listeners.
        /// </summary>
        public static bool Purchase(IAPSKU SKU)
        {
            return instance.purchase(SKU);
        }
        /// <summary>
        /// Returns false if billing is not ready or a restore is already running.
        /// </summary>
        public static bool Restore()
        {
            return instance.doRestore();
        }
        /// <summary>
        /// Sends the SKU of every available iapList entry to OpenIAB; the answer arrives in
        /// queryInventorySucceededEvent or queryInventoryFailedEvent. The flag only labels the log
        /// lines.
        /// </summary>
        private void queryInventory(string flag)
        {
            Debug.Log(string.Format("[{0}] Query Inventory.", flag));
            if (!isQuering)
            {
                isQuering = true;
                List<string> skus = new List<string>();
                iapList.ForEach(delegate(IAPObject obj)
                {
                    if (obj.Available)
                    {
                        skus.Add(obj.Sku);
                    }
                });
                OpenIAB.queryInventory(skus.ToArray());
            }
            else
            {
                Debug.LogWarning(string.Format("[{0}] The query is already in progress.", flag));
            }
        }
        /// <summary>
        /// Consumes one queued purchase per call; both consume handlers call back here, so the
        /// queue drains one item per store round trip. Once it is empty, the flag is cleared and
        /// the inventory is queried again so the lists reflect the consumptions.
        /// </summary>
        private void checkUnconsumed()
        {
            if (hasUnconsumed)
            {
                if (unconsumed.Count > 0)
                {
                    OpenIAB.consumeProduct(unconsumed.Dequeue());
                }
                else
                {
                    hasUnconsumed = false;
                    queryInventory("requery");
                }
            }
        }
        private bool purchase(IAPSKU SKU, Action<bool, string> callback)
        {
            if (callback == null)
            {
                Debug.LogError("Can't purchase invisible SKU without callback!");
                return false;
            }
            // The callback is stored before the lookup so the result handlers can find it, and is
            // cleared again when the SKU is not in the invisible list.
            purchaseCallback = callback;

            int idx = invisible.FindIndex(info => info.SKU == SKU);
            if (idx != -1)
            {
                return doPurchase(invisible[idx]);
            }
            Debug.LogError(string.Format("Unavailable invisible IAPSKU:{0} for purchase!", SKU));
            purchaseCallback = null;
            return false;
        }
        private bool purchase(IAPSKU SKU)
        {
            int idx = visible.FindIndex(info => info.SKU == SKU);
            if (idx != -1)
            {
                return doPurchase(visible[idx]);
            }
            Debug.LogError(string.Format("Unavailable visible IAPSKU:{0} for purchase!", SKU));
            return false;
        }
        /// <summary>
        /// Shared purchase path for both SKU kinds: it refuses when billing is not ready or another
        /// purchase is in flight, and otherwise sets isPurchasing, which the purchase-failed and
        /// consume handlers clear.
        /// </summary>
        private bool doPurchase(IAPInfo info)
        {
            Debug.Log(string.Format("Purchase IAPSKU:{0}", info.SKU));
            if (!IsReady)
            {
                Debug.LogError("Billing is not ready.");
                return false;
            }
            if (isPurchasing)
            {
                Debug.LogError("Last purchase is not finished yet!");
                return false;
            }

            isPurchasing = true;
            // Subscriptions and one-time products use different OpenIAB calls, chosen by the
            // Subscription flag.
            Action purchaseAction = () =>
            {
                if (info.Subscription)
                {
                    OpenIAB.purchaseSubscription(info.Sku);
                }
                else
                {
                    OpenIAB.purchaseProduct(info.Sku);
                }
            };

            // Items already owned, or still reported as purchased, skip the store; a simulated
            // consume success is raised after one second so callers see the usual completion path.
            if (info.IsOwned || info.IsPurchased)
            {
                Debug.Log(string.Format("Already owned IAPSKU:{0}", info.SKU));
                StartCoroutine(localPurchaseCoroutine(info.Sku));
            }
            else
            {
                purchaseAction();
            }
            return true;
        }
        private IEnumerator localPurchaseCoroutine(string sku)
        {
            yield return new WaitForSeconds(1.0f);
            // A Purchase built from the SKU alone lets the consume handler mark the item owned and
            // report success as if the store had returned it.
            consumePurchaseSucceededEvent(OnePF.Purchase.CreateFromSku(sku));
        }
        /// <summary>
        /// Restore never calls the store: it replays a transaction-restored event, each after one
        /// second, for every item owned or purchased, then reports restore success.
        /// </summary>
        private bool doRestore()
        {
            Debug.Log("Restore...");
            if (!IsReady)
            {
                Debug.LogError("Billing is not ready.");
                return false;
            }
            if (isRestoring)
            {
                Debug.LogError("Last restore is not finished yet!");
                return false;
            }

            isRestoring = true;
            Action restoreAction = () =>
            {
                // Restore transactions for already purchased items
                Action<IAPInfo> action = (info) =>
                    {
                        if (info.IsOwned || info.IsPurchased)
                        {
                            Debug.Log(string.Format("Already owned IAPSKU:{0}", info.SKU));
                            // Passes RealStoreSku because transactionRestoredEvent matches items
                            // by store SKU, not by internal SKU.
                            StartCoroutine(localTransactionRestoreCoroutine(info.RealStoreSku));
                        }
                    };

                invisible.ForEach(action);
                visible.ForEach(action);

                // localRestoreCoroutine waits the same second plus the end of the frame, so
                // restore success is reported after the per-item events started here.
                StartCoroutine(localRestoreCoroutine());
            };

            restoreAction();
            return true;
        }
        private IEnumerator localTransactionRestoreCoroutine(string storeSku)
        {
            yield return new WaitForSeconds(1.0f);
            transactionRestoredEvent(storeSku);
        }
        private IEnumerator localRestoreCoroutine()
        {
            yield return new WaitForSeconds(1.0f);
            yield return new WaitForEndOfFrame();
            restoreSucceededEvent();
        }
        private void Initialize()
        {
            Debug.Log(string.Format("[{0}] OpenIAB Initialize", StoreName));
            // An empty iapList is reported as an inventory failure and returns early, leaving
            // visible, invisible and the queue null.
            if (iapList.Count == 0)
            {
                queryInventoryFailedEvent("Undefined IAP!");
                return;
            }

            Debug.Log(string.Format("EventManager: {0}", OpenIAB.EventManager.name));
            // The lists and queue are created here, so the purchase and restore paths depend on
            // Initialize having run with a non-empty iapList.
            invisible = new List<IAPInfo>();
            visible = new List<IAPInfo>();
            unconsumed = new Queue<Purchase>();
            // Map SKU's
            iapList.ForEach(delegate(IAPObject obj)
            {
                // UNDEFINE entries are skipped entirely: not mapped and not reported as
                // unavailable.
                if (obj.SKU == IAPSKU.UNDEFINE)
                {
                    Debug.LogError(string.Format("[Ignore] IAPSKU:{0}", obj.SKU));
                    return;
                }
                if (obj.Available)
                {
                    Debug.Log(string.Format("IAPSKU:{0}|{1}", obj.SKU, obj.NonConsumable ? "non-consumable" : "consumable"));
                    // Links the internal SKU name to the store SKU; RealStoreSku prefers the
                    // Google extra's StoreSku over the default one.
                    OpenIAB.mapSku(obj.Sku, StoreName, obj.RealStoreSku);
                }
                else
                {
                    Debug.Log(string.Format("IAPSKU:{0} not available on this platform [{1}].", obj.SKU, StoreName));
                }
            });
            Options options = new Options();
            options.prefferedStoreNames = new string[] { StoreName };
            // Verification starts as skipped and is enabled only when a Google RSA key is set.
            options.verifyMode = OptionsVerifyMode.VERIFY_SKIP;
            options.storeKeys = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(googleRSAKey))
            {
                options.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;
                options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, googleRSAKey);
            }
            // Init OpenIAB
            OpenIAB.init(options);
        }
        /// <summary>
        /// The first instance survives scene loads and creates a child object holding the
        /// OpenIABEventManager; later instances destroy their component and return before
        /// subscribing, so the handlers are attached once.
        /// </summary>
        private void Awake()
        {
            if (instance == null)
            {
                DontDestroyOnLoad(this);
                instance = this;

                GameObject obj = new GameObject("OpenIABEventManager");
                obj.AddComponent<OpenIABEventManager>();
                obj.transform.parent = transform;
            }
            else
            {
                Destroy(this);
                return;
            }

            // Subscribe to billing event
            OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
            OpenIABEventManager.transactionRestoredEvent += transactionRestoredEvent;
            OpenIABEventManager.restoreFailedEvent += restoreFailedEvent;
            OpenIABEventManager.restoreSucceededEvent += restoreSucceededEvent;
            // Initialize runs after subscribing, so handlers are in place for OpenIAB's billing
            // events.
            Initialize();
        }
        /// <summary>
        /// Removes each handler added in Awake and unbinds the OpenIAB service.
        /// </summary>
        private void OnDestory()
        {
            OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
            OpenIABEventManager.transactionRestoredEvent -= transactionRestoredEvent;
            OpenIABEventManager.restoreFailedEvent -= restoreFailedEvent;
            OpenIABEventManager.restoreSucceededEvent -= restoreSucceededEvent;
            OpenIAB.unbindService();
        }

        private void billingSupportedEvent()
        {
            Debug.Log("billingSupportedEvent");
            // Billing support is what triggers the first inventory query.
            queryInventory("Initialize");
        }
        private void billingNotSupportedEvent(string error)
        {
            // Only logs; IsReady stays false, so purchases and restores are refused.
            Debug.Log("billingNotSupportedEvent: " + error);
        }
        private void queryInventorySucceededEvent(Inventory inventory)
        {
            Debug.Log("queryInventorySucceededEvent: " + inventory);

            // Prefers the store-specific IAPCacheExtra list and falls back to IAPCache when it is
            // empty, which includes the case where no extra cache exists.
            Func<List<SkuDetails>> cache = () =>
            {
                List<SkuDetails> avSkus = IAPCacheExtra.GetAllAvailableSkus();
                if (avSkus.Count == 0)
                {
                    avSkus = IAPCache.GetAllAvailableSkus();
                }
                return avSkus;
            };
            // Without the cache, each OpenIAB SkuDetails is converted, which parses its SKU string
            // as an IAPSKU name.
            List<SkuDetails> AvailableSkus = useCache ? cache() : inventory.GetAllAvailableSkus().ConvertAll(skuDetails => (SkuDetails)skuDetails);
            if (AvailableSkus.Count == 0)
            {
                Debug.LogError("NO Available Skus!");
            }
            AvailableSkus.ForEach(delegate(SkuDetails skuDetails)
            {
                // Matches on the internal SKU name; details for SKUs that are not available
                // iapList entries are dropped.
                int idx = iapList.FindIndex(obj => obj.Sku == skuDetails.Sku && obj.Available);
                if (idx != -1)
                {
                    IAPObject obj = iapList[idx];
                    // IsPurchased comes from the live inventory even when the details came from
                    // the cache.
                    IAPInfo info = new IAPInfo(obj)
                    {
                        RealStoreSku = obj.RealStoreSku,
                        IsPurchased = inventory.HasPurchase(obj.Sku),
                        Details = (IAPInfo.IapDetails)skuDetails
                    };

                    if (info.Invisible)
                    {
                        invisible.Add(info);
                    }
                    else
                    {
                        visible.Add(info);
                    }

                    // Purchased non-consumables are only logged; purchased consumables are queued
                    // to be consumed before billing is declared ready.
                    if (info.IsPurchased)
                    {
                        if (info.NonConsumable)
                        {
                            Debug.Log(string.Format("IAPSKU:{0} is non-consumable and purchased!", info.SKU));
                        }
                        else
                        {
                            Debug.Log(string.Format("IAPSKU:{0} is consumable and purchased!", info.SKU));
                            unconsumed.Enqueue(inventory.GetPurchase(info.Sku));
                        }
                    }
                }
            });

            // Readiness waits on pending consumables: with two queued, two consume calls run, then
            // a requery, and only a query with nothing to consume sets IsReady and notifies
            // listeners.
            if (unconsumed.Count > 0)
            {
                hasUnconsumed = true;
                checkUnconsumed(); // will requery after all consumed
            }
            else
            {
                IsReady = true;
                IEvents.ForEach(ievent => ievent.OnQueryInventorySucceeded(visible));
                isQuering = false;
            }
        }
        private void queryInventoryFailedEvent(string error)
        {
            Debug.Log("queryInventoryFailedEvent: " + error);
            // Marks billing not ready and releases the query guard so a later query can run.
            IsReady = false;
            IEvents.ForEach(ievent => ievent.OnQueryInventoryFailed(error));
            isQuering = false;
        }
        private void purchaseSucceededEvent(Purchase purchase)
        {
            Debug.Log("purchaseSucceededEvent: " + purchase);
            // check purchase sku 'NonConsumable'
            if (iapList.Find(obj => obj.Sku == purchase.Sku && obj.Available).NonConsumable)
            {
                Debug.Log(string.Format("Consume IAPSKU:{0}", purchase.Sku));
                consumePurchaseSucceededEvent(purchase);
            }
            else
            {
                OpenIAB.consumeProduct(purchase);
            }
        }
        private void purchaseFailedEvent(int errorCode, string errorMessage)
        {
            Debug.Log(string.Format("purchaseFailedEvent: {0} | {1}", errorCode, errorMessage));
            // The error goes to the one-shot callback if an invisible purchase set one, otherwise
            // to every IEvents listener.
            if (purchaseCallback != null)
            {
                purchaseCallback(false, errorMessage);
                purchaseCallback = null;
            }
            else
            {
                IEvents.ForEach(ievent => ievent.OnPurchaseFailed(errorMessage));
            }
            isPurchasing = false;
        }
        /// <summary>
        /// Handles real consume results, non-consumable purchases and local replays alike; the
        /// predicate marks the matching item owned as a side effect, which persists only for
        /// non-consumables.
        /// </summary>
        private void consumePurchaseSucceededEvent(Purchase purchase)
        {
            Debug.Log("consumePurchaseSucceededEvent: " + purchase);

            Predicate<IAPInfo> predicate =
                (info) =>
                {
                    if (info.Sku == purchase.Sku)
                    {
                        info.IsOwned = true;
                        return true;
                    }
                    return false;
                };

            // With a callback pending only the invisible list is searched, otherwise only the
            // visible one; with no match nothing is reported, but isPurchasing is still cleared.
            if (purchaseCallback != null)
            {
                int idx = invisible.FindIndex(predicate);
                if (idx != -1)
                {
                    purchaseCallback(true, invisible[idx].Sku);
                    purchaseCallback = null;
                }
            }
            else
            {
                int idx = visible.FindIndex(predicate);
                if (idx != -1)
                {
                    IEvents.ForEach(ievent => ievent.OnPurchaseSucceeded(visible[idx]));
                }
            }
            isPurchasing = false;
            // Also runs while the startup queue drains, so each consume result moves it to the
            // next purchase.
            checkUnconsumed(); // if there is unconsumed should requery all after all consumed done
        }
        private void consumePurchaseFailedEvent(string error)
        {
            Debug.Log("consumePurchaseFailedEvent: " + error);
            if (purchaseCallback != null)
            {
                purchaseCallback(false, error);
                purchaseCallback = null;
            }
            else
            {
                IEvents.ForEach(ievent => ievent.OnPurchaseFailed(error));
            }
            isPurchasing = false;
            checkUnconsumed();
        }
        private void transactionRestoredEvent(string storeSku)
        {
            Debug.Log("transactionRestoredEvent: " + storeSku);

            // Matches by store SKU, so one store SKU can be reported both through
            // OnTransactionRestored for an invisible item and through IEvents for a visible one.
            Predicate<IAPInfo> predicate =
                (info) =>
                {
                    if (info.RealStoreSku == storeSku)
                    {
                        info.IsOwned = true;
                        return true;
                    }
                    return false;
                };

            int iidx = invisible.FindIndex(predicate);
            if (iidx != -1 && OnTransactionRestored != null)
            {
                OnTransactionRestored(invisible[iidx].SKU);
            }

            int vidx = visible.FindIndex(predicate);
            if (vidx != -1)
            {
                IEvents.ForEach(ievent => ievent.OnTransactionRestored(visible[vidx]));
            }
        }
        private void restoreFailedEvent(string error)
        {
            Debug.Log("restoreFailedEvent: " + error);
            IEvents.ForEach(ievent => ievent.OnRestoreFailed(error));
            // Clears isRestoring so another restore can start.
            isRestoring = false;
        }
        private void restoreSucceededEvent()
        {
            Debug.Log("restoreSucceededEvent");
            IEvents.ForEach(ievent => ievent.OnRestoreSucceeded());
            // Clears isRestoring so another restore can start.
            isRestoring = false;
        }
    }
}
