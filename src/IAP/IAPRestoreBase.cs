/*
 * Base for a restore control that stays hidden until billing is ready, shows itself when
 * IAPInitialize raises OnReady, and forwards Restore to IAPInitialize.
 */
using UnityEngine;

namespace IAP
{
    public class IAPRestoreBase : MonoBehaviour
    {
        protected virtual void Awake()
        {
            Debug.Log("Restore supported on this platform.");
            gameObject.SetActive(IAPInitialize.IsReady);
            IAPInitialize.OnReady += OnReady;
        }
        protected virtual void OnDestroy()
        {
            IAPInitialize.OnReady -= OnReady;
        }
        protected virtual void OnReady()
        {
            gameObject.SetActive(true);
        }
        public bool Restore()
        {
            return IAPInitialize.Restore();
        }
    }
}
