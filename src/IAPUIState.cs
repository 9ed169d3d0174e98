/// <summary>The store, opened over the current screen; close returns to it.</summary>
public class IAPUIState : UIState
{
    public void OnCloseButtonClicked()
    {
        _machine.changeToPreviousState();
    }
}
