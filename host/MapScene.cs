// The map and mission screens of the UI scene.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds the map screen with one button per GameMap value, captioned with that value's name.
    /// Each button gets a MainMenuMapButton holding the map to load, plus the friend icons from
    /// BuildMapFacebook. All these buttons share the name MapButton, so a path lookup reaches only
    /// one of them.
    /// </summary>
    static void BuildMap(GameObject root)
    {
        var screen = Screen<MapUIState>(root, "Map", "bgm-map");
        Kit.Button("Back", screen, screen.GetComponent<MapUIState>().OnBackButtonClicked);
        foreach (GameMap map in System.Enum.GetValues(typeof(GameMap)))
        {
            var button = Kit.Button("MapButton", screen, null, map.ToString());
            button.AddComponent<MainMenuMapButton>().ShoudLoadLevelName = map;
            BuildMapFacebook(button);
        }
    }

    /// <summary>
    /// Builds the mission screen with a background, a Continue button and three fixed rows that
    /// MissionUIController keeps in Items.
    /// </summary>
    static void BuildMission(GameObject root)
    {
        var screen = Screen<MissionUIState>(root, "Mission", "bgm-map");
        var mission = screen.GetComponent<MissionUIState>();
        mission.bg = Kit.Sprite("Bg", screen).gameObject;
        Kit.Button("Continue", screen, mission.OnContinueButtonClicked);
        var controller = screen.AddComponent<MissionUIController>();
        controller.mapImage = Kit.Sprite("MapImage", screen);
        controller.Items = new List<MissionUIItem>();
        for (int i = 0; i < 3; i++)
        {
            var item = Kit.Add<MissionUIItem>("Row" + i, screen);
            var row = item.gameObject;
            item.DescriptionLabel = Kit.Label("Description", row);
            item.IconSprite = Kit.Sprite("Icon", row);
            item.RewardLabel = Kit.Label("Reward", row);
            item.coinsIcon = Kit.Sprite("Coins", row, "coins");
            item.diamondsIcon = Kit.Sprite("Diamonds", row, "diamonds");
            item.expIcon = Kit.Sprite("Exp", row, "exp");
            item.SkipButton = Kit.Button("Skip", row);
            item.CompleteGameObject = Kit.Go("Complete", row);
            Kit.Label("Label", item.CompleteGameObject, "Complete!");
            // The Complete badge's fade lasts 0.6 seconds. Like every Kit.Tween, it is added
            // disabled.
            Kit.Tween<TweenAlpha>(item.CompleteGameObject, 0.6f);
            // The row's position tween ends at x = -1136 after 0.3 seconds.
            var slide = Kit.Tween<TweenPosition>(row, 0.3f);
            slide.to = new Vector3(-1136, 0, 0);
            item.tweener = slide;
            controller.Items.Add(item);
        }
    }
}
