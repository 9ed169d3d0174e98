// What the game's scenes and prefabs would hold: their objects, components and inspector values.
// Registered with the stand-in engine by name, as Unity's build settings list them.
using System.Collections.Generic;
using IAP;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Registers every scene factory by name before Program starts the Loading scene.
    /// RegisterFacebook also seeds the social graph and the friend-row prefab, which the UI scene
    /// needs when it is built.
    /// </summary>
    public static void Register()
    {
        StandIn.AddScene("Loading", BuildLoading);
        StandIn.AddScene("RealStartScene", BuildRealStart);
        StandIn.AddScene("UI", BuildUI);
        RegisterGame();
        RegisterFacebook();
    }

    /// <summary>
    /// The loading scene holds a helper with two tips, both starting inactive.
    /// </summary>
    static void BuildLoading()
    {
        var helper = Kit.Go("LoadingHelper").AddComponent<LoadingHelper>();
        helper.trips = new GameObject[] { Kit.Go("Tip1", helper.gameObject), Kit.Go("Tip2", helper.gameObject) };
        foreach (var tip in helper.trips)
        {
            tip.SetActive(false);
        }
    }

    /// <summary>
    /// Creates one GameObject per controller. The IAP list and the achievement and mission tables
    /// are filled here the way inspector values would be.
    /// </summary>
    static void BuildRealStart()
    {
        var init = Kit.Go("Initialize");
        init.AddComponent<Initialize>();
        Kit.Go("AudioController").AddComponent<AudioController>();
        Kit.Go("SocialController").AddComponent<SocialController>();
        Kit.Go("PlayerInfo").AddComponent<PlayerInfo>();
        var reviews = Kit.Go("ReviewsView").AddComponent<ReviewsView>();
        reviews.BundleIdentifier = "com.example.zombiedefence";
        reviews.Min = 3;
        reviews.Count = 5;
        var iap = Kit.Go("IAPInitialize").AddComponent<IAPInitialize>();
        iap.iapList = new List<IAPObject>();
        // The five sale SKUs are added invisible and consumable.
        foreach (IAPSKU sku in new[] { IAPSKU.SaleP90, IAPSKU.SaleAK47, IAPSKU.SalePRD, IAPSKU.SaleNewPack, IAPSKU.SaleEpicPack })
        {
            iap.iapList.Add(Sku(sku, true, false));
        }
        // RemoveAds and DoubleCoins are visible and non-consumable.
        iap.iapList.Add(Sku(IAPSKU.RemoveAds, false, true));
        iap.iapList.Add(Sku(IAPSKU.DoubleCoins, false, true));
        var facebook = Kit.Go("FacebookInitialize");
        var fb = facebook.AddComponent<FacebookInitialize>();
        // The login component sits on the same object as FacebookInitialize and is wired into it.
        fb.Login = facebook.AddComponent<FacebookLogin>();
        fb.appLink = "https://example.com/zombie-defence";
        fb.appLogoUrl = "https://example.com/zombie-defence/logo.png";
        Kit.Go("AchievementManager").AddComponent<AchievementManager>().Achievements = Achievements();
        Kit.Go("MissionManager").AddComponent<MissionManager>().Missions = Missions();
        Kit.Go("AdManager").AddComponent<AdManager>();
    }

    /// <summary>
    /// The store SKU is the enum name in lower case. It serves as both the main store SKU and the
    /// single Google extra, so SaleP90 becomes salep90 in both places.
    /// </summary>
    static IAPObject Sku(IAPSKU sku, bool invisible, bool nonConsumable)
    {
        var store = sku.ToString().ToLowerInvariant();
        return new IAPObject
        {
            SKU = sku,
            Invisible = invisible,
            NonConsumable = nonConsumable,
            StoreSku = store,
            Extras = new List<IAPObject.IAPExtra> { new IAPObject.IAPExtra { Store = IAPStore.Google, StoreSku = store } }
        };
    }

    /// <summary>
    /// Eight achievements: seven reward 5 and the last rewards 10. Each description is ach-
    /// followed by the type name.
    /// </summary>
    static List<AchievementModel> Achievements()
    {
        var list = new List<AchievementModel>();
        System.Action<AchievementType, int, int, string, string> add = (type, target, reward, name, id) =>
            list.Add(new AchievementModel { type = type, target = target, reward = reward, specifyName = name, description = "ach-" + type, androidAchievementId = id });
        add(AchievementType.KillAnyZombiesCountInAllGame, 10, 5, "", "ach_kill_10");
        add(AchievementType.KillAnyZombiesCountInOneGame, 3, 5, "", "ach_kill_3_one_game");
        // Runner is the same name Enemy gives that kind in the map scenes.
        add(AchievementType.KillSpecifyZombiesCountInAllGame, 2, 5, "Runner", "ach_kill_runner");
        add(AchievementType.HeadShotKillAnyZombiesCountInInAllGame, 2, 5, "", "ach_headshot_2");
        add(AchievementType.ProtectAnySurvivorsCountInAllGame, 2, 5, "", "ach_save_2");
        add(AchievementType.GunsCount, 3, 5, "", "ach_guns_3");
        add(AchievementType.AccomplishedMission, 1, 5, "", "ach_mission_1");
        // Here specifyName holds a gun ID, bq01, rather than an enemy kind.
        add(AchievementType.GunXReachesTheTopLevel, 2, 10, "bq01", "ach_bq01_top");
        return list;
    }

    /// <summary>
    /// Four missions per GameMap value, each with a skip price of 20. The lambda is created inside
    /// the loop, so it captures that iteration's map. Each id is the map's name followed by the
    /// suffix; a value named Map01 would give Map01Kill3.
    /// </summary>
    static List<MissionModel> Missions()
    {
        var list = new List<MissionModel>();
        foreach (GameMap map in System.Enum.GetValues(typeof(GameMap)))
        {
            System.Action<string, MissionType, int, MissionRewaryType, int, string> add = (id, type, target, rewardType, reward, name) =>
                list.Add(new MissionModel { id = map + id, map = map, type = type, target = target, rewardType = rewardType, reward = reward, skipPrice = 20, specifyName = name, description = "mission-" + type });
            add("Kill3", MissionType.KillAnyZombies, 3, MissionRewaryType.Coins, 50, "");
            add("Runner", MissionType.KillSpecifyZombies, 2, MissionRewaryType.Diamond, 2, "Runner");
            add("Head", MissionType.HeadShotKillZombies, 1, MissionRewaryType.Exp, 300, "");
            add("Kill10", MissionType.KillAnyZombies, 10, MissionRewaryType.Coins, 150, "");
        }
        return list;
    }
}
