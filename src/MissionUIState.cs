/*
 * Mission screen state. Clicking the background returns to whichever state was active before, and
 * the continue callback moves on to gun selection.
 */
using UnityEngine;

public class MissionUIState : UIState {

    public GameObject bg;
    protected override void Awake ()
    {
        base.Awake();
        UIEventListener.Get(bg).onClick = OnBackButtonClicked;

    }

    public override void update (float deltaTime)
    {
    }


    //UIEventListener click callback
    public void OnBackButtonClicked(GameObject o)
    {
        // Goes back to the prior state rather than a fixed one, so this screen returns to whatever
        // opened it.
        _machine.changeToPreviousState();
    }

    //UIButton click callback
    public void OnContinueButtonClicked()
    {
        _machine.changeState<ChooseGunUIState>(true);
    }
}
