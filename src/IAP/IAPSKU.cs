/// <summary>
/// SKU to represent this plugin IAP object.
/// </summary>
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

namespace IAP
{
    /// <summary>
    /// Serializable so lists of it can be stored on the IAPCache components; the SKU is kept as the
    /// IAPSKU enum.
    /// </summary>
    [Serializable]
    public class SkuDetails
    {
        public IAPSKU SKU;
        public string Price;
        public string Title;
        public string Description;
        
        public SkuDetails(string sku, string price, string title, string description)
        {
            // Enum.Parse is case-sensitive and throws for names not in IAPSKU, so each SKU string
            // must match an enum name exactly.
            SKU = (IAPSKU)Enum.Parse(typeof(IAPSKU), sku);
            Price = price;
            Title = title;
            Description = description;
        }
        public string Sku { get { return SKU.ToString(); } }

        /// <summary>
        /// Used when inventory details come from the store rather than from a cache component.
        /// </summary>
        public static explicit operator SkuDetails(OnePF.SkuDetails o)
        {
            return new SkuDetails(o.Sku, o.Price, o.Title, o.Description);
        }
    }

    /// <summary>
    /// Fields shared by configured objects and runtime infos; Sku, the enum name, is the internal
    /// SKU string given to OpenIAB.
    /// </summary>
    [Serializable]
    public class IAPBase
    {
        public IAPSKU SKU;
        public bool NonConsumable = false;
        public bool Subscription = false;
        public string SpriteName;
        public bool Invisible = false;
        public string Sku { get { return SKU.ToString(); } }
    }

    [Serializable]
    public class IAPObject : IAPBase
    {
        /// <summary>
        /// Per-store override: Unavailable hides the item on that store, and StoreSku replaces the
        /// default store SKU.
        /// </summary>
        [Serializable]
        public class IAPExtra
        {
            public IAPStore Store;
            public bool Unavailable;
            public string StoreSku;
        }

        /// <summary>
        /// Cached index of the Google entry in Extras: null means not searched yet, -1 means none;
        /// later changes to Extras are not seen.
        /// </summary>
        private int? eIdx = null;
        private IAPExtra Extra
        {
            get
            {
                if (eIdx == null)
                {
                    eIdx = Extras.FindIndex(extra => extra.Store == IAPStore.Google);
                }
                if (eIdx == -1)
                {
                    // With no Google entry a new default IAPExtra is returned, so the item counts
                    // as available and uses the default StoreSku.
                    return new IAPExtra();
                }
                else
                {
                    return Extras[(int)eIdx];
                }
            }
        }

        public string StoreSku;
        public List<IAPExtra> Extras;
        /// <summary>
        /// With StoreSku "a" and a Google extra StoreSku "b" this yields "b"; an empty extra
        /// StoreSku yields "a".
        /// </summary>
        public string RealStoreSku
        {
            get { return string.IsNullOrEmpty(Extra.StoreSku) ? StoreSku : Extra.StoreSku; }
        }
        public bool Available
        {
            get { return !Extra.Unavailable; }
        }
    }

    /// <summary>
    /// Runtime copy of a configured object, created for each SKU returned by an inventory query.
    /// </summary>
    [Serializable]
    public class IAPInfo : IAPBase
    {
        public string RealStoreSku;
        public bool IsPurchased = false;
        public IapDetails Details;

        /// <summary>
        /// Copies only the IAPBase fields; RealStoreSku, IsPurchased and Details are set by the
        /// caller.
        /// </summary>
        public IAPInfo(IAPBase iap)
        {
            SKU = iap.SKU;
            NonConsumable = iap.NonConsumable;
            Subscription = iap.Subscription;
            SpriteName = iap.SpriteName;
            Invisible = iap.Invisible;
        }
        /// <summary>
        /// Stored in PlayerPrefs under "IAP_" plus the SKU name; reads and writes are forced to
        /// false for consumables, so setting true on a consumable stores 0.
        /// </summary>
        public bool IsOwned
        {
            get
            {
                bool isOwn = PlayerPrefs.GetInt("IAP_" + Sku, 0) == 1;
                if (!NonConsumable)
                {
                    isOwn = false;
                }
                return isOwn;
            }
            set
            {
                PlayerPrefs.SetInt("IAP_" + Sku, (value && NonConsumable) ? 1 : 0);
            }
        }

        public class IapDetails
        {
            private readonly string _Sku;
            private readonly string _Price;
            private readonly string _Title;
            private readonly string _Description;
            public IapDetails(string sku)
            {
                _Sku = sku;
            }
            public IapDetails(string sku, string price, string title, string description)
            {
                _Sku = sku;
                _Price = price;
                _Title = title;
                _Description = description;
            }
            public string Sku { get { return _Sku; } }
            public string Price { get { return _Price; } }
            public string Title
            {
                get
                {
                    // The greedy pattern removes from the first "(" to the last ")", so "Gold (x)
                    // pack (y)" becomes "Gold"; a null title gives an empty string.
                    Regex rx = new Regex(@"(\(.*\))", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                    return rx.Replace(_Title ?? string.Empty, string.Empty).Trim();
                }
            }
            public string Description { get { return _Description; } }

            public static explicit operator IapDetails(OnePF.SkuDetails o)
            {
                return new IapDetails(o.Sku, o.Price, o.Title, o.Description);
            }

            /// <summary>
            /// Converts cached details; o.Sku is the enum name, so the internal SKU is passed.
            /// </summary>
            public static explicit operator IapDetails(SkuDetails o)
            {
                return new IapDetails(o.Sku, o.Price, o.Title, o.Description);
            }
        }
    }
}
