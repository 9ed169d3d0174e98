/*
 * Map screen state with a back button to the main menu, which also lowers pending pack counts the
 * first time it is shown.
 */
using UnityEngine;

public class MapUIState:UIState
{

    /// <summary>
    /// Set on the first begin, so the capping runs once per instance and later visits leave the
    /// counts alone.
    /// </summary>
    private bool packsCapped = false;

    public override void update(float deltaTime)
    {
        
    }

    public void OnBackButtonClicked()
    {
        _machine.changeState<MainMenuUIState>(true);
    }

    public override void begin()
    {
        base.begin();
        if (!packsCapped)
        {

            packsCapped = true;
            // A positive count is cut to 1 (3 becomes 1); zero or negative counts are left
            // unchanged.
            if (SaleAddition.NewPack > 0)
            {
                SaleAddition.NewPack = 1;
            }
            if (SaleAddition.EpicPack > 0)
            {
                SaleAddition.EpicPack = 1;
            }
        }
    }
}
