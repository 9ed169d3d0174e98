/*
 * Runs a shop and loadout screen for guns, items and tullets. On Awake every model loads its saved
 * purchase, equip and level state, guns are sorted by price, items are registered by ID in
 * GameController.GamingItems, and equipped guns are collected into slot order. Category toggles
 * refill a grow-only pool of list entries, fade the scroll view out and, when the fade ends,
 * refresh and lay out the entries before fading back in. Choosing an entry goes through ShowInfo
 * to either the stat sliders or an item description, plus a rotatable 3D preview. Purchases,
 * upgrades and equips each open a confirm dialog, take cash or diamonds through GameController,
 * and persist through the model setters; StartTheGame copies the loadout into GameController.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GunsUIController : MonoBehaviour {
	
	public List<GunModel> guns;
	public List<ItemModel> items;
	public List<TulletModel> tullets;
	
	/// <summary>
	/// Pool of list entries that only grows: entries past the current category's count are flagged
	/// inactive instead of destroyed, and currentItemsCacheCount tracks its Count.
	/// </summary>
	private List<GunUIItem> ItemsCache = new List<GunUIItem>();
	/// <summary>
	/// Equipped guns in slot order, holding at most one gun per GunType once changes go through
	/// ReplaceEquipedGunsAt; the first three feed the slot sprites and the game loadout.
	/// </summary>
	private List<GunModel> EquipedGuns = new List<GunModel>();
	
	public UIGrid gunsGrid;
	Transform gridTransfrom;
	GameObject ItemPrefab;
	
	public GameObject UpgradeButton;
	UIButton UpgradeUIButton;
	UILabel UpgradeLabel;
	
	private int currentItemsCacheCount = 0;
	
	private TulletModel currentShowingGun;
	
	public GameObject ViewPortCamera;
	private Transform viewPortCameraAnchor;
	/// <summary>
	/// Resolved lazily to the first child of ViewPortCamera, so that camera must have at least one
	/// child before a preview is drawn.
	/// </summary>
	Transform ViewPortCameraAnchor{
		get{
			if(viewPortCameraAnchor == null) viewPortCameraAnchor = ViewPortCamera.transform.GetChild(0);
			return viewPortCameraAnchor;
		}
	}
	
	
	public GameObject DragViewPortButton;
	Transform currentShowingGunModelTran;
	
	public UISprite[] EquipedGunsUISprite;
	
	public FPSGunSlider DamageSlider;
	public FPSGunSlider AmmoSlider;
	public FPSGunSlider ReloadDurationSlider;
	
	
	/// <summary>
	/// Assigning this also updates the panel: a model redraws sliders and preview, and null hides
	/// them, which is how each category switch clears the panel.
	/// </summary>
	TulletModel CurrentShowingGun{
		get{
			return currentShowingGun;
		}
		set{
			currentShowingGun = value;
			if(currentShowingGun != null){
				RefreshGunInfoUI();
			}else{
				HideGunInfoUI();
			}
		}
	}

	private UIController controller;

	public UILabel ItemDescription;
	UIScrollView scrollView;

	/// <summary>
	/// Init runs before CaculateEquipedGuns because it loads IsEquiped from storage. If an item ID
	/// is already in the shared dictionary, the entry added first is kept and later ones are
	/// skipped.
	/// </summary>
	void Awake(){
		controller = transform.root.GetComponent<UIController>();
		
		gridTransfrom = gunsGrid.transform;
		scrollView = NGUITools.FindInParents<UIScrollView>(gridTransfrom);
		
		foreach(GunModel gun in guns){
			gun.Init();
		}
		
		// Sorts by descending price, for example 500, 1200, 800 becomes 1200, 800, 500;
		// SetShowingGuns walks the list backwards, so the grid shows cheapest first.
		guns.Sort(delegate(GunModel x, GunModel y) {
			return y.Price.CompareTo(x.Price);
	    }); 
		
		if(GameController.GamingItems == null){
			GameController.GamingItems = new Dictionary<string, ItemModel>();
		}
		
		foreach(ItemModel item in items){
			item.Init();
			if(!GameController.GamingItems.ContainsKey(item.ID)){
				GameController.GamingItems.Add(item.ID,item);
			}
		}
		
		foreach(TulletModel tullet in tullets){
			tullet.Init();
		}
		
		
		UpgradeLabel = UpgradeButton.GetComponentInChildren<UILabel>();
		UpgradeUIButton = UpgradeButton.GetComponentInChildren<UIButton>();
		// EventDelegate.Set replaces any onClick handlers already on the button instead of adding
		// to them.
		EventDelegate.Set(UpgradeUIButton.onClick , UpgradeCurrentShowingGun);
		
		
		UIEventListener.Get(DragViewPortButton).onDrag = DragViewPort;
		
		// CreateOneNewGunItem clones this prefab, so it must load before any category is shown.
		ItemPrefab = Resources.Load("UI/Gun/GunUIItem") as GameObject;
		
		HideGunInfoUI();
		
		CaculateEquipedGuns();
	}

	/// <summary>
	/// Appends to EquipedGuns without clearing it first, then orders the result by the numeric
	/// value of GunType.
	/// </summary>
	void CaculateEquipedGuns(){
		foreach(GunModel gun in guns){
			if(gun.IsEquiped){
				EquipedGuns.Add(gun);
			}
		}
		EquipedGuns.Sort(delegate(GunModel x, GunModel y) {
			return x.GunType.CompareTo(y.GunType);
		});
		RefreshEquipedGunsSprite();
	}
	
	/// <summary>
	/// At most three sprites are set, and each gets the gun's ID as its sprite name; sprites past
	/// EquipedGuns.Count keep the name they already had.
	/// </summary>
	void RefreshEquipedGunsSprite(){
		int count = EquipedGuns.Count;
		count = Mathf.Min(count,3);
		for (int i = 0; i < count; i++) {
			EquipedGunsUISprite[i].spriteName = EquipedGuns[i].ID;
		}
	}
	
	/// <summary>
	/// The toggle's GameObject name must match a GunTypes member exactly, or Enum.Parse throws.
	/// Toggles report both on and off changes, so only the toggle being switched on acts.
	/// </summary>
	public void SwitchGunTypesToggleChange(){
		if(UIToggle.current.value){
			GunTypes type = (GunTypes)Enum.Parse(typeof(GunTypes),UIToggle.current.name);
			SetShowingGuns(type);
			PlaySwitchTween();
		}
	}
	
	public void SwitchToShowItemToggleChange(){
		if(UIToggle.current.value){
			SetShowingItems();
			PlaySwitchTween();
		}
	}
	
	public void SwitchToShowTulletToggleChange(){
		if(UIToggle.current.value){
			SetShowingTullets();
			PlaySwitchTween();
		}
	}

	/// <summary>
	/// Fills the pool from index 0 in list order and deactivates the leftover entries; the entries'
	/// RefreshUI waits until the fade-out ends in OnItemsCacheHided.
	/// </summary>
	void SetShowingItems (){
		CurrentShowingGun = null;
		
		int index = 0;
		items.ForEach(delegate(ItemModel item) {
			GunUIItem uiItem = GenerateGunUIItemAt(index);
			uiItem.Item = item;
			uiItem.ShouldActive = true;
			index ++;
	    });
		FlagUnUsedCachedItems(index);
	}
	
	void SetShowingTullets (){
		CurrentShowingGun = null;
		
		int index = 0;
		tullets.ForEach(delegate(TulletModel item) {
			GunUIItem uiItem = GenerateGunUIItemAt(index);
			uiItem.Item = item;
			uiItem.ShouldActive = true;
			index ++;
	    });
		FlagUnUsedCachedItems(index);
	}
	
	/// <summary>
	/// Walks the price-descending list backwards and keeps only guns of gunType. With
	/// refreshImmediately set, entries are redrawn and the grid repositioned right away, with no
	/// fade.
	/// </summary>
	void SetShowingGuns(GunTypes gunType, bool refreshImmediately = false){
		CurrentShowingGun = null;
		
		int index = 0;
		for (int i = guns.Count - 1; i >= 0; i--) {
			if(guns[i].GunType == gunType){
				GunUIItem uiItem = GenerateGunUIItemAt(index);
				uiItem.Item = guns[i];
				uiItem.ShouldActive = true;
				if(refreshImmediately) uiItem.RefreshUI();
				index ++;
			}
			
		}
		FlagUnUsedCachedItems(index);
		if(refreshImmediately){
			gunsGrid.Reposition();
		}
	}

	/// <summary>
	/// Callers ask for indexes in order 0, 1, 2…, so at most one entry is ever missing; for
	/// example, with 4 cached entries, index 4 creates the fifth.
	/// </summary>
	private GunUIItem GenerateGunUIItemAt(int index){
		if(currentItemsCacheCount <= index){
			CreateOneNewGunItem();
		}
		return ItemsCache[index];
	}
	
	void CreateOneNewGunItem(){
		// The new entry is reparented under the grid and reset to unit scale, so its spawn
		// position and scale don't stay.
		GameObject GunItemGO = Instantiate(ItemPrefab, new Vector3(100,100,gridTransfrom.position.z), gridTransfrom.rotation) as GameObject;
		GunItemGO.transform.parent = gridTransfrom;
		GunItemGO.transform.localScale = Vector3.one;
		GunItemGO.SetActive(true);
		
		// Names are the creation index padded to three digits, for example 7 becomes "007", so
		// name order matches creation order up to 999 entries.
		GunItemGO.name = string.Format("{0:000}",currentItemsCacheCount);
		
		GunUIItem gun = GunItemGO.GetComponent<GunUIItem>();
		ItemsCache.Add(gun);
		
		currentItemsCacheCount ++;
	}
	
	/// <summary>
	/// For example, with 6 cached entries and 4 shown, entries 4 and 5 get ShouldActive false.
	/// </summary>
	void FlagUnUsedCachedItems(int startIndex){
		if(currentItemsCacheCount > startIndex){
			for (;startIndex < currentItemsCacheCount; startIndex++) {
				ItemsCache[startIndex].ShouldActive = false;
			}
		}
	}
	
	void PlaySwitchTween(){
		// Fades the scroll view to alpha 0 over 0.3 s; the true argument makes the finish callback
		// one-shot, so repeated switches don't pile up handlers.
		UITweener alpaTweener = TweenAlpha.Begin(scrollView.gameObject, 0.3f, 0);
		EventDelegate.Add(alpaTweener.onFinished , OnItemsCacheHided , true);
	}
	
	/// <summary>
	/// Runs while the list is invisible: it resets the scroll, redraws every pooled entry (inactive
	/// ones too), lays out the grid, selects the first entry if nothing is shown, then fades back
	/// in.
	/// </summary>
	void OnItemsCacheHided(){
		scrollView.ResetPosition();
		ItemsCache.ForEach(delegate(GunUIItem item) {
		   item.RefreshUI();
		});
		gunsGrid.Reposition();
		if(CurrentShowingGun == null) ItemsCache[0].SetSelected();
		TweenAlpha.Begin(scrollView.gameObject, 0.3f, 1);
	}

	/// <summary>
	/// TulletModel, GunModel included, is checked first and goes through the CurrentShowingGun
	/// setter; ItemModel gets the description view, and any other type is ignored.
	/// </summary>
	public void ShowInfo (BaseItemModel baseItem){
		TulletModel tModel = baseItem as TulletModel;
		if(tModel != null){
			CurrentShowingGun = tModel;
		}else {
			ItemModel item = baseItem as ItemModel;
			if(item != null){
				ShowItemInfo(item);
			}
		}
	}
	
	public void ShowItemInfo (ItemModel item){
		UpgradeButton.SetActive(false);
		DamageSlider.SetActive(false);
		AmmoSlider.SetActive(false);
		ReloadDurationSlider.SetActive(false);
		
		ViewPortCamera.SetActive(true);
		DrawWeaponModel(item.ID);
		
		ItemDescription.enabled = true;
		ItemDescription.text = Localization.Get(item.Description);
	}

	/// <summary>
	/// The confirm text gets the price and the localized ID. PlusOrMinusPlayerCash reports whether
	/// the debit worked: a gun becomes purchased, any other model is cast to ItemModel and gains
	/// one stock. RefreshGunInfoUI redraws CurrentShowingGun, not baseItem. On failure, confirming
	/// the second dialog opens the in-app purchase screen when a UIController was found.
	/// </summary>
	public void PurchaseWithCoins(BaseItemModel baseItem, AbstractUIItem uiItem){
		UIMessage.ShowConform(string.Format(Localization.Get("PurchaseGunWithCoinsConfrom"), baseItem.Price, Localization.Get(baseItem.ID)), delegate(UIMessage.ConformEnum result) {
			if(result == UIMessage.ConformEnum.OK){
				bool succed = GameController.PlusOrMinusPlayerCash(-baseItem.Price);
				if(succed){
					GunModel gun = baseItem as GunModel;
					if(gun != null){gun.IsPurchased = true;}else{
						ItemModel item = baseItem as ItemModel;
						item.ItemsStock++;
					}
					uiItem.RefreshUI();
					if(gun != null) {
						RefreshGunInfoUI();
						EquipedNowAfterPurchase();
					}
				}else{
					UIMessage.ShowNotEnoughCoins(delegate(UIMessage.ConformEnum con) {
						if(con == UIMessage.ConformEnum.OK){
							if(controller != null){
								controller.ShowIAPs(true);
							}
						}
					});
				}
			}
		});
	}
	
	public void PurchaseWithDiamonds(GunModel gun, GunUIItem uiItem){
		// The diamond price comes from the gun's cash price through
		// GameController.ConverCashToDiamond; after that the flow matches the coin purchase.
		int diamonds = GameController.ConverCashToDiamond(gun.Price);
		UIMessage.ShowConform(string.Format(Localization.Get("PurchaseGunWithDiamonsConfrom"), diamonds, Localization.Get(gun.ID)), delegate(UIMessage.ConformEnum result) {
			if(result == UIMessage.ConformEnum.OK){
				bool succed = GameController.PlusOrMinusPlayerDiamond(-diamonds);
				if(succed){
					gun.IsPurchased = true;
					uiItem.RefreshUI();
					RefreshGunInfoUI();
					EquipedNowAfterPurchase();
				}else{
					UIMessage.ShowNotEnoughDiamons(delegate(UIMessage.ConformEnum con) {
						if(con == UIMessage.ConformEnum.OK){
							if(controller != null){
								controller.ShowIAPs(true);
							}
						}
					});
				}
			}
		});
	}

	void EquipedNowAfterPurchase(){
		// string.Format gets no arguments here, so the localized text is shown as it is.
		UIMessage.ShowConform(string.Format(Localization.Get("EquipedNowAfterPurchase")), delegate(UIMessage.ConformEnum result) {
			if(result == UIMessage.ConformEnum.OK){
				EquipCurrentShowingGun();
			}
		});
	}
		
	/// <summary>
	/// Equips whatever is shown now, so after a purchase the bought gun must still be the shown
	/// one; Equip ignores non-gun models.
	/// </summary>
	public void EquipCurrentShowingGun(){
		Equip(CurrentShowingGun);
		
		RefreshEquipedGunsSprite();
		RefreshGunInfoUI();
		
		ItemsCache.ForEach(delegate(GunUIItem item) {
			item.RefreshUI();
		});
	}

	/// <summary>
	/// SniperRifle, SecondaryGun and RPG map to slots 0, 1 and 2; any other GunType stays at slot
	/// 0.
	/// </summary>
	public void Equip(TulletModel tModel){
		GunModel gun = tModel as GunModel;
		if(gun != null){
			int index = 0;
			switch (gun.GunType) {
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
			
			ReplaceEquipedGunsAt(index, gun);
		}
	}
	
	void ReplaceEquipedGunsAt(int index, GunModel toReplace){
		// The equipped gun of the same type is unequipped first, so no two guns in one slot stay
		// flagged. The gun goes in at its slot index, or at the end while a slot before it is empty.
		int old = EquipedGuns.FindIndex(delegate(GunModel g) { return g.GunType == toReplace.GunType; });
		if(old >= 0){
			EquipedGuns[old].IsEquiped = false;
			EquipedGuns.RemoveAt(old);
		} 
		toReplace.IsEquiped = true;
		// For example, with [Sniper, RPG], equipping a SecondaryGun inserts at Min(1, 2) = 1,
		// giving [Sniper, Secondary, RPG]; with only [RPG] it goes in at Min(1, 1) = 1, giving
		// [RPG, Secondary].
		EquipedGuns.Insert(Mathf.Min(index, EquipedGuns.Count), toReplace);
	}
	
	
	/// <summary>
	/// The upgrade price is read again when the dialog is confirmed. Raising CurrentLevel persists
	/// the level and clears the cached stats, so RefreshGunInfoUI shows the new values; an
	/// unequipped model then gets the equip offer.
	/// </summary>
	void UpgradeCurrentShowingGun(){
		UIMessage.ShowConform(string.Format(Localization.Get("UpgradeGunConfrom"), CurrentShowingGun.CurrentUpgradePrice, Localization.Get(CurrentShowingGun.ID)), delegate(UIMessage.ConformEnum result) {
			if(result == UIMessage.ConformEnum.OK){
				bool succed = GameController.PlusOrMinusPlayerCash(-CurrentShowingGun.CurrentUpgradePrice);
				
				if(succed){
					CurrentShowingGun.CurrentLevel ++;
					RefreshGunInfoUI();
					if(!CurrentShowingGun.IsEquiped) EquipedNowAfterPurchase();
				}else{
					UIMessage.ShowNotEnoughCoins(delegate(UIMessage.ConformEnum con) {
						if(con == UIMessage.ConformEnum.OK){
							if(controller != null){
								controller.ShowIAPs(true);
							}
						}
					});
				}
			}
		});
	}


	/// <summary>
	/// Only hides the preview camera; the preview model stays alive until the next DrawWeaponModel
	/// call replaces it.
	/// </summary>
	void HideGunInfoUI(){
		UpgradeButton.SetActive(false);
		ViewPortCamera.SetActive(false);
		
		DamageSlider.SetActive(false);
		AmmoSlider.SetActive(false);
		ReloadDurationSlider.SetActive(false);
		
		ItemDescription.enabled = false;
	}
	
	/// <summary>
	/// Upgrade shows only for a purchased model below MaxLevel, with its price using thousands
	/// separators. Damage uses a scale of 0–320; ammo (0–120) and reload (0.6–5) are shown for guns
	/// only.
	/// </summary>
	void RefreshGunInfoUI(){
		GunModel gun = CurrentShowingGun as GunModel;
		
		ItemDescription.enabled = false;
		
		UpgradeButton.SetActive(CurrentShowingGun.IsPurchased);
		
		
		
		SetLengthChangeSliderValues(DamageSlider, CurrentShowingGun.CurrentDamage, CurrentShowingGun.NextLevelDamage, CurrentShowingGun.MaxLevelDamage, 320);
		DamageSlider.SetActive(true);

		
		if(gun != null){
			SetLengthChangeSliderValues(AmmoSlider, gun.CurrentMaxAmmo, gun.NextLevelMaxAmmo, gun.MaxLevelMaxAmmo, 120);
			SetLengthChangeSliderValues(ReloadDurationSlider, gun.CurrentReloadDuration, gun.NextLevelReloadDuration, gun.MaxLevelReloadDuration, 0.6f, 5);
			
			
			AmmoSlider.SetActive(true);
			ReloadDurationSlider.SetActive(true);
		}
		
		
		if(CurrentShowingGun.IsPurchased){
			if(CurrentShowingGun.CurrentLevel  < CurrentShowingGun.MaxLevel){
				UpgradeLabel.text = string.Format("{0:N0}", CurrentShowingGun.CurrentUpgradePrice);
			}else{
				UpgradeButton.SetActive(false);
			}
		}
		
		
		ViewPortCamera.SetActive(true);
		DrawWeaponModel(currentShowingGun.ID);
	}
	
	/// <summary>
	/// Length is the max-level value's share of the slider range; the main and sub values are
	/// shares of the max-level value. For example, current 80, next 90, max 160 on a 320 scale
	/// gives length 0.5, value 0.5, sub 0.5625 and the label "80 &gt;&gt; 90". A next value of 0,
	/// which the models return at max level, gives "80 Max". Abs keeps the ratios non-negative.
	/// </summary>
	void SetLengthChangeSliderValues(FPSGunSlider slider, float currentValue, float currentNextValue, float currentMaxValue, float sliderMaxValue, float sliderMinValue=0){
		float lengthProgress = Mathf.Abs((currentMaxValue - sliderMinValue) / (sliderMaxValue - sliderMinValue));
		float valueProgress = Mathf.Abs((currentValue - sliderMinValue) / (currentMaxValue - sliderMinValue));
		
		slider.SetSliderLength(lengthProgress);
		slider.SetSliderValue(valueProgress);
		float valueNextProgress = Mathf.Abs((currentNextValue - sliderMinValue) / (currentMaxValue - sliderMinValue));
		slider.SetSubSliderValue(valueNextProgress);

		string labelString;
		if(currentNextValue == 0){
			labelString = string.Format("{0:N0} Max", currentValue);
		}else{
			labelString = string.Format("{0:N0} >> {1:N0}", currentValue, currentNextValue);
		}
		slider.SetLabelText(labelString);
	}
	
	/// <summary>
	/// The previous preview is destroyed first, so only one model hangs under the anchor. The
	/// prefab path is "Items/" followed by the ID, so every shown ID needs a matching prefab under
	/// Resources.
	/// </summary>
	void DrawWeaponModel(string id)
	{
		if(currentShowingGunModelTran != null) Destroy(currentShowingGunModelTran.gameObject);
		currentShowingGunModelTran = null;
		
		Resources.UnloadUnusedAssets();
		GameObject modelPrefab = Resources.Load("Items/" + id) as GameObject;//加载预设
		
		GameObject go = Instantiate(modelPrefab, ViewPortCameraAnchor.position,ViewPortCameraAnchor.rotation)as GameObject;
		
		currentShowingGunModelTran = go.transform;
		currentShowingGunModelTran.parent = ViewPortCameraAnchor;
		currentShowingGunModelTran.localScale = Vector3.one;
	}
	
	void DragViewPort(GameObject o, Vector2 delta){
		// Spins around local Y in proportion to horizontal drag and frame time; for example,
		// delta.x 10 at 0.02 s per frame turns 6 degrees.
		Vector3 rotEuler = currentShowingGunModelTran.localEulerAngles;
		rotEuler.y += delta.x * Time.deltaTime * 30;
		currentShowingGunModelTran.localEulerAngles = rotEuler;
	}

	/// <summary>
	/// Writes up to three guns into GameController.GunsUsing by slot index as new GunModelGaming
	/// objects, so GunsUsing must have at least three slots.
	/// </summary>
	void SetCurrentUsingGuns(){
		int count = EquipedGuns.Count;
		count = Mathf.Min(count,3);
		for (int i = 0; i < count; i++) {
			GameController.GunsUsing[i] = new GunModelGaming(EquipedGuns[i]);
		}
	}
	/// <summary>
	/// Only the first tullet in the list goes into the game, and only when the list is non-empty.
	/// </summary>
	void SetCurrentUsingTullet(){
		if(tullets != null && tullets.Count > 0){
			GameController.TulletUsing = new TulletModelGaming(tullets[0]);
		}
	}

	public void StartTheGame(){
		SetCurrentUsingGuns();
		SetCurrentUsingTullet();
		GameController.StartTheGame();
	}

	void OnDestroy(){
		ItemPrefab = null;
		ItemsCache.Clear();
	}
}

/// <summary>
/// Base data shared by guns, tullets and items. ID and Name trim on both get and set, so a null
/// backing string makes either accessor throw.
/// </summary>
public class BaseItemModel{
	public string iD;
	public string name;
	public int price;
	
	public string ID{
		get{ return iD.Trim(); }
		set{ iD = value.Trim(); }
	}
	
	public string Name{
		get{ return name.Trim(); }
		set { name = value.Trim(); }
	}
	
	public int Price{
		get{ return price; }
		set { price = value; }
	}
	
	public virtual void Init(){}
}

/// <summary>
/// List entry for a consumable item: it keeps the ItemModel cast of Item and adds a stock label.
/// The purchase button checks the toggle before buying, which runs OnToggleItemsValueChange and
/// shows the item's info.
/// </summary>
public class ItemUIItem: AbstractUIItem{
	public UILabel StockLabel;
	ItemModel item;
	
	public override BaseItemModel Item {
		get {
			return base.Item;
		}
		set {
			base.Item = value;
			item = Item as ItemModel;
		}
	}

	public override void RefreshUI ()
	{
		base.RefreshUI ();
		StockLabel.text = string.Format(Localization.Get("Stock:{0}"),item.ItemsStock);
	}
	
	public override void OnToggleItemsValueChange (){
		if(CheckedToggle.value){
			controller.ShowItemInfo(item);
		}
	}
	
	public override void OnPurchaseWithCoinsButtonClicked (GameObject o){
		CheckedToggle.value = true;
		controller.PurchaseWithCoins(item, this);
	}
}

/// <summary>
/// Upgradable model whose purchase, equip and level state is saved under the "Guns" section with
/// keys built from ID. Derived stats are cached with 0 meaning "not computed yet", so a stat that
/// works out to 0 is recomputed on every read.
/// </summary>
[System.Serializable]
public class TulletModel: BaseItemModel{
	public bool isPurchased;
	public bool isEquiped;
	
	public float damage; //攻击力
	
	public float frequencyPerMin;  // 枪的攻击频率
	public float range; //射程
	public int maxLevel;
	public float upgradeParameter;
	
	int currentLevel = 0;
	protected float currentDamage = 0;
	protected float maxLevelDamage = 0;
	
	protected int currentUpgradePrice = 0;
	
	public int MaxLevel{
		get{ return maxLevel; }
		set{ maxLevel = value; }
	}
	
	public float Damage{
		get{ return damage; }
		set{ damage = value; }
	}
	
	public virtual float FrequencyPerMin{
		get{ return CaculateGunProperties.CaculateTulletFrequencyPerMin(CurrentLevel, frequencyPerMin); }
		set { frequencyPerMin = value; }
	}
	
	public float Range{
		get{ return range; }
		set { range = value; }
	}
	
	public float UpgradeParameter{
		get { return upgradeParameter; }
		set { upgradeParameter = value; }
	}
	
	public bool IsPurchased{
		get{ return isPurchased;}
		set{
			// Only a change from false to true is accepted; once purchased, setting false is
			// ignored and nothing is written.
			if(isPurchased != true && isPurchased != value){
				isPurchased = value;
				xDataPrefs.Set("Guns", ID + "IsPurchased", isPurchased);
				xDataPrefs.SaveAll();
			}
		}
	}

	public bool IsEquiped{
		get{ return isEquiped;}
		set{ 
			if(isEquiped != value){
				isEquiped = value;
				xDataPrefs.Set("Guns", ID + "IsEquiped", isEquiped);
				xDataPrefs.SaveAll();
			}
		}
	}

	/// <summary>
	/// A level change persists, clears the per-level caches, saves, and reports an achievement when
	/// the new level equals MaxLevel.
	/// </summary>
	public virtual int CurrentLevel{
		get{ return currentLevel; }
		set{
			if(currentLevel != value){
				currentLevel = value;
				xDataPrefs.Set("Guns",ID + "GunLevel",currentLevel);
				ResetCachedProperties();
				xDataPrefs.SaveAll();
				
				
				if(currentLevel == MaxLevel){
					AchievementManager.ReportToValue(AchievementType.GunXReachesTheTopLevel, currentLevel, ID);
				}
			}
		}
	}
	
	public virtual float CurrentDamage{
		get{ 
			if(currentDamage == 0) currentDamage = CaculateGunProperties.CaculateTulletDamage(CurrentLevel, Damage);
			return currentDamage; 
		}
	}
	
	public virtual float NextLevelDamage{
		get{
			if(CurrentLevel < MaxLevel) return CaculateGunProperties.CaculateTulletDamage(CurrentLevel + 1, Damage);
			return 0;
		}
	}
	
	public virtual float MaxLevelDamage{
		get{ 
			if(maxLevelDamage == 0) maxLevelDamage = CaculateGunProperties.CaculateTulletDamage(MaxLevel, Damage);
			return maxLevelDamage; 
		}
	} 
	
	/// <summary>
	/// At MaxLevel nothing is computed and 0 is returned; RefreshGunInfoUI hides the upgrade button
	/// in that case.
	/// </summary>
	public virtual int CurrentUpgradePrice{
		get{
			if(currentUpgradePrice == 0 && CurrentLevel < MaxLevel){
				currentUpgradePrice = CaculateGunProperties.CaculateUpgradeProce(CurrentLevel, UpgradeParameter);
			}
			return currentUpgradePrice;
		}
	}
	/// <summary>
	/// Saved values are read with the current fields as defaults and written through the setters,
	/// so a loaded level equal to MaxLevel reports the achievement again.
	/// </summary>
	public override void Init(){
		IsPurchased =  xDataPrefs.Get<bool>("Guns",ID + "IsPurchased",IsPurchased);
		IsEquiped = xDataPrefs.Get<bool>("Guns",ID + "IsEquiped",IsEquiped);
		CurrentLevel = xDataPrefs.Get<int>("Guns",ID + "GunLevel",CurrentLevel);
		currentDamage = 0;
	}
	/// <summary>
	/// The max-level caches are not cleared, since they depend only on MaxLevel and the base stats.
	/// </summary>
	public virtual void ResetCachedProperties(){
		currentDamage = 0;
		currentUpgradePrice = 0;
	}
}

/// <summary>
/// Gun model that adds magazine, reload, splash and slot type. Damage, reload and ammo use the
/// gun-specific formulas keyed by GunType, with the same 0-means-uncomputed caching as the base
/// class.
/// </summary>
[System.Serializable]
public class GunModel: TulletModel{
	public int maxAmmo; //弹匣
	public float reloadDuration;  //装弹时间
	public float aOE; //溅射范围
	public GunTypes gunType; //枪械类型
	public string scope1; //镜头1
	public string scope2; //镜头2
	
	public int unlokcLevel; //解锁等级
	
	
	float currentReloadDuration = 0; //当前升级装弹速度
	int currentMaxAmmo = 0; //当前升级弹匣大小
	
	
	float maxLevelReloadDuration = 0; // 满级时的装弹速度
	float maxLevelMaxAmmo = 0; // 满级时的弹匣大小
	public GunModel(){}
	
	/// <summary>
	/// Assigns through the public properties, so ID and Name are trimmed and FrequencyPerMin goes
	/// through the base setter.
	/// </summary>
	public GunModel(string iD, string name, int maxAmmo, int maxLevel, float damage, float frequencyPerMin, float range, float reloadDuration, float aOE, int price, float upgradeParameter, GunTypes gunType, string scope1, string scope2, int unlokcLevel){
		ID = iD;
		Name = name;
		MaxAmmo = maxAmmo;
		MaxLevel = maxLevel;
		Damage = damage;
		FrequencyPerMin = frequencyPerMin;
		Range = range;
		ReloadDuration = reloadDuration;
		AOE = aOE;
		Price = price;
		UpgradeParameter = upgradeParameter;
		GunType = gunType;
		Scope1 = scope1;
		Scope2 = scope2;
		UnlokcLevel = unlokcLevel;
	}
	
	/// <summary>
	/// Returns the raw field, leaving out the per-level scaling that the base getter applies.
	/// </summary>
	public override float FrequencyPerMin {
		get {
			return frequencyPerMin;
		}
		set {
			base.FrequencyPerMin = value;
		}
	}
	
	public int MaxAmmo{
		get{ return maxAmmo; }
		set{ maxAmmo = value; }
	}
	
	public float ReloadDuration{
		get{ return reloadDuration; }
		set{ reloadDuration = value; }
	}
	
	public float AOE{
		get{ return aOE; }
		set{ aOE = value; }
	}
	
	public GunTypes GunType{
		get{ return gunType; }
		set{ gunType = value; }
	}
	
	public string Scope1{
		get{ return scope1; }
		set{ scope1 = value; }
	}
	public string Scope2{
		get{ return scope2; }
		set{ scope2 = value; }
	}

	public int UnlokcLevel{
		get{ return unlokcLevel; }
		set{ unlokcLevel = value; }
	}
	
	
	public override float CurrentDamage{
		get{ 
			if(currentDamage == 0) currentDamage = CaculateGunProperties.CaculateGunDamage(CurrentLevel, Damage, GunType);
			return currentDamage; 
		}
	}

	public float CurrentReloadDuration{
		get{
			if(currentReloadDuration == 0) currentReloadDuration = CaculateGunProperties.CaculateGunReloadDuration(CurrentLevel, ReloadDuration, GunType);
			return currentReloadDuration;
		}
	}

	public int CurrentMaxAmmo{
		get{ 
			if(currentMaxAmmo == 0) currentMaxAmmo = CaculateGunProperties.CaculateGunMaxAmmo(CurrentLevel, MaxAmmo, GunType);
			return currentMaxAmmo; 
		}
	}
	
	public override float NextLevelDamage{
		get{
			if(CurrentLevel < MaxLevel) return CaculateGunProperties.CaculateGunDamage(CurrentLevel + 1, Damage, GunType);
			return 0;
		}
	}

	/// <summary>
	/// Returns 0 at MaxLevel, which SetLengthChangeSliderValues shows as "Max".
	/// </summary>
	public  float NextLevelReloadDuration{
		get{
			if(CurrentLevel < MaxLevel) return CaculateGunProperties.CaculateGunReloadDuration(CurrentLevel + 1, ReloadDuration, GunType);
			return 0;
		}
	}
	
	public float NextLevelMaxAmmo{
		get{
			if(CurrentLevel < MaxLevel) return CaculateGunProperties.CaculateGunMaxAmmo(CurrentLevel + 1, MaxAmmo, GunType);
			return 0;
		}
	}
	
	public override float MaxLevelDamage{
		get{ 
			if(maxLevelDamage == 0) maxLevelDamage = CaculateGunProperties.CaculateGunDamage(MaxLevel, Damage, GunType);
			return maxLevelDamage; 
		}
	} 
	public  float MaxLevelReloadDuration{
		get{ 
			if(maxLevelReloadDuration == 0) maxLevelReloadDuration = CaculateGunProperties.CaculateGunReloadDuration(MaxLevel, ReloadDuration, GunType);
			return maxLevelReloadDuration;
		}
	} 
	
	public  float MaxLevelMaxAmmo{
		get{ 
			if(maxLevelMaxAmmo == 0) maxLevelMaxAmmo = CaculateGunProperties.CaculateGunMaxAmmo(MaxLevel, MaxAmmo, GunType);
			return maxLevelMaxAmmo; 
		}
	}
	
	public override void Init(){
		base.Init();
	}

	/// <summary>
	/// Also clears the reload and ammo caches, so a level change recomputes them.
	/// </summary>
	public override void ResetCachedProperties(){
		base.ResetCachedProperties();
		currentReloadDuration = 0;
		currentMaxAmmo = 0;
	}
}
