/*
 * Base classes for store UI. IAPItemBase is one item bound to an IAPSKU: it hides itself when it
 * has no info or is already owned and forwards Purchase to IAPInitialize. IAPItemsBase registers
 * as an IIAPEvent listener, keeps its item list in step with the visible inventory by updating
 * existing items or cloning a template for new SKUs, and passes each billing result to abstract
 * handlers a subclass implements. Those handlers run at the end of the frame through coroutines,
 * not inside the billing callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace IAP
{
    public abstract class IAPItemBase : MonoBehaviour
    {
        /// <summary>
        /// Written through Info, so the GameObject's active state follows every assignment.
        /// </summary>
        private IAPInfo _Info;
        public IAPSKU SKU;
        public string Sku { get { return SKU.ToString(); } }
        public virtual IAPInfo Info
        {
            get
            {
                return _Info;
            }
            set
            {
                _Info = value;
                // Shown only with info that is not owned, so an owned non-consumable hides itself
                // as soon as its info is assigned.
                gameObject.SetActive(Info != null && !Info.IsOwned);
            }
        }

        protected virtual void Awake()
        {
            // An undefined SKU hides the item in Awake; assigning Info later can still show it
            // again.
            if (SKU == IAPSKU.UNDEFINE)
            {
                Debug.LogError(string.Format("IAPItem [{0}] undefined IAPSKU!", name));
                gameObject.SetActive(false);
            }
            else
            {
                // If no Info has been assigned yet, the item starts hidden until an inventory
                // update sets it.
                gameObject.SetActive(Info != null && !Info.IsOwned);
            }            
        }

        public bool Purchase()
        {
            // Uses the visible-SKU path, so the result arrives through IEvents rather than a
            // callback.
            return IAPInitialize.Purchase(SKU);
        }
    }

    public abstract class IAPItemsBase : MonoBehaviour, IIAPEvent
    {
        /// <summary>
        /// Cloned for each visible SKU that has no item in iapItems yet.
        /// </summary>
        public IAPItemBase iapItemTemplate;
        public List<IAPItemBase> iapItems;

        protected abstract void QueryInventoryFinished(bool success, string error);
        protected abstract void PurchaseFinished(bool success, string error, IAPItemBase item);
        protected abstract void RestoreFinished(bool success, string error);
        protected abstract void TransactionRestored(IAPItemBase item);

        #region IIAPEvent
        void IIAPEvent.OnQueryInventorySucceeded(List<IAPInfo> infos)
        {
            // Every visible info updates or creates its item before the finished notification is
            // scheduled.
            infos.ForEach(updateIAPItem);
            StartCoroutine(queryInventoryFinishedCoroutine(true, null));
        }
        void IIAPEvent.OnQueryInventoryFailed(string error)
        {
            StartCoroutine(queryInventoryFinishedCoroutine(false, error));
        }
        void IIAPEvent.OnPurchaseSucceeded(IAPInfo info)
        {
            // Matches by SKU name and marks the item's Info owned as a side effect; with no
            // matching item, no notification is sent.
            int idx = iapItems.FindIndex(item =>
                {
                    if (item.Sku == info.Sku)
                    {
                        item.Info.IsOwned = true;
                        return true;
                    }
                    return false;
                });

            if (idx != -1)
            {
                StartCoroutine(purchaseFinishedCoroutine(true, null, iapItems[idx]));
            }
        }
        void IIAPEvent.OnPurchaseFailed(string error)
        {
            // A failure carries no item because the error is not tied to a SKU.
            StartCoroutine(purchaseFinishedCoroutine(false, error, null));
        }
        void IIAPEvent.OnRestoreSucceeded()
        {
            StartCoroutine(restoreFinishedCoroutine(true, null));
        }
        void IIAPEvent.OnRestoreFailed(string error)
        {
            StartCoroutine(restoreFinishedCoroutine(false, error));
        }
        void IIAPEvent.OnTransactionRestored(IAPInfo info)
        {
            int idx = iapItems.FindIndex(item =>
            {
                if (item.Sku == info.Sku)
                {
                    item.Info.IsOwned = true;
                    return true;
                }
                return false;
            });

            if (idx != -1)
            {
                StartCoroutine(transactionRestoredCoroutine(iapItems[idx]));
            }
        }
        #endregion

        protected virtual void Awake()
        {
            // Listener registration here is paired with removal in OnDestroy.
            IAPInitialize.IEvents.Add(this);
        }
        protected virtual void OnDestroy()
        {
            IAPInitialize.IEvents.Remove(this);
        }
        protected virtual void OnEnable()
        {
            // Once IAPInitialize has created its visible list, re-applies it on enable as if a
            // query had just succeeded.
            if (IAPInitialize.visible != null)
            {
                (this as IIAPEvent).OnQueryInventorySucceeded(IAPInitialize.visible);
            }
        }

        /// <summary>
        /// An existing item with the SKU is renamed and given the new info; otherwise the template
        /// is cloned under this object with its local position and scale. Names combine the enum
        /// value and name, so a SKU with value 3 becomes "3_" followed by its name.
        /// </summary>
        private void updateIAPItem(IAPInfo info)
        {
            int idx = iapItems.FindIndex(item => item.SKU == info.SKU);
            if (idx == -1)
            {
                // Needs a template carrying an IAPItemBase; otherwise the SKU is logged as failed
                // and gets no item.
                if (iapItemTemplate && iapItemTemplate.GetComponent<IAPItemBase>())
                {
                    GameObject child = Instantiate(iapItemTemplate.gameObject) as GameObject;
                    child.transform.parent = transform;
                    child.transform.localPosition = iapItemTemplate.transform.localPosition;
                    child.transform.localScale = iapItemTemplate.transform.localScale;
                    child.name = string.Format("{0}_{1}", (int)info.SKU, info.SKU);
                    IAPItemBase item = child.GetComponent<IAPItemBase>();
                    item.SKU = info.SKU;
                    item.Info = info;
                    iapItems.Add(item);
                    Debug.Log(string.Format("IAPSKU:{0}|{1} update!", info.SKU, info.IsOwned));
                }
                else
                {
                    Debug.LogError(string.Format("IAPSKU:{0} update failed! The iapItemTemplate is null or not contains 'IAPItemBase' component.", info.SKU));
                }
            }
            else
            {
                IAPItemBase item = iapItems[idx];
                item.name = string.Format("{0}_{1}", (int)info.SKU, info.SKU);
                item.Info = info;
                Debug.Log(string.Format("IAPSKU:{0}|{1} update!", info.SKU, info.IsOwned));
            }
        }

        private IEnumerator queryInventoryFinishedCoroutine(bool success, string error)
        {
            // Waits for the end of the frame before calling the subclass handler, as do the other
            // three coroutines.
            yield return new WaitForEndOfFrame();
            QueryInventoryFinished(success, error);
        }
        private IEnumerator purchaseFinishedCoroutine(bool success, string error, IAPItemBase item)
        {
            yield return new WaitForEndOfFrame();
            PurchaseFinished(success, error, item);
        }
        private IEnumerator restoreFinishedCoroutine(bool success, string error)
        {
            yield return new WaitForEndOfFrame();
            RestoreFinished(success, error);
        }
        private IEnumerator transactionRestoredCoroutine(IAPItemBase item)
        {
            yield return new WaitForEndOfFrame();
            TransactionRestored(item);
        }
    }
}
