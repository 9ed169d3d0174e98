/*
 * Login screen state. The free-play button needs a non-empty name in the input field, stores it as
 * the player name, and moves to the main menu. The Facebook button calls FacebookInitialize.Enjoy
 * and moves on only if the user is logged in when its callback runs. On begin, a user already
 * logged in through Facebook can leave this screen without clicking anything.
 */
using UnityEngine;

public class LoginUIState : UIState {

    public GameObject FreeButton,FBButton;
    public UIInput input;

    public LoginUIState()
    {

    }

    private void ChangePanel()
    {
        _machine.changeState<MainMenuUIState>(true);
    }

    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(FreeButton).onClick = this.FreeGo;
        UIEventListener.Get(FBButton).onClick = this.FBGo;
    }

    private void FreeGo(GameObject go)
    {
        // An empty name shows the "InvalidName" alert and returns, so the player stays on this
        // screen.
        if (string.IsNullOrEmpty(input.value))
        {
            UIMessage.ShowAlert("InvalidName", null, false);
            return;
        }
        GameController.PlayerName = input.value;
        ChangePanel();
    }

    private void FBGo(GameObject go)
    {
        FacebookInitialize.Enjoy(() => 
        { 
            if (FacebookInitialize.IsLoggedIn)
            {
                ChangePanel();
            }
        });
    }

	public override void update (float deltaTime) {
	
	}

    public override void begin()
    {
        base.begin();
        // Prefills the field from GameController.PlayerName, so a name saved earlier shows again
        // when this state is re-entered.
        input.value = GameController.PlayerName;
        // Facebook initialization is attempted only before the game has started and only when
        // Facebook is enabled; the callback applies the same logged-in check as FBGo.
        if (!GameController.GameStarted && FacebookInitialize.IsEnabled)
        {
            FacebookInitialize.Initialize(() =>
            {
                if (FacebookInitialize.IsLoggedIn)
                {
                    ChangePanel();
                }
            });
        }
    }

    public override void end()
    {
        base.end();
    }
}
