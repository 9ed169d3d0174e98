using UnityEngine;

/// <summary>
/// The result of a game: its coins and experience are paid and its score offered as the best.
/// </summary>
public class GameOverUIState : UIState
{
    public UILabel ResultLabel;
    public UILabel KillsLabel;
    public UILabel CoinsLabel;
    public UILabel ExpLabel;
    public UILabel ScoreLabel;
    public UILabel SavedLabel;
    public UILabel BestScoreLabel;

    public override void begin()
    {
        base.begin();
        ResultLabel.text = Localization.Get(GamingManager.GameOver() ? "lb-win" : "lb-lose");
        KillsLabel.text = GamingManager.Kills.ToString();
        CoinsLabel.text = GamingManager.Coins.ToString();
        ExpLabel.text = GamingManager.Exp.ToString();
        ScoreLabel.text = GamingManager.Score.ToString();
        SavedLabel.text = GamingManager.Saved.ToString();
        PlayerInfo.BestScores = GamingManager.Score;
        BestScoreLabel.text = PlayerInfo.BestScores.ToString();
        GameController.PlusOrMinusPlayerCash(GamingManager.Coins);
        GameController.PlusPlayerExp(GamingManager.Exp);
        SaleAddition.OnGameOver();
    }

    /// <summary>Back to the start scene and the map screen; the sale opens when a pack is due.</summary>
    public void OnContinueButtonClicked()
    {
        Application.LoadLevel(GameScene.RealStartScene.ToString());
        _machine.changeState<MapUIState>(true);
        if (SaleAddition.CanNewPack || SaleAddition.CanEpicPack)
        {
            UIController.Instance.ShowSaleUI();
        }
    }
}
