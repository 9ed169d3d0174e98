using UnityEngine;

/// <summary>
/// Root of the UI scene; it lives across scenes, drives the screens' state machine and opens the
/// login screen once every screen has registered.
/// </summary>
public class UIController : MonoBehaviour
{
    public static UIController Instance { get; private set; }

    UIStateMachine stateMachine;
    public UIStateMachine StateMachine
    {
        get
        {
            if (stateMachine == null)
            {
                stateMachine = new UIStateMachine();
            }
            return stateMachine;
        }
    }

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        foreach (var state in StateMachine.States)
        {
            state.gameObject.SetActive(false);
        }
        StateMachine.changeState<LoginUIState>(true);
        // Counted once per launch, now that the messages can show the prompt.
        Reviews.Run();
        // The UI is up: the loading screen may close.
        LoadingManager.shouLoadNext = true;
    }

    void Update()
    {
        StateMachine.update(Time.deltaTime);
    }

    public void ShowSaleUI()
    {
        StateMachine.changeState<SaleUIState>(false);
    }

    public void ShowMissionsOnMap(GameMap map)
    {
        GameController.CurrentPlayingMap = map;
        StateMachine.changeState<MissionUIState>(true);
    }

    public void ShowIAPs(bool show)
    {
        if (show)
        {
            StateMachine.changeState<IAPUIState>(false);
        }
        else if (StateMachine.currentState is IAPUIState)
        {
            StateMachine.changeToPreviousState();
        }
    }
}
