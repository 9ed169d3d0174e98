/// <summary>The result of a game.</summary>
public class GameOverUIState : UIState
{
}
