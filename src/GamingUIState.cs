/// <summary>The in-game screen.</summary>
public class GamingUIState : UIState
{
}
