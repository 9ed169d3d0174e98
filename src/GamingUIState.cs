using UnityEngine;

/// <summary>
/// The in-game screen: this game's kills, coins and score, the last game message, and the sides
/// the warning areas warn of.
/// </summary>
public class GamingUIState : UIState
{
    public UILabel KillsLabel;
    public UILabel CoinsLabel;
    public UILabel ScoreLabel;
    public UILabel MessageLabel;
    public GameObject WarningOnLeft;
    public GameObject WarningOnRight;

    GamePlayer player;

    public override void begin()
    {
        base.begin();
        // Each game has its own player, whose messages this screen listens to.
        if (player != GamingManager.Player)
        {
            player = GamingManager.Player;
            player.ShowGameMessage.RegisterTarget(this);
            player.RefreshWaring.RegisterTarget(this);
            MessageLabel.text = "";
        }
        OnMessage_RefreshWaring();
    }

    public override void update(float deltaTime)
    {
        KillsLabel.text = GamingManager.Kills.ToString();
        CoinsLabel.text = GamingManager.Coins.ToString();
        ScoreLabel.text = GamingManager.Score.ToString();
    }

    public void OnMessage_ShowGameMessage(string message)
    {
        MessageLabel.text = message;
    }

    public void OnMessage_RefreshWaring()
    {
        WarningOnLeft.SetActive(GamingManager.WaringAreas.Exists(a => a.CurrentType == WarningType.WarningOnLeft));
        WarningOnRight.SetActive(GamingManager.WaringAreas.Exists(a => a.CurrentType == WarningType.WarningOnRight));
    }
}
