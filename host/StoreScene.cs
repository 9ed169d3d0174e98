// The store and sale screens of the UI scene.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void BuildStore(GameObject root)
    {
        Screen<IAPUIState>(root, "Store");
    }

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
