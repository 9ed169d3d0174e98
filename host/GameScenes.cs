// The screens of a game in the UI scene, and the map scenes.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds the in-game, revive and game-over screens under the UI root. Each is a panel with its
    /// UIState component. Gaming plays bgm-game, GameOver plays bgm-map, and Revive has no music
    /// component.
    /// </summary>
    static void BuildGameScreens(GameObject root)
    {
        var gaming = Screen<GamingUIState>(root, "Gaming", "bgm-game").GetComponent<GamingUIState>();
        gaming.KillsLabel = Kit.Label("Kills", gaming.gameObject);
        gaming.CoinsLabel = Kit.Label("Coins", gaming.gameObject);
        gaming.ScoreLabel = Kit.Label("Score", gaming.gameObject);
        gaming.MessageLabel = Kit.Label("Message", gaming.gameObject);
        // The two warning labels are handed to the state as their GameObjects rather than as
        // labels.
        gaming.WarningOnLeft = Kit.Label("WarningLeft", gaming.gameObject, "warning-left").gameObject;
        gaming.WarningOnRight = Kit.Label("WarningRight", gaming.gameObject, "warning-right").gameObject;
        var revive = Screen<ReviveUIState>(root, "Revive");
        var state = revive.GetComponent<ReviveUIState>();
        state.ReviveNowButton = Kit.Button("ReviveNow", revive);
        // The revive countdown tween lasts ten seconds. Like every Kit.Tween, it is added
        // disabled.
        state.reviveNowTweener = Kit.Tween<TweenAlpha>(state.ReviveNowButton, 10f);
        state.revivieNowCountLabel = Kit.Label("Count", state.ReviveNowButton);
        state.ReviveFreeButton = Kit.Button("ReviveFree", revive);
        state.FirstRevive = Kit.Go("FirstRevive", revive);
        Kit.Label("Label", state.FirstRevive, "revive-first-free");
        var over = Screen<GameOverUIState>(root, "GameOver", "bgm-map").GetComponent<GameOverUIState>();
        over.ResultLabel = Kit.Label("Result", over.gameObject);
        over.KillsLabel = Kit.Label("Kills", over.gameObject);
        over.CoinsLabel = Kit.Label("Coins", over.gameObject);
        over.ExpLabel = Kit.Label("Exp", over.gameObject);
        over.ScoreLabel = Kit.Label("Score", over.gameObject);
        over.SavedLabel = Kit.Label("Saved", over.gameObject);
        over.BestScoreLabel = Kit.Label("BestScore", over.gameObject);
        // Continue is wired straight to the game-over state's handler.
        Kit.Button("Continue", over.gameObject, over.OnContinueButtonClicked);
    }

    /// <summary>
    /// Registers the two map scenes by name. The lambdas run when a scene is built, so nothing is
    /// created at registration.
    /// </summary>
    static void RegisterGame()
    {
        // Map01 has survivors at (-6,0,12) and (6,0,14) and three enemies. For example, the Zombie
        // stands at (-30,0,20) with 10 health and speed 3.
        StandIn.AddScene("Map01", () => BuildMap(new Vector3(-6, 0, 12), new Vector3(6, 0, 14),
            Enemy("Zombie", -30, 20, 10, 3), Enemy("Crawler", 0, 40, 10, 2), Enemy("Runner", 30, 20, 6, 6)));
        // Map02 moves the survivors and enemies and adds a fourth kind, Brute, with 20 health.
        StandIn.AddScene("Map02", () => BuildMap(new Vector3(-4, 0, 16), new Vector3(8, 0, 10),
            Enemy("Zombie", -30, 24, 10, 3), Enemy("Runner", 30, 24, 6, 6), Enemy("Crawler", 0, 45, 10, 2), Enemy("Brute", 10, 50, 20, 2)));
    }

    /// <summary>The player at the origin looks along +z at the base; the enemies come from afar.</summary>
    static void BuildMap(Vector3 survivor1, Vector3 survivor2, params System.Action[] enemies)
    {
        // The base sits 5 units ahead of the player along +z and the rush target 5 units behind.
        // The camera is a child of the player object.
        var manager = Kit.Go("GamingManager").AddComponent<GamingManager>();
        manager.Base = Kit.Go("Base").AddComponent<Building>();
        manager.Base.MaxHealth = 10;
        manager.Base.transform.position = new Vector3(0, 0, 5);
        manager.RushTarget = Kit.Go("RushTarget").transform;
        manager.RushTarget.position = new Vector3(0, 0, -5);
        manager.FPSPlayer = Kit.Go("Player").AddComponent<GamePlayer>();
        manager.FPSCamera = Kit.Add<Camera>("FPSCamera", manager.FPSPlayer.gameObject);
        foreach (var position in new[] { survivor1, survivor2 })
        {
            // The name is chosen by comparing positions, so equal positions would name both
            // survivors Doctor.
            var survivor = Kit.Go(position == survivor1 ? "Doctor" : "Farmer").AddComponent<Survivor>();
            survivor.MaxHealth = 3;
            survivor.transform.position = position;
            survivor.gameObject.AddComponent<CapsuleCollider>();
        }
        // One warning area per side. Side -1 puts WarningLeft at (-30,0,20) and side 1 puts
        // WarningRight at (30,0,20), each a sphere of radius 8. That covers the enemies placed at
        // x = ±30; Map02's Zombie at (-30,0,24) is 4 units from the left centre.
        foreach (var side in new[] { -1, 1 })
        {
            var area = Kit.Go(side < 0 ? "WarningLeft" : "WarningRight");
            area.transform.position = new Vector3(30 * side, 0, 20);
            area.AddComponent<SphereCollider>().radius = 8;
            area.AddComponent<WarningArea>().warningAudio = Kit.Clip("warning");
        }
        // The barrel has 20 health and sits at (8,0,20), to the right of the base.
        var barrel = Kit.Go("Barrel").AddComponent<ExplodingItemDamageHanlder>();
        barrel.MaxHealth = 20;
        barrel.transform.position = new Vector3(8, 0, 20);
        barrel.gameObject.AddComponent<SphereCollider>();
        // Enemies are built last, after the manager, base, survivors, warning areas and barrel
        // exist.
        foreach (var enemy in enemies)
        {
            enemy();
        }
    }

    /// <summary>An enemy placed at (x, 0, z); its name is the kind the missions count.</summary>
    static System.Action Enemy(string name, float x, float z, float health, float speed)
    {
        // Returns a deferred builder rather than an object, so each enemy is created only when
        // BuildMap runs during a scene build. Rewards scale with health: 10 health gives 10 coins,
        // 40 exp and 100 score; 6 health gives 6, 24 and 60.
        return () =>
        {
            var go = Kit.Go(name);
            go.transform.position = new Vector3(x, 0, z);
            Kit.Add<Animator>("Model", go);
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<AudioSource>();
            go.AddComponent<CapsuleCollider>().radius = 0.5f;
            var enemy = go.AddComponent<EnemyAIWithNavAgent>();
            enemy.MaxHealth = health;
            enemy.MoveSpeed = speed;
            enemy.WalkingAudios = new[] { Kit.Clip(name + "-step1"), Kit.Clip(name + "-step2") };
            // Every kind except Crawler has a head-shot animation.
            enemy.HeadShotAnimation = name != "Crawler";
            // The cast truncates, so a health of 7.5 would give 7 coins, 28 exp and 70 score.
            enemy.coin = (int)health;
            enemy.exp = 4 * (int)health;
            enemy.score = 10 * (int)health;
        };
    }
}
