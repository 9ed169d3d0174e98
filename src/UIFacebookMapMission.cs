/*
 * Shows up to two friend pictures for the Facebook missions of the map set on the enclosing
 * MainMenuMapButton, plus a "more" label when there are three or more.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIFacebookMapMission : MonoBehaviour
{
    public UITexture[] facebookIcon;
    private GameObject[] facebookItems;
    public UILabel more;
    private MainMenuMapButton mapButton;
    private List<FacebookMissionModel> facebookMissions;
    void Awake()
    {
        mapButton = NGUITools.FindInParents<MainMenuMapButton>(transform);
        facebookItems = new GameObject[facebookIcon.Length];

        for (int i = facebookIcon.Length - 1; i >= 0; i--)
        {
            // Each icon's parent is the item that is switched on and off, so every icon must sit
            // directly under its item object.
            facebookItems[i] = facebookIcon[i].cachedTransform.parent.gameObject;
            facebookItems[i].SetActive(false);
        }
    }
    void OnEnable()
    {
        this.more.enabled = false;
        for (int i = facebookIcon.Length - 1; i >= 0; i--)
        {
            facebookItems[i].SetActive(false);
        }
        facebookMissions = MissionManager.GetGameMapFacebookMissions(mapButton.ShoudLoadLevelName);
        if (facebookMissions != null)
        {
            int count = facebookMissions.Count;
            more.enabled = count >= 3;
            // With five missions, items 0 and 1 show and "more" is enabled; facebookIcon needs at
            // least as many entries as the items shown.
            for (int i = 0; i < Mathf.Min(2, count); i++)
            {
                facebookItems[i].SetActive(true);
                facebookIcon[i].mainTexture = FacebookInitialize.Utils.GetFBImage(facebookMissions[i].SpecifyName);
            }
        }
    }
}
