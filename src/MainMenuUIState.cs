/*
 * Main menu state that sends the single-player button to the map screen and the store callback to
 * the IAP state. Each begin copies AudioController.Mute into the toggle, and the toggle's change
 * callback writes UIToggle.current.value back.
 */
using UnityEngine;
public class MainMenuUIState:UIState {

    public UIToggle muteToggle;

    public GameObject singlePlayerButton;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(singlePlayerButton).onClick = SinglePlayerButtonClicked;

    }


    public override void begin()
    {
        base.begin();
        muteToggle.value = AudioController.Mute;
    }

    //UIEventListener callback
    public void SinglePlayerButtonClicked(GameObject o)
    {
        _machine.changeState< MapUIState>(true);
    }

    //checkbox callback
    public void OnMuteCheckBoxChanged()
    {
        AudioController.Mute = UIToggle.current.value;
    }

    //store button callback
    public void OnStoreButtonClicked()
    {
        // Goes through UIController.Instance.StateMachine rather than _machine, and passes false
        // where the other transitions pass true.
        UIController.Instance.StateMachine.changeState<IAPUIState>(false);
    }



}
