// The screens of a game in the UI scene, and the map scenes.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void BuildGameScreens(GameObject root)
    {
        Screen<GamingUIState>(root, "Gaming", "bgm-game");
        var revive = Screen<ReviveUIState>(root, "Revive");
        var state = revive.GetComponent<ReviveUIState>();
        state.ReviveNowButton = Kit.Button("ReviveNow", revive);
        state.reviveNowTweener = Kit.Tween<TweenAlpha>(state.ReviveNowButton, 10f);
        state.revivieNowCountLabel = Kit.Label("Count", state.ReviveNowButton);
        state.ReviveFreeButton = Kit.Button("ReviveFree", revive);
        state.FirstRevive = Kit.Go("FirstRevive", revive);
        Kit.Label("Label", state.FirstRevive, "revive-first-free");
        Screen<GameOverUIState>(root, "GameOver", "bgm-map");
    }

    static void RegisterGame()
    {
    }
}
