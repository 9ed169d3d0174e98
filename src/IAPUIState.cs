/// <summary>The store, opened over the current screen.</summary>
public class IAPUIState : UIState
{
}
