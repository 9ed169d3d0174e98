/*
 * Runs a sale popup. The New and Epic pack entries are shown only while SaleAddition reports them
 * alive, and a successful purchase closes the popup back to the previous state.
 */
using UnityEngine;

public class SaleUIState : UIState
{

    public GameObject New;
    public GameObject Epic;

    /// <summary>
    /// Set on begin and cleared on close; while it is false, both buy buttons do nothing.
    /// </summary>
    bool ok;
    protected override void Awake()
    {
        base.Awake();

    }

    public override void begin()
    {
        base.begin();
        ok = true;
        New.SetActive(SaleAddition.AliveNewPack);
        Epic.SetActive(SaleAddition.AliveEpicPack);

    }

    public override void end()
    {
        base.end();

    }

    public void OnCloseButtonClicked()
    {
        ok = false;
        _machine.changeToPreviousState();
    }

    public void OnNewButtonClicked()
    {
        if (ok)
            SaleAddition.BuyNewPack((val) =>
            {
                if (val == true)
                {
                    OnCloseButtonClicked();
                }
            });
    }
    public void OnEpicButtonClicked()
    {
        if (ok)
            SaleAddition.BuyEpicPack((val) =>
            {
                if (val == true)
                {
                    OnCloseButtonClicked();
                }
            });
    }
}
