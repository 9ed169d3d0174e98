/*
 * Base behaviour for a shop list entry: it caches its own GameObject and Transform, sends its coin
 * purchase button to the controller, and uses CheckedToggle as the selection mark. A checked
 * toggle is what makes OnToggleItemsValueChange ask the controller to show this entry's info.
 */
using UnityEngine;

public abstract class AbstractUIItem:MonoBehaviour
{

    public UISprite Icon;
    public UILabel CoinsPrice;

    private BaseItemModel item;

    protected GameObject m_GameObject;
    protected Transform m_Transform;

    public GameObject PurchaseWithCoinsButton;
    public UIToggle CheckedToggle;
    public ChooseGunUIState controller;

    /// <summary>
    /// Setting a new model unchecks the entry, so it never appears selected for the previous item.
    /// </summary>
    public virtual BaseItemModel Item
    {
        get { return item; }
        set
        {
            item = value;
            CheckedToggle.value = false;
        }
    }

    protected virtual void Awake()
    {
        m_GameObject = gameObject;
        m_Transform = transform;

        UIEventListener.Get(PurchaseWithCoinsButton).onClick = OnPurchaseWithCoinsButtonClicked;
    }

    public virtual void RefreshUI()
    {
        Icon.spriteName = Item.ID;
        // N0 gives grouped digits with no decimals, e.g. 12500 shows as 12,500 in a comma-grouping
        // culture.
        CoinsPrice.text = string.Format("{0:N0}", Item.Price);
    }

    public virtual void OnToggleItemsValueChange()
    {
        if (CheckedToggle.value)
        {
            controller.ShowInfo(Item);
        }
    }

    public virtual void SetSelected()
    {
        // If the toggle is already checked, assigning true again is no change, so the handler is
        // called directly.
        if (CheckedToggle.value)
        {
            OnToggleItemsValueChange();
        }
        else
        {
            CheckedToggle.value = true;
        }
    }

    public virtual void OnPurchaseWithCoinsButtonClicked(GameObject o)
    {
        CheckedToggle.value = true;
        controller.PurchaseWithCoins(Item, this);
    }


}
