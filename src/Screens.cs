/// <summary>The store, opened over the current screen.</summary>
public class IAPUIState : UIState
{
}

/// <summary>The in-game screen.</summary>
public class GamingUIState : UIState
{
}

/// <summary>The result of a game.</summary>
public class GameOverUIState : UIState
{
}
