/*
 * Polls every frame and shows the child named SaleMonitor only while a pack sale is alive and the
 * store is ready or the game runs in the editor; ShowSaleUI rechecks the sale before opening the
 * sale screen.
 */
using UnityEngine;
using IAP;

public class SaleMonitor: MonoBehaviour
{
    private GameObject go;

    void Awake()
    {
        go = transform.FindChild("SaleMonitor").gameObject;
    }

    void Update()
    {
        go.SetActive((IAPInitialize.IsReady || Application.isEditor) && (SaleAddition.AliveNewPack || SaleAddition.AliveEpicPack));
    }

    public void ShowSaleUI()
    {
        if (SaleAddition.AliveNewPack || SaleAddition.AliveEpicPack)
        {
            UIController.Instance.ShowSaleUI();
        }
    }
}
