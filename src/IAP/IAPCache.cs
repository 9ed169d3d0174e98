/*
 * Holds SKU details in scene components that persist across scene loads, so IAPInitialize can read
 * them instead of store data when caching is on. Each class keeps its first live instance and
 * destroys later copies; IAPCacheExtra also requires its Store to match the active billing store.
 * With no instance, each lookup returns a new empty list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IAP
{
    public class IAPCache : MonoBehaviour
    {
        public List<SkuDetails> iapCache;
        private static IAPCache instance = null;

        void Awake()
        {
            if (!instance)
            {
                DontDestroyOnLoad(this);
                instance = this;
            }
            else
            {
                // Destroy(this) removes only this component and leaves its GameObject alive.
                Destroy(this);
            }
        }

        public static List<SkuDetails> GetAllAvailableSkus()
        {
            return instance ? instance.iapCache : new List<SkuDetails>();
        }
    }

    public class IAPCacheExtra : MonoBehaviour
    {
        public IAPStore Store;
        public List<SkuDetails> iapCacheExtra;
        private static IAPCacheExtra instance = null;

        void Awake()
        {
            if (Store == IAPStore.Undefined)
            {
                Debug.LogError("[IAPCacheExtra] Undefined Store!");
                Destroy(this);
                return;
            }
            // IAPInitialize.Store returns Google, so only a Google-configured extra cache can
            // become the instance.
            if (!instance && Store == IAPInitialize.Store)
            {
                DontDestroyOnLoad(this);
                instance = this;
            }
            else
            {
                Destroy(this);
            }
        }

        public static List<SkuDetails> GetAllAvailableSkus()
        {
            return instance ? instance.iapCacheExtra : new List<SkuDetails>();
        }
    }
}
