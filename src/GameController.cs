/*
 * Keeps the player's save data in static fields, loading it lazily from the "UserDocument" section
 * of xDataPrefs through Init and writing each change back. Cash, diamonds and experience are
 * stored shifted left by eight bits plus one, so a stored zero can only mean not yet loaded, and
 * their getters call Init on it. Earning and spending go through the PlusOrMinus methods and
 * PlusPlayerExp, which change the private-set properties and then call SaveAll. The file also
 * holds the match setup (current map, equipped guns and Tullet) and plain data classes that copy
 * values from GunModel and TulletModel for use during a match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameController
{
    public const string GAME_VERSION = "1.1"; //游戏版本
    /// <summary>
    /// Three slots, each null until set.
    /// </summary>
    static  GunModelGaming[] _GunsUsing = new GunModelGaming[3];/// <summary>匹配游戏中装备的枪支数组</summary>
    static string dataVersion = null;
    static bool doubleCoins = false;
    static bool removeAds = false;
    static ulong playerCash = 0;
    static ulong playerDiamond = 0;
    static ulong playerExp = 0;
    static uint playerLevel = 0;
    static string playerName = null;
    /// <summary>
    /// -1 marks not loaded; Init replaces it with the saved value or 0.
    /// </summary>
    static float aimSensitivity = -1;
    static GameMap currentPlayingMap = GameMap.Map01;



    /// <summary>
    /// Reloads every saved field at once, whichever getter triggered it; playerLevel is not read
    /// here and is derived from experience instead. The encoded defaults decode to 100 cash, 10
    /// diamonds and 0 experience.
    /// </summary>
    static  void Init() {
        playerName = xDataPrefs.Get<string>("UserDocument", "PlayerName", "Player");
        playerCash = xDataPrefs.Get<ulong>("UserDocument", "PlayerCash", 25601);
        playerDiamond = xDataPrefs.Get<ulong>("UserDocument", "PlayerDiamond", 2561);
        playerExp = xDataPrefs.Get<ulong>("UserDocument", "PlayerExp", 1);
        doubleCoins = xDataPrefs.Get<bool>("UserDocument", "DoubleCoins", false);
        removeAds = xDataPrefs.Get<bool>("UserDocument", "RemoveAds", false);
        // Reads the version written by the previous run before overwriting it with GAME_VERSION,
        // so DataVersion reports the save's earlier version for the rest of this run.
        dataVersion = xDataPrefs.Get<string>("UserDocument", "Version", GAME_VERSION);
        xDataPrefs.Set("UserDocument", "Version", GAME_VERSION);
        showToturial = xDataPrefs.Get<bool>("UserDocument", "ShowToturial", true);
        aimSensitivity = xDataPrefs.Get<float>("UserDocument", "AimSensitivity", 0f);
    }
    /// <summary>游戏数据版本号，读取本地化数据</summary>
    public static string DataVersion
    {
        get {
            if (string.IsNullOrEmpty(dataVersion)) {
                Init();
            }
            return dataVersion;
        }
    }

    /// <summary>是否拥有双倍金币购买权限，初始化时会读取本地化数据</summary>
    public static bool DoubleCoins
    {
        get {
            return doubleCoins;
        }
        set {
            // Only true is stored; assigning false leaves both the flag and the save unchanged.
            if (value)
            {
                doubleCoins = value;
                xDataPrefs.Set("UserDocument", "DoubleCoins", doubleCoins);
            }          
        }
    }

    /// <summary>
    /// 是否已经移除广告，如果已经移除则移除广告组件
    /// </summary>
    public static bool RemoveAds
    {
        get
        {
            return removeAds;
        }
        set {
            // Acts only on the first false-to-true change, so later assignments do nothing and the
            // ad object is destroyed at most once per run.
            if (!removeAds && value)
            {
                removeAds = value;
                Debug.Log("Remove Ads");
                xDataPrefs.Set("UserDocument", "RemoveAds", removeAds);  
                // 移除广告
                AdManager.instance.hide();
                UnityEngine.Object.Destroy(AdManager.instance.gameObject);
            }
        }
    }
    /// <summary>玩家金币，设置后自动保存</summary>
    public static uint PlayerCash 
    {
        get
        {
            // Zero can only mean not loaded, because every encoded value is at least 1.
            if (playerCash == 0)
            {
                Init();
            }
            // Shifting right by eight discards the +1 marker and returns the plain amount.
            return (uint)(playerCash >> 8);
        }
        private set {
            // Example: 100 is stored as 25601.
            playerCash = ((ulong)value << 8) + 1;
            xDataPrefs.Set("UserDocument", "PlayerCash", playerCash);
        }
    }
    /// <summary>玩家钻石，设置后自动保存</summary>
    public static uint PlayerDiamond {

        get
        {
            if (playerDiamond == 0)
            {
                Init();
            }
            // For example, the default 2561 decodes to 10 diamonds.
            return (uint)(playerDiamond >> 8);
        }
        private set
        {
            playerDiamond = ((ulong)value << 8) + 1;
            xDataPrefs.Set("UserDocument", "PlayerDiamond", playerDiamond);
        }
    }

    public static bool PlusOrMinusPlayerCash(int amount) {
        // Refuses spending below zero. A positive amount adds with uint wraparound, so overflow is
        // not checked.
        if (amount < 0 && (int)PlayerCash + amount < 0)
        {
            return false;
        }
        // A negative amount becomes a large uint and wraps around, so a balance of 100 plus
        // (uint)(-30) leaves 70.
        PlayerCash += (uint)amount;
        xDataPrefs.SaveAll();

        return true;
    }

    /// <summary>Diamonds worth the given coins: one diamond for every 100 coins, rounded up.</summary>
    public static int ConverCashToDiamond(int cash)
    {
        // For example, 1 and 100 give 1, 101 gives 2, and 0 gives 0.
        return (cash + 99) / 100;
    }

    public static bool PlusOrMinusPlayerDiamond(int amount)
    {
        // The long cast keeps the balance-plus-amount check from overflowing; for example, 10
        // diamonds with an amount of -11 is refused and nothing is saved.
        if (amount < 0 && (long)PlayerDiamond + amount < 0)
        {
            return false;
        }
        PlayerDiamond += (uint)amount;
        xDataPrefs.SaveAll();

        return true;
    }


    /// <summary>
    /// 玩家经验值，设置此值将自动计算玩家等级 PlayerLevel。同时自动保存到本地化。
    /// </summary>
    public static uint PlayerExp {
        get {
            if (playerExp == 0)
            {
                Init();
            }
            return (uint)(playerExp >> 8);
        }
        private set {
            // Walks the level up, then down, until LevelExp(level) <= value < LevelExp(level + 1);
            // for example, 600 experience moves level 0 to 2, because level 2 needs 500 and level
            // 3 needs 1000.
            while (value >= LevelExp(playerLevel + 1))
            {
                playerLevel++;
            }
            while (value < LevelExp(playerLevel))
            {
                playerLevel--;
            }
            playerExp = ((ulong)value << 8) + 1;
            xDataPrefs.Set("UserDocument", "PlayerExp", playerExp);
        }
    }

    public static void PlusPlayerExp(int amount) {
        // Captured before the change so that a level-up can be detected afterwards.
        uint oldLevel = PlayerLevel;
        PlayerExp += (uint)amount;
        xDataPrefs.SaveAll();
        // On any level-up, reports the new level to the leaderboard and shows an alert. It sets
        // the AK47 or RPD sale flag once level 3 or 10 is reached while that flag is 0, and both
        // Buy calls run on every level-up either way.
        if (oldLevel < PlayerLevel)
        {
            Singleton<SocialController>.Instance.ReportLeaderBoardScores("YOUR_LEADERBOARD_ID", PlayerLevel);
            UIMessage.ShowAlert(Localization.Get("lb-leaveUp"),null, true);
            if (PlayerLevel >= 3 && SaleAddition.AK47 == 0)
            {
                SaleAddition.AK47 = 1;
            }
            SaleAddition.BuyAK47();

            if (PlayerLevel >= 10 && SaleAddition.RPD ==0) {
                SaleAddition.RPD = 1;
            }
            SaleAddition.BuyRPD();
        }
    }
    /// <summary>玩家等级，不建议设置此值，通过设置 PlayerExp 值让程序自动计算等级。</summary>
    public static uint PlayerLevel
    {
        get {
            // Level 0 also means not yet derived, so it is recomputed from PlayerExp on each read
            // while experience stays below 200, the level 1 threshold.
            if (playerLevel == 0)
            {
                while (PlayerExp >= LevelExp(playerLevel + 1))
                {
                    playerLevel++;
                }
            }
            return playerLevel;
        }
    }

    /// <summary>等级所对应的经验值，此方法可以重写为任何你喜欢的等级计算方式</summary>
    public static uint LevelExp(uint level) {
        // Level 0 needs no experience; otherwise 100 times level squared plus 100, so levels 1, 2
        // and 3 need 200, 500 and 1000.
        if (level <= 0)
        {
            return 0;
        }
        else
        {
            return level * level * 100 + 100;
        }

    }

    /// <summary>玩家昵称，可用于记录并显示玩家的名称</summary>
    public static string PlayerName {
        get {
            if (playerName == null)
            {
                Init();
            }
            return playerName;
        }
        set {
            // Null or empty names are ignored and never saved.
            if (!string.IsNullOrEmpty(value))
            {
                playerName = value;
                xDataPrefs.Set("UserDocument", "PlayerName", PlayerName);
            }
        }
    }

    ///<summary>玩家游戏时的敏感度</summary>
    public static float AimSensitivity
    {
        get {
            if (aimSensitivity == -1)
            {   
                Init();
            } 
            return aimSensitivity;
        }
        set {
            // Values are clamped to the range -0.4999 to 0.5 before storing; for example, 0.8 is
            // saved as 0.5.
            if (!float.Equals(aimSensitivity, value))
            {
                aimSensitivity = Mathf.Clamp(value, -0.4999f, 0.5f);
                xDataPrefs.Set("UserDocument", "AimSensitivity", aimSensitivity);
            }
           
        }
    }

    public static GameMap CurrentPlayingMap {
        get {
            return currentPlayingMap;
        }
        set {
            currentPlayingMap = value;
        }
    }

    public static string RandomDailyMapLevelName() {

        return RandomGameMap().ToString();
    }

    public static GameMap RandomGameMap() {
        Array maps = Enum.GetValues(typeof(GameMap));
        // Integer Random.Range excludes its upper bound, so the last declared GameMap value is
        // never chosen.
        return (GameMap)maps.GetValue(UnityEngine.Random.Range(0, maps.Length - 1));
    }

    public static void StartTheGame() {
        // For DailyMap, a random map's name is loaded instead, and today's daily is marked
        // finished.
        if (CurrentPlayingMap != GameMap.DailyMap)
        {
            LoadingManager.LoadLevel(CurrentPlayingMap.ToString());
        }
        else
        {
            LoadingManager.LoadLevel(RandomDailyMapLevelName());
            DailyUtility.FinishTodayDaily();
        }
        
    }

    /// <summary>游戏中装备的枪支数组</summary>
    public static GunModelGaming[] GunsUsing
    {
        get {
            return _GunsUsing;
        }
        set {

            _GunsUsing = value;
        }
    }
    public static System.Collections.Generic.Dictionary <string, ItemModel> GamingItems { get; set; }
    static TulletModelGaming _TulletUsing = null;
    public static TulletModelGaming TulletUsing{
        get {
            return _TulletUsing;
        }
        set{
            _TulletUsing = value;
        }
    }
    /// <summary>游戏开始控制变量，Player类中用于控制游戏不在没有开始时会响应动栅</summary>
    public static bool GameStarted = false;

    /// <summary>
    /// Loaded in Init, so the first read loads the save when no other lazy property has.
    /// </summary>
    static bool showToturial = true;
    public static bool ShowToturial{
        get{
            // Checks dataVersion rather than its own field, because showToturial starts as true
            // and so cannot signal that the save is not loaded.
            if(string.IsNullOrEmpty(dataVersion)){
                Init();
            }
            return showToturial;
        }
        set{
            // Compares through the getter so the save is loaded before deciding whether anything
            // changed.
            if(ShowToturial != value){
                showToturial = value;
                xDataPrefs.Set("UserDocument", "ShowToturial", showToturial);
            }
        }
    }
}

/// <summary>
/// Holds the TulletModel values copied field by field at construction, for use during a match.
/// </summary>
public class TulletModelGaming
{
    string iD;
    string name;
    float currentDamage;/// <summary>当前等级下的伤害量</summary>
    float frequencyPerMin;
    float range;
    public TulletModelGaming(TulletModel tullet) {
        this.ID = tullet.ID;
        this.Name = tullet.Name;
        this.CurrentDamage = tullet.CurrentDamage;
        this.FrequencyPerMin = tullet.FrequencyPerMin;
        this.Range = tullet.Range;
    }
    public TulletModelGaming() { }
    public string ID
    {
        get { return iD; }
        set { iD = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    /// <summary>当前等级下的伤害量</summary>
    public float CurrentDamage
    {
        get { return currentDamage; }
        set { currentDamage = value; }
    }

    public float FrequencyPerMin
    {
        get { return frequencyPerMin; }
        set { frequencyPerMin = value; }
    }
    public float Range
    {
        get { return range; }
        set { range = value; }
    }

}

/// <summary>
/// Adds reload time, magazine size and two scope names; its constructor copies these together with
/// the shared values from a GunModel.
/// </summary>
public class GunModelGaming : TulletModelGaming
{

    float currentReloadDuration;
    int currentMaxAmmo;
    string scope1;
    string scope2;

    public GunModelGaming() { }
    public GunModelGaming(GunModel gun) {
        this.ID = gun.ID;
        this.Name = gun.Name;
        this.CurrentDamage = gun.CurrentDamage;
        this.CurrentMaxAmmo = gun.CurrentMaxAmmo;
        this.CurrentReloadDuration = gun.CurrentReloadDuration;
        this.FrequencyPerMin = gun.FrequencyPerMin;
        this.Range = gun.Range;
        this.Scope1 = gun.Scope1;
        this.Scope2 = gun.Scope2;
    }
    /// <summary>当前等级下的需要换弹时间</summary>
    public float CurrentReloadDuration
    {
        get { return currentReloadDuration; }
        set { currentReloadDuration = value; }
    }

    /// <summary>当前等级下的弹夹容纳子弹数量</summary>
    public int CurrentMaxAmmo
    {
        get { return currentMaxAmmo; }
        set { currentMaxAmmo = value; }
    }
    /// <summary>枪械1级瞄准镜</summary>
    public string Scope1
    {
        get { return scope1; }
        set { scope1 = value; }
    }

    /// <summary>枪械2级瞄准镜</summary>
    public string Scope2
    {
        get { return scope2; }
        set { scope2 = value; }
    }
}
