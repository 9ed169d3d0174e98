/*
 * Shop row for guns, tullets and consumable items. On refresh it shows or hides the whole row by
 * ShouldActive, then picks which buttons to show from the model's runtime type. Purchased guns
 * show an Equip button. Unpurchased guns show coin and diamond buy buttons plus a level lock, and
 * items show a stock count. A coin purchase of a gun above the player's level becomes a confirmed
 * diamond purchase, and each click checks the row's toggle before handing the model to the
 * controller.
 */
using UnityEngine;

public class GunUIItem : AbstractUIItem
{
    public UILabel DiamondPrice;
    public GameObject PurchaseWithDiamonsButton;

    public UIButton Equip;
    private UILabel EquipLabel;

    public UILabel StockLabel;

    public GameObject LevelLock;
    public UILabel LevelLoclLabel;

    public bool ShouldActive = true; //指示该不该使界面可以显示我这个道具，那为什么会有这个变量呢:），道具在显示的时候自动回调用RefreshUI方法，在这个方法刷新界面，很明显，不能按照正常的刷新界面的情况来判断要不要隐藏这个道具

    protected override void Awake()
    {
        // base.Awake must run first, because it caches m_GameObject, which RefreshUI toggles, and
        // it wires the coin button.
        base.Awake();
        UIEventListener.Get(PurchaseWithDiamonsButton).onClick = OnPurchaseWithDiamondButtonClicked;

        EventDelegate.Set(Equip.onClick, OnEquipButtonClicked);

        // Takes the first label under the button, inactive ones included, so its text can switch
        // between equip and equipped.
        EquipLabel = Equip.GetComponentsInChildren<UILabel>(true)[0];
    }

    public override void RefreshUI()
    {
        m_GameObject.SetActive(ShouldActive);
        if (ShouldActive)
        {
            Icon.spriteName = Item.ID;
            Icon.MakePixelPerfect();

            CoinsPrice.text = string.Format("{0:N0}", Item.Price);
            ShowPurchaseButtons();
            TulletModel tulletModel = Item as TulletModel;

            // Each refresh starts from the enabled Equip state; only an equipped tullet changes it
            // below.
            EquipLabel.text = Localization.Get("lb-equip");
            Equip.isEnabled = true;

            if (tulletModel != null)
            {
                DiamondPrice.text = string.Format("{0:N0}", GameController.ConverCashToDiamond(tulletModel.Price));

                CheckedToggle.value = tulletModel.IsEquiped;

                // An equipped tullet is drawn checked and its button locked; SetSelected then
                // finds the toggle checked and asks the controller to show its info.
                if (tulletModel.IsEquiped)
                {
                    EquipLabel.text = Localization.Get("lb-equiped");
                    Equip.isEnabled = false;
                    SetSelected();
                }

                StockLabel.enabled = false;
            }
            else
            {
                ItemModel itemModel = Item as ItemModel;
                StockLabel.enabled = true;
                // The localized format string takes the stock count as its argument.
                StockLabel.text = string.Format(Localization.Get("lb-stock"), itemModel.ItemsStock);
            }
        }
    }

    void ShowPurchaseButtons()
    {
        GunModel gunModel = Item as GunModel;
        if (gunModel != null)
        {
            PurchaseWithCoinsButton.SetActive(!gunModel.IsPurchased);
            PurchaseWithDiamonsButton.SetActive(!gunModel.IsPurchased);
            Equip.gameObject.SetActive(gunModel.IsPurchased);

            // The lock shows only on guns not yet bought whose unlock level exceeds the player's
            // level.
            if (!gunModel.IsPurchased && gunModel.UnlokcLevel > GameController.PlayerLevel)
            {
                LevelLock.SetActive(true);
                LevelLoclLabel.text = gunModel.UnlokcLevel.ToString();
            }
            else
            {
                LevelLock.SetActive(false);
            }
        }
        else
        { 
            // Rows that are neither guns nor items get no buy button at all.
            PurchaseWithCoinsButton.SetActive(Item as ItemModel != null);
            PurchaseWithDiamonsButton.SetActive(false);
            Equip.gameObject.SetActive(false);
            LevelLock.SetActive(false);
        }
    }

    public override void OnPurchaseWithCoinsButtonClicked(GameObject o)
    {
        GunModel gunModel = Item as GunModel;

        // When the level is too low, the diamond purchase is offered instead of the coin one; the
        // base coin purchase is skipped whatever the answer.
        if (gunModel != null && gunModel.UnlokcLevel > GameController.PlayerLevel)
        {
            UIMessage.ShowConform(Localization.Get("msg-lowlevelpurchasewithdiamond"), result =>
            {
                if(result == UIMessage.ConformEnum.OK)
                {
                    OnPurchaseWithDiamondButtonClicked(null);
                }
            }, true);

            return;
        }

        base.OnPurchaseWithCoinsButtonClicked(o);
    }

    public void OnPurchaseWithDiamondButtonClicked(GameObject o)
    {
        CheckedToggle.value = true;
        controller.PurchaseWithDiamonds(Item as GunModel, this);
    }

    void OnEquipButtonClicked()
    {
        SetSelected();
        controller.EquipCurrentShowingGun();
    }

}
