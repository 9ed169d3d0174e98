// The store and sale screens of the UI scene.
using System.Collections.Generic;
using IAP;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds the store screen. The template row is made inactive and handed to IAPItems with an
    /// empty iapItems list.
    /// </summary>
    static void BuildStore(GameObject root)
    {
        var screen = Screen<IAPUIState>(root, "Store");
        var items = Kit.Add<IAPItems>("Items", screen);
        var template = Kit.Add<IAPItem>("Template", items.gameObject);
        template.Title = Kit.Label("Title", template.gameObject);
        template.Price = Kit.Label("Price", template.gameObject);
        template.BuyButton = Kit.Button("Buy", template.gameObject).GetComponent<UIButton>();
        template.gameObject.SetActive(false);
        items.iapItemTemplate = template;
        items.iapItems = new List<IAPItemBase>();
        // The Restore click is wired only after IAPRestore is added, because its handler belongs
        // to that component.
        var restore = Kit.Button("Restore", screen).AddComponent<IAPRestore>();
        EventDelegate.Add(restore.GetComponent<UIButton>().onClick, restore.OnRestoreButtonClicked);
        Kit.Button("Close", screen, screen.GetComponent<IAPUIState>().OnCloseButtonClicked);
    }

    /// <summary>
    /// Builds the sale screen: New and Epic offers, each with its own Buy button and handler, and
    /// one Close button.
    /// </summary>
    static void BuildSale(GameObject root)
    {
        var screen = Screen<SaleUIState>(root, "Sale");
        var sale = screen.GetComponent<SaleUIState>();
        sale.New = Kit.Go("New", screen);
        Kit.Button("Buy", sale.New, sale.OnNewButtonClicked);
        sale.Epic = Kit.Go("Epic", screen);
        Kit.Button("Buy", sale.Epic, sale.OnEpicButtonClicked);
        Kit.Button("Close", screen, sale.OnCloseButtonClicked);
    }
}
