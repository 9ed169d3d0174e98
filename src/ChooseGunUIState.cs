/*
 * Runs the screen where the player browses guns, consumable items and tullets, buys or upgrades
 * them with coins or diamonds, equips guns into three slots and starts a match. Switching a
 * category toggle refills a pool of GunUIItem entries and fades the list out. When the fade ends,
 * a coroutine refreshes the entries, fades the list back in and scrolls to the shown entry.
 * ShowInfo sets CurrentShowingGun, whose setter redraws the stat sliders and the rotatable 3D
 * model. StartTheGame copies the equipped guns and the first tullet into GameController before
 * leaving the state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class ChooseGunUIState : UIState
{
    public List<GunModel> guns;
    public List<ItemModel> items;
    public List<TulletModel> tullets;

    public UIGrid gunsGrid;
    Transform gridTransfrom;

    GameObject itemPrefab;

    public UIToggle SniperRiftToggle;
    public GameObject UpgradeButton;
    UIButton upgradeUIButton;
    UILabel upgradeLabel;

    /// <summary>
    /// Pool of list entries in index order. The entries found under the grid at Awake are sorted by
    /// name, and new ones are appended, so index n is reused for the n-th shown model on every
    /// refill. currentItemsCacheCount tracks its length.
    /// </summary>
    List<GunUIItem> itemsCache = new List<GunUIItem>();
    int currentItemsCacheCount;

    /// <summary>
    /// Equipped guns in slot order. Entries 0 to 2 feed EquipedGunsUISprite and
    /// GameController.GunsUsing, and any beyond three are not used by either.
    /// </summary>
    List<GunModel> equipedGuns = new List<GunModel>();

    TulletModel currentShowingGun;
    public GameObject ViewPortCamera;
    Transform viewPortCameraAnchor;
    public GameObject DragViewPortButton;
    Transform currentShowingGunModelTran;

    public UISprite[] EquipedGunsUISprite;

    public FPSGunSlider DamageSlider;
    public FPSGunSlider AmmoSlider;
    public FPSGunSlider ReloadDurationSlider;

    public UILabel ItemDescription;
    public UILabel ItemLevel;
    public UILabel ItemName;

    public ToturialBase toturial;

    UIScrollView scrollView;

    public override void begin()
    {
        base.begin();
        // The list starts invisible. The finish handler of PlaySwitchTween fades it back in after
        // the entries are refreshed.
        scrollView.panel.alpha = 0;
        // If the sniper toggle is already on, assigning true would not change its value, so the
        // sniper list is filled and faded in here. Otherwise the toggle is turned on and its
        // change callbacks run.
        if (SniperRiftToggle.value)
        {
            SetShowingGuns(GunTypes.SniperRifle);
            PlaySwitchTween();
        }
        else
        {
            SniperRiftToggle.value = true;
        }

        if (toturial != null)
        {
            toturial.Machine.changeState<ToturialShowState>();
        }

        string gpu = SystemInfo.graphicsDeviceName;
        Debug.Log("GPU: " + gpu);
        if (gpu.Contains("Adreno"))
        {
            // The lazy pattern captures the first run of digits in the device name, e.g. "Adreno
            // (TM) 330" gives 330. Below 300, each equipped gun's prefab under Resources/Guns is
            // instantiated once and left inactive.
            Regex regex = new Regex(@".*?(\d+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            var match = regex.Match(gpu);
            if (match.Success)
            {
                string version = match.Groups[1].ToString();
                int v = int.Parse(version);
                Debug.Log("Adreno version: " + v);
                if (v < 300)
                {
                    equipedGuns.ForEach(gun =>
                    {
                        GameObject prefab = Resources.Load("Guns/" + gun.ID) as GameObject;
                        GameObject go = Instantiate(prefab) as GameObject;
                        if (go != null)
                        {
                            Debug.Log(go.name);
                            go.SetActive(false);
                        }
                    });
                }
            }
        }
        SaleAddition.BuyP90();
        VersionUpgradeFix.RemoveItemsUpgreadeFix();
    }

    Transform ViewPortCameraAnchor
    {
        get
        {
            // The anchor is cached on first use. It is the first child of ViewPortCamera, so that
            // camera object must have at least one child.
            if (viewPortCameraAnchor == null)
            {
                viewPortCameraAnchor = ViewPortCamera.transform.GetChild(0);
            }
            return viewPortCameraAnchor;
        }
    }

    /// <summary>
    /// The setter is the single switch for the gun info panel: a model refreshes the sliders,
    /// upgrade button and 3D view, and null hides them. ShowInfo writes the field directly for
    /// items, so the item view it draws is not hidden again.
    /// </summary>
    TulletModel CurrentShowingGun
    {
        get
        {
            return currentShowingGun;
        }
        set
        {
            currentShowingGun = value;
            if (currentShowingGun != null)
            {
                RefreshGunInfoUI();
            }
            else
            {
                HideGunInfoUI();
            }
        }
    }
    /// <summary>
    /// Every model's Init runs before any list is shown. Items are registered in the shared
    /// GameController.GamingItems table, the upgrade button and model drag are wired, and the sale
    /// events are subscribed here and removed in OnDestroy.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        gridTransfrom = gunsGrid.transform;
        itemsCache.AddRange(gunsGrid.GetComponentsInChildren<GunUIItem>());
        // Sorting by name fixes the index order of the entries already under the grid.
        // CreateOneNewGunItem names new entries with their three-digit pool index.
        itemsCache.Sort((x, y) =>
        {
            return x.name.CompareTo(y.name);
        });
        currentItemsCacheCount = itemsCache.Count;

        scrollView = gridTransfrom.FindInParents<UIScrollView>();
        //calculate gun items' price & max level damage ...
        guns.ForEach((gun) => { gun.Init(); });
        // Guns are sorted by descending price after Init has set each price. SetShowingGuns walks
        // this list backwards, so prices 900, 500 and 200 appear as 200, 500, 900.
        guns.Sort((x, y) =>
        {
            return y.Price.CompareTo(x.Price);
        });

        if (GameController.GamingItems == null)
        {
            GameController.GamingItems = new Dictionary<string, ItemModel>();
        }
        //calculate item price & stock ...
        items.ForEach((item) =>
        {
            item.Init();
            // The first model registered for an ID wins. A later model with the same ID, or an ID
            // already in the table from another instance, is left out.
            if (!GameController.GamingItems.ContainsKey(item.ID))
            {
                GameController.GamingItems.Add(item.ID, item);
            }
        });
        tullets.ForEach((tullet) => { tullet.Init(); });
        upgradeLabel = UpgradeButton.GetComponentInChildren<UILabel>();
        upgradeUIButton = UpgradeButton.GetComponentInChildren<UIButton>();
        EventDelegate.Set(upgradeUIButton.onClick, UpgradeCurrentShowingGun);
        UIEventListener.Get(DragViewPortButton).onDrag = DragViewPort;

        itemPrefab = Resources.Load<GameObject>("UI/Gun/GunUIItem");

        HideGunInfoUI();
        CaculateEquipedGuns();

        // A sale change re-runs Init on every gun or item so their derived values are recomputed.
        SaleAddition.RefreshGuns += SaleAddition_RefreshGuns;
        SaleAddition.RefreshItems += SaleAddition_RefreshItems;
    }


    void SaleAddition_RefreshGuns()
    {
        guns.ForEach((gun) => { gun.Init(); });
    }

    void SaleAddition_RefreshItems()
    {
        items.ForEach((item) => { item.Init(); });
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Rebuilds equipedGuns from the IsEquiped flags, orders it by GunTypes enum value, and then
    /// updates the slot sprites.
    /// </summary>
    void CaculateEquipedGuns()
    {
        equipedGuns.Clear();
        foreach (GunModel gun in guns)
        {
            if (gun.IsEquiped)
            {
                equipedGuns.Add(gun);
            }
        }
        equipedGuns.Sort((x, y) =>
        {
            return x.GunType.CompareTo(y.GunType);
        });
        RefreshEquipedGunsSprite();
    }

    void RefreshEquipedGunsSprite()
    {
        // At most three sprites are set. With fewer equipped guns, the remaining sprites keep
        // their previous name.
        int maxCount = equipedGuns.Count;
        maxCount = Mathf.Min(maxCount, 3);
        for (int i = 0; i < maxCount; i++)
        {
            EquipedGunsUISprite[i].spriteName = equipedGuns[i].ID;
            EquipedGunsUISprite[i].MakePixelPerfect();
        }
    }

    public void SwitchGunTypesToggleChange()
    {
        // UIToggle.current is the toggle whose change raised this call. Only a toggle that is now
        // on acts, and nothing happens while this state is inactive.
        if (isActived && UIToggle.current.value)
        {
            // The toggle's GameObject name must be a GunTypes member name, such as "SniperRifle",
            // or Enum.Parse throws.
            GunTypes target = (GunTypes)Enum.Parse(typeof(GunTypes), UIToggle.current.name);
            SetShowingGuns(target);
            PlaySwitchTween();
        }
    }

    public void SwitchToShowItemToggleChange()
    {
        if (isActived && UIToggle.current.value)
        {
            SetShowingItems();
            PlaySwitchTween();
        }
    }

    public void SwitchToShowTulletToggleChange()
    {
        if (isActived && UIToggle.current.value)
        {
            SetShowingTullets();
            PlaySwitchTween();
        }
    }

    void SetShowingItems()
    {
        // Clearing the selection hides the gun info panel. When the selection stays empty,
        // PrepareData later selects pool entry 0.
        CurrentShowingGun = null;
        int index = 0;
        items.ForEach(item =>
        {
            GunUIItem target = GenerateGunUIItemAt(index);
            target.Item = item;
            target.ShouldActive = true;
            index++;
        });
        FlagUnUsedCachedItems(index);
    }

    void SetShowingTullets()
    {
        CurrentShowingGun = null;
        int index = 0;
        tullets.ForEach(item =>
        {
            GunUIItem target = GenerateGunUIItemAt(index);
            target.Item = item;
            target.ShouldActive = true;
            index++;
        });
        FlagUnUsedCachedItems(index);
    }

    void SetShowingGuns(GunTypes gunType)
    {
        CurrentShowingGun = null;
        int index = 0;
        // Matching guns fill pool slots from index 0 upward, cheapest first. Guns of other types
        // leave no gap because index counts only matches.
        for (int i = guns.Count - 1; i >= 0; i--)
        {
            if (guns[i].GunType == gunType)
            {
                GunUIItem target = GenerateGunUIItemAt(index);
                target.Item = guns[i];
                target.ShouldActive = true;
                index++;
            }
        }
        FlagUnUsedCachedItems(index);
    }

    GunUIItem GenerateGunUIItemAt(int index)
    {
        // The pool grows by one entry when index equals its length. Callers request consecutive
        // indices from 0, so one new entry per call is always enough.
        if (currentItemsCacheCount <= index)
        {
            CreateOneNewGunItem();
        }
        return itemsCache[index];
    }

    void CreateOneNewGunItem()
    {
        // The new entry is spawned at the grid, parented to it and reset to unit scale. Its name
        // is the zero-padded pool index, e.g. "012".
        GameObject go = Instantiate(itemPrefab, gridTransfrom.position, gridTransfrom.rotation) as GameObject;
        go.transform.parent = gridTransfrom;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        go.name = String.Format("{0:000}", currentItemsCacheCount);
        GunUIItem uiItem = go.GetComponent<GunUIItem>();
        uiItem.controller = this;
        itemsCache.Add(uiItem);
        currentItemsCacheCount++;
    }

    void FlagUnUsedCachedItems(int startIndex)
    {
        // Entries from startIndex to the end are marked inactive but kept for reuse. If startIndex
        // is at or past the count, nothing changes.
        if (currentItemsCacheCount > startIndex)
        {
            for (; startIndex < currentItemsCacheCount; startIndex++)
            {
                itemsCache[startIndex].ShouldActive = false;
            }
        }
    }

    void PlaySwitchTween()
    {
        // Fades the list to alpha 0 over half a second. The true argument registers the finish
        // handler for one run only.
        UITweener tween = TweenAlpha.Begin(scrollView.gameObject, .5f, 0);
        EventDelegate.Add(tween.onFinished, OnItemsCacheHided, true);
    }

    IEnumerator PrepareData()
    {
        // Yielding 0 resumes the coroutine on the next frame, after the switch has set the
        // entries' data.
        yield return 0;
        int activedCount = 0;
        int shownIndex = 0;
        // Visits every pooled entry from the end. Each entry is refreshed, active ones are
        // counted, and the pool index of the entry holding CurrentShowingGun is noted, or 0 if
        // none holds it.
        for (int i = itemsCache.Count - 1; i >= 0; i--)
        {
            itemsCache[i].RefreshUI();
            if (itemsCache[i].ShouldActive)
            {
                activedCount++;
            }
            if (CurrentShowingGun != null && CurrentShowingGun == itemsCache[i].Item)
            {
                shownIndex = i;
            }
        }
        // Four entries are taken as visible at once, so the scroll range is the rest. With 10
        // entries and the shown one at index 6, the drag amount is 5/6. With four or fewer, nothing
        // scrolls and the drag amount is 0.
        activedCount -= 4;
        if (shownIndex > 0)
        {
            shownIndex--;
        }
        scrollView.UpdatePosition();
        scrollView.ResetPosition();
        scrollView.SetDragAmount(activedCount > 0 ? Mathf.Clamp01((float)shownIndex / activedCount) : 0, .5f, false);
        // With nothing shown, the first pool entry is selected, which requires the pool to hold at
        // least one entry.
        if (CurrentShowingGun == null)
        {
            itemsCache[0].SetSelected();
        }
    }

    void OnItemsCacheHided()
    {
        // StopCoroutine by name stops only coroutines started by name, so both calls use the
        // string form. A quick second switch restarts the refresh instead of running two at once.
        StopCoroutine("PrepareData");
        StartCoroutine("PrepareData");
        TweenAlpha.Begin(scrollView.gameObject, .5f, 1);
        // The drag button fades in with the list. HideGunInfoUI fades it out again when nothing is
        // shown.
        TweenAlpha.Begin(DragViewPortButton, .5f, 1);
    }

    /// <summary>
    /// Guns and tullets go through the CurrentShowingGun setter. Items set the field straight to
    /// null, skipping HideGunInfoUI, and ShowItemInfo draws the item view instead.
    /// </summary>
    public void ShowInfo(BaseItemModel baseItem)
    {
        TulletModel tModel = baseItem as TulletModel;
        if (tModel != null)
        {
            CurrentShowingGun = tModel;
        }
        else
        {
            ItemModel item = baseItem as ItemModel;
            currentShowingGun = null;
            if (item != null)
            {
                ShowItemInfo(item);
            }
        }
    }

    public void ShowItemInfo(ItemModel item)
    {
        // The item view hides the sliders and upgrade button, shows the description, and draws the
        // model from Resources/Items by the item's ID.
        UpgradeButton.SetActive(false);
        DamageSlider.SetActive(false);
        AmmoSlider.SetActive(false);
        ReloadDurationSlider.SetActive(false);
        ViewPortCamera.SetActive(true);
        DrawWeaponModel(item.ID);
        ItemDescription.enabled = true;
        ItemDescription.text = Localization.Get(item.Description);
        ItemName.text = Localization.Get(item.ID);
    }

    public void PurchaseWithCoins(BaseItemModel baseItem, AbstractUIItem uiItem)
    {
        // The localized format takes the price as {0} and the localized name as {1}.
        UIMessage.ShowConform(string.Format(Localization.Get("PurchaseGunWithCoinsConfrom"), baseItem.Price, Localization.Get(baseItem.ID)), (result) =>
        {
            if (result == UIMessage.ConformEnum.OK)
            {
                // A negative amount deducts coins, and the call reports whether that succeeded. On
                // failure, the player is offered a move to IAPUIState.
                if (GameController.PlusOrMinusPlayerCash(-baseItem.Price))
                {
                    GunModel target = baseItem as GunModel;
                    if (target != null)
                    {
                        target.IsPurchased = true;
                        CaculatePurchasedGunsCount();
                    }
                    else
                    {
                        ItemModel item = baseItem as ItemModel;
                        // Each confirmed purchase of a non-gun item adds one to its stock.
                        item.ItemsStock++;
                    }
                    uiItem.RefreshUI();
                    if (target != null)
                    {
                        RefreshGunInfoUI();
                        EquipedNowAfterPurchase();
                    }
                }
                else
                {
                    UIMessage.ShowNotEnoughCoins((con) =>
                    {
                        if (con == UIMessage.ConformEnum.OK)
                        {
                            _machine.changeState<IAPUIState>(false);
                        }

                    });
                }
            }

        });
    }

    public void PurchaseWithDiamonds(GunModel gun, GunUIItem uiItem)
    {
        // The coin price is converted to a diamond amount, which is both shown in the dialog and
        // deducted.
        int diamonds = GameController.ConverCashToDiamond(gun.Price);
        UIMessage.ShowConform(string.Format(Localization.Get("PurchaseGunWithDiamonsConfrom"), diamonds, Localization.Get(gun.ID)), (result) =>
        {
            if (result == UIMessage.ConformEnum.OK)
            {
                if (GameController.PlusOrMinusPlayerDiamond(-diamonds))
                {
                    gun.IsPurchased = true;
                    CaculatePurchasedGunsCount();
                    uiItem.RefreshUI();
                    RefreshGunInfoUI();
                    EquipedNowAfterPurchase();
                }
                else
                {
                    UIMessage.ShowNotEnoughDiamons((con) =>
                    {
                        if (con == UIMessage.ConformEnum.OK)
                        {
                            _machine.changeState<IAPUIState>(false);
                        }
                    });
                }
            }

        });
    }

    void CaculatePurchasedGunsCount()
    {
        int count = 0;
        guns.ForEach((g) =>
        {
            if (g.IsPurchased)
            {
                count++;
            }
        });
        // The purchased count is recounted over all guns, so it holds whichever path set
        // IsPurchased.
        PlayerInfo.PurchasedGuns = count;
    }

    void EquipedNowAfterPurchase()
    {
        UIMessage.ShowConform(string.Format(Localization.Get("EquipedNowAfterPurchase")), (result) =>
        {
            if (result == UIMessage.ConformEnum.OK)
            {
                EquipCurrentShowingGun();
            }
        });
    }

    public void EquipCurrentShowingGun()
    {
        // After the gun is equipped, the slot sprites, the info panel and every pooled entry are
        // refreshed, so all equipped markers agree.
        Equip(CurrentShowingGun);
        RefreshEquipedGunsSprite();
        RefreshGunInfoUI();
        itemsCache.ForEach((item) => { item.RefreshUI(); });
    }

    public void Equip(TulletModel tModel)
    {
        GunModel target = tModel as GunModel;
        if (target != null)
        {
            int index = 0;
            // Each gun type maps to a slot index, and any other GunTypes value falls to slot 0.
            switch (target.GunType)
            {
                case GunTypes.SniperRifle:
                    index = 0;
                    break;
                case GunTypes.SecondaryGun:
                    index = 1;
                    break;
                case GunTypes.RPG:
                    index = 2;
                    break;
            }
            ReplaceEquipedGunsAt(index, target);
        }
    }

    void ReplaceEquipedGunsAt(int index, GunModel toReplace)
    {
        // The equipped gun of the same type is unequipped first so only one gun per slot is
        // flagged equipped. The gun goes in at its slot index, or at the end while a slot before
        // it is empty.
        int old = equipedGuns.FindIndex(g => g.GunType == toReplace.GunType);
        if (old >= 0)
        {
            equipedGuns[old].IsEquiped = false;
            equipedGuns.RemoveAt(old);
        }
        toReplace.IsEquiped = true;
        // For example, with [SniperRifle, RPG] equipped and a SecondaryGun at index 1, nothing is
        // removed and Min(1, 2) = 1, giving [SniperRifle, SecondaryGun, RPG]. An RPG added to
        // [SniperRifle] goes in at Min(2, 1) = 1.
        equipedGuns.Insert(Mathf.Min(index, equipedGuns.Count), toReplace);
    }

    void UpgradeCurrentShowingGun()
    {
        // CurrentUpgradePrice is read for the dialog and again for the deduction, both before
        // CurrentLevel is incremented.
        UIMessage.ShowConform(string.Format(Localization.Get("UpgradeGunConfrom"), CurrentShowingGun.CurrentUpgradePrice, Localization.Get(CurrentShowingGun.ID)), (result) =>
        {
            if (result == UIMessage.ConformEnum.OK)
            {
                if (GameController.PlusOrMinusPlayerCash(-CurrentShowingGun.CurrentUpgradePrice))
                {
                    CurrentShowingGun.CurrentLevel++;
                    RefreshGunInfoUI();
                    // After each upgrade of a gun that is owned but not equipped, the player is
                    // offered to equip it.
                    if (!CurrentShowingGun.IsEquiped)
                    {
                        EquipedNowAfterPurchase();
                    }
                }
                else
                {
                    UIMessage.ShowNotEnoughCoins((con) =>
                    {
                        if (con == UIMessage.ConformEnum.OK)
                        {
                            _machine.changeState<IAPUIState>(false);
                        }
                    });
                }
            }
        });
    }

    void HideGunInfoUI()
    {
        UpgradeButton.SetActive(false);
        ViewPortCamera.SetActive(false);
        DamageSlider.SetActive(false);
        AmmoSlider.SetActive(false);
        ReloadDurationSlider.SetActive(false);
        ItemDescription.enabled = false;
        // Only the drag button fades out, while the other parts are switched off at once.
        TweenAlpha.Begin(DragViewPortButton, .5f, 0);
    }

    void RefreshGunInfoUI()
    {
        GunModel gun = CurrentShowingGun as GunModel;
        ItemDescription.enabled = false;
        // The upgrade button shows only for owned guns, and it is hidden again below once the gun
        // is at MaxLevel.
        UpgradeButton.SetActive(CurrentShowingGun.IsPurchased);
        // The bars use fixed scales: damage up to 320, ammo up to 120, and reload from 5 down to
        // 0.6. Bars of different guns therefore compare on one scale.
        SetLengthChangeSliderValues(DamageSlider, CurrentShowingGun.CurrentDamage, CurrentShowingGun.NextLevelDamage, CurrentShowingGun.MaxLevelDamage, 320f);

        DamageSlider.SetActive(true);
        if (gun != null)
        {
            SetLengthChangeSliderValues(AmmoSlider, gun.CurrentMaxAmmo, gun.NextLevelMaxAmmo, gun.MaxLevelMaxAmmo, 120);
            SetLengthChangeSliderValues(ReloadDurationSlider, gun.CurrentReloadDuration, gun.NextLevelReloadDuration, gun.MaxLevelReloadDuration, 0.6f, 5);
            AmmoSlider.SetActive(true);
            ReloadDurationSlider.SetActive(true);
            ItemName.text = Localization.Get(CurrentShowingGun.ID);
        }
        else
        {
            ItemName.text = Localization.Get(CurrentShowingGun.ID);
        }
        if (CurrentShowingGun.IsPurchased)
        {
            if (CurrentShowingGun.CurrentLevel < CurrentShowingGun.MaxLevel)
            {
                // N0 adds group separators and drops decimals, e.g. 12500 becomes "12,500" in an
                // English culture.
                upgradeLabel.text = String.Format("{0:N0}", CurrentShowingGun.CurrentUpgradePrice);
            }
            else
            {
                UpgradeButton.SetActive(false);
            }
        }
        ViewPortCamera.SetActive(true);
        DrawWeaponModel(currentShowingGun.ID);
    }

    void SetLengthChangeSliderValues(FPSGunSlider slider, float currentValue, float currentNextValue, float currentMaxValue, float sliderMaxValue, float sliderMinValue = 0)
    {
        // Bar length places this gun's max-level value on the fixed scale, and the fill and
        // sub-fill are the current and next values as fractions of that maximum. For reload on the
        // 5 to 0.6 scale with a max-level value of 2.8, the length is (2.8-5)/(0.6-5) = 0.5, and a
        // current value of 3.9 gives a fill of (3.9-5)/(2.8-5) = 0.5.
        float length = Mathf.Abs((currentMaxValue - sliderMinValue) / (sliderMaxValue - sliderMinValue));
        float sliderValue = Mathf.Abs((currentValue - sliderMinValue) / (currentMaxValue - sliderMinValue));
        slider.SetSliderLength(length);
        slider.SetSliderValue(sliderValue);

        float subvalue = Mathf.Abs((currentNextValue - sliderMinValue) / (currentMaxValue - sliderMinValue));
        slider.SetSubSliderValue(subvalue);

        string labelText;
        // A next value of 0 makes the label show "Max" instead of an arrow to the next value.
        if (currentNextValue == 0)
        {
            labelText = String.Format("{0:N0} [FFD701]Max[-]", currentValue);
        }
        else
        {
            labelText = String.Format("{0:N0} >> [FFD701]{1:N0}[-]", currentValue, currentNextValue);
        }
        slider.SetLabelText(labelText);
    }

    void DrawWeaponModel(string id)
    {
        // Only one preview model exists at a time. The old one is destroyed before the next is
        // loaded and placed under the anchor at unit scale.
        if (currentShowingGunModelTran != null)
        {
            Destroy(currentShowingGunModelTran.gameObject);
        }
        currentShowingGunModelTran = null;
        Resources.UnloadUnusedAssets();
        GameObject prefab = Resources.Load("Items/" + id) as GameObject;
        GameObject go = Instantiate(prefab, ViewPortCameraAnchor.position, ViewPortCameraAnchor.rotation) as GameObject;
        vp_Layer.Set(go, 31);
        currentShowingGunModelTran = go.transform;
        currentShowingGunModelTran.parent = ViewPortCameraAnchor;
        currentShowingGunModelTran.localScale = Vector3.one;
    }

    void DragViewPort(GameObject o, Vector2 delta)
    {
        // A horizontal drag spins the model about its local y axis, scaled by frame time. A
        // delta.x of 10 at 0.02 seconds per frame changes y by -6 degrees.
        Vector3 localRotation = currentShowingGunModelTran.localEulerAngles;
        localRotation.y -= delta.x * Time.deltaTime * 30f;
        currentShowingGunModelTran.localEulerAngles = localRotation;
    }

    void SetCurrentUsingGuns()
    {
        // GunsUsing slots 0 to 2 are filled in equipedGuns order with GunModelGaming wrappers.
        // With fewer guns, the later slots keep their previous values.
        int maxCount = equipedGuns.Count;
        maxCount = Mathf.Min(maxCount, 3);
        for (int i = 0; i < maxCount; i++)
        {
            GameController.GunsUsing[i] = new GunModelGaming(equipedGuns[i]);
        }
    }

    void SetCurrentUsingTullet()
    {
        // The tullet taken into the match is always the first one in the list.
        if (tullets != null && tullets.Count > 0)
        {
            GameController.TulletUsing = new TulletModelGaming(tullets[0]);
        }
    }

    public void StartTheGame()
    {
        // The loadout is copied into GameController before the state switches and the game starts.
        if (isActived)
        {
            SetCurrentUsingGuns();
            SetCurrentUsingTullet();
            _machine.changeState<EmptyUIState>(true);
            if (toturial != null)
            {
                toturial.Reset = true;
            }
            GameController.StartTheGame();
        }
    }

    void OnDestroy()
    {
        itemPrefab = null;
        itemsCache.Clear();
        // Without these removals, the static events would keep calling into this destroyed state.
        SaleAddition.RefreshGuns -= SaleAddition_RefreshGuns;
        SaleAddition.RefreshItems -= SaleAddition_RefreshItems;
    }

    public void OnBackButtonClicked()
    {
        _machine.changeState<MapUIState>(true);
    }

}
