/*
 * Map-selection button that names its GameObject after its map, forwards clicks to the root
 * UIController to show that map's missions, and disables the daily map when unavailable.
 */
using UnityEngine;
public class MainMenuMapButton : MonoBehaviour
{
    public GameMap ShoudLoadLevelName;
    private UIController controller;
    void Awake()
    {
        if (this.enabled)
        {
            name = ShoudLoadLevelName.ToString();
            // Found on the hierarchy root, so the button must sit under the object holding
            // UIController.
            controller = transform.root.GetComponent<UIController>();
        }
    }
    void OnClick()
    {
        if (this.enabled) { controller.ShowMissionsOnMap(ShoudLoadLevelName); }
    }
    void OnEnable()
    {
        if (this.enabled && ShoudLoadLevelName == GameMap.DailyMap && !DailyUtility.DailyAvliable())
        {
            this.GetComponent<UIButton>().isEnabled = false;
        }
    }
}
